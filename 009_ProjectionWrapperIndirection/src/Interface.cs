/*
 * Gives the partial class a dispose pattern: public Dispose calls virtual Dispose(true), which
 * runs ReleaseNative, then suppresses finalization.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Projection.WrapperIndirection
{
	public partial class Interface : IDisposable
	{
		public Interface()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// With false, nothing is released.
			if (disposing)
			{
				this.ReleaseNative();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
