/*
 * Holds an exception-forwarding delegate, null after construction, plus an object created in the
 * constructor, and implements the dispose pattern: Dispose() calls Dispose(true), which runs
 * DisposeAll, then suppresses finalization.
 */
using System.Runtime.InteropServices;

namespace Projection.WrapperDirect
{
	public partial class Interface : System.IDisposable
	{
		#region

		private System.Runtime.InteropServices.GCHandle _gc_exception;

		// Delegate Exception : 
		public delegate void DelegateException(System.Exception origin);

		#endregion


		#region Interface :

		/// <summary>
		/// Stays null after construction, so any code invoking it must check for null first.
		/// </summary>
		private DelegateException TransferException;

		private object m_async_exception;

		public Interface()
		{   TransferException = null;

			m_async_exception = new object();
		}
		#endregion

		#region

		private void InitializeAll()
		{
		}

		//=============================================================================

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if(disposing) 
			{   DisposeAll();
			}
		}

		public void Dispose()
		{   Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		#endregion
	}
}
