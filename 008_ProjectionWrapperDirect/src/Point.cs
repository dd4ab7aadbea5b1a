/*
 * Stores a 2D coordinate as two floats that serialize as X and Y. Clone returns an independent
 * copy, and op_Assign copies both values into the current instance and returns it.
 */
using System;

using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Projection.WrapperDirect
{
	[DataContract]
	public class Point : IDisposable
	{
		private float _x;
		private float _y;

		#region Property

		[DataMember(Name = "X", Order = 11)]
		public float X
		{
			get { return _x; }
			set { _x = value; }
		}

		[DataMember(Name = "Y", Order = 12)]
		public float Y
		{
			get { return _y; }
			set { _y = value; }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Chains to the parameterless constructor, which zeroes both fields, and then overwrites
		/// them. If the body throws, the instance is disposed and the same exception is rethrown
		/// with its stack trace kept.
		/// </summary>
		public Point(float x, float y) : this()
		{
			try
			{
				_x = x;
				_y = y;
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		public Point()
		{
			_x = 0;
			_y = 0;
		}

		#endregion

		#region Operator

		[System.Runtime.CompilerServices.SpecialName]
		public Point op_Assign(Point origin)
		{
			Update(origin);

			return this;
		}

		#endregion

		#region Protected

		private void LoadLibrary()
		{
		}

		private void FreeLibrary()
		{
		}

		#endregion

        #region Function

	    public Point Clone()
	    {
	        Point retValue = new Point();

	        retValue._x = _x;
	        retValue._y = _y;

	        return retValue;
	    }

	    private void Update(Point origin)
	    {
	        // Both fields are value types, so the two points share nothing after the copy.
	        _x = origin._x;
	        _y = origin._y;
	    }

	    #endregion

		#region Dispose

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
        #endregion
    }
}
