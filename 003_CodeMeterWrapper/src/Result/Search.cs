using System;
using System.Collections.Generic;

namespace CodeMeterWrapper.Result
{
  public class Search : IDisposable
  {
    #region [PRIVATE]

    private Dictionary<string, List<int>> e_ProductCodes;

    private void _Initialize()
    {
    }

    #endregion

    #region [PUBLIC]

    public Dictionary<string, List<int>> ProductCodes
    {
      get { return e_ProductCodes; }
      set { e_ProductCodes = value; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Result.Search op_Assign(Result.Search origin)
    {
      this.Update(origin);
      return this;
    }

    public void Update(Result.Search origin)
    {
      // Inner lists are cleared before the dictionary is, so lists obtained earlier from
      // ProductCodes are emptied instead of keeping old codes.
      foreach (KeyValuePair<string, List<int>> data in this.e_ProductCodes)
      {
        data.Value.Clear();
      }
      this.e_ProductCodes.Clear();
      foreach (KeyValuePair<string, List<int>> data in origin.e_ProductCodes)
      {
        // Each key gets a fresh list, so after the copy this result and origin share no list
        // instance.
        this.e_ProductCodes[data.Key] = new List<int>();
        foreach (int code in data.Value)
        {
          this.e_ProductCodes[data.Key].Add(code);
        }
      }
    }

    public Search()
    {
      this.e_ProductCodes = new Dictionary<string, List<int>>();
    }

    public void Dispose()
    {
      Dispose(!false);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    #endregion
  }
}
