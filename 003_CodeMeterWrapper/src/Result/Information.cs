using System;
using System.Collections.Generic;

namespace CodeMeterWrapper.Result
{
  public class Information : IDisposable
  {
    #region [PRIVATE]

    private Dictionary<string, List<int>> e_ProductCodes;
    private bool e_RestApiInvalid;
    private bool e_ImageLogValid;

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

    public bool RestApiInvalid
    {
      get { return e_RestApiInvalid; }
      set { e_RestApiInvalid = value; }
    }

    public bool ImageLogValid
    {
      get { return e_ImageLogValid; }
      set { e_ImageLogValid = value; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Result.Information op_Assign(Result.Information origin)
    {
      this.Update(origin);
      return this;
    }

    public void Update(Result.Information origin)
    {
      // Old inner lists are emptied before the dictionary is cleared, so any list handed out
      // earlier through ProductCodes ends up empty rather than holding stale codes.
      foreach (KeyValuePair<string, List<int>> data in this.e_ProductCodes)
      {
        data.Value.Clear();
      }
      this.e_ProductCodes.Clear();
      foreach (KeyValuePair<string, List<int>> data in origin.e_ProductCodes)
      {
        // For origin {"A": [1, 2]}, this gets a new list [1, 2] under "A", so later changes to
        // origin's list do not reach this result.
        this.e_ProductCodes[data.Key] = new List<int>();
        foreach (int code in data.Value)
        {
          this.e_ProductCodes[data.Key].Add(code);
        }
      }
      this.e_RestApiInvalid = origin.e_RestApiInvalid;
      this.e_ImageLogValid = origin.e_ImageLogValid;
    }

    public Information()
    {
      this.e_ProductCodes = new Dictionary<string, List<int>>();
      this.e_RestApiInvalid = false;
      this.e_ImageLogValid = false;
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
