/*
 * Holds a list of integer product codes. op_Assign copies another instance's codes in through
 * Update and returns this.
 */
using System;
using System.Collections.Generic;

namespace CodeMeterWrapper.Parameter
{
  public class Information : IDisposable
  {
    #region [PRIVATE]

    private List<int> e_ProductCodes;

    private void _Initialize()
    {
    }

    #endregion

    #region [PUBLIC]

    public List<int> ProductCodes
    {
      get { return e_ProductCodes; }
      set { e_ProductCodes = value; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Parameter.Information op_Assign(Parameter.Information origin)
    {
      this.Update(origin);
      return this;
    }

    public void Update(Parameter.Information origin)
    {
      // The existing list is emptied and refilled in place, not replaced, so a list obtained
      // earlier from ProductCodes shows the copied codes.
      this.e_ProductCodes.Clear();
      foreach (int productCode in origin.e_ProductCodes)
      {
        this.e_ProductCodes.Add(productCode);
      }
    }

    public Information()
    {
      this.e_ProductCodes = new List<int>();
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
