using System;

namespace CodeMeterWrapper.Parameter
{
  public class Search : IDisposable
  {
    #region [PRIVATE]

    private void _Initialize()
    {
    }

    #endregion

    #region [PUBLIC]

    [System.Runtime.CompilerServices.SpecialName]
    public Parameter.Search op_Assign(Parameter.Search origin)
    {
      // Returns this without reading origin, because there are no fields to copy.
      return this;
    }

    public void Update(Parameter.Search origin)
    {
    }

    public Search()
    {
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
