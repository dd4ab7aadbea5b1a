/*
 * Holds a line segment as two Vector endpoints that serialize as Start and End. The constructor
 * runs Default, which gives both endpoints Vector objects. Clone and op_Assign copy each endpoint
 * through Vector.Clone, so a copy never shares endpoint objects with its source.
 */
using System;

using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Projection.WrapperDirect
{
	[DataContract]
	public class Line : IDisposable
	{
		private Vector _start;
		private Vector _end;

		#region Property

		[DataMember(Name = "Start", Order = 1)]
		public Vector Start
		{
			get { return _start; }
			set { _start = value; }
		}

		[DataMember(Name = "End", Order = 2)]
		public Vector End
		{
			get { return _end; }
			set { _end = value; }
		}

		#endregion

        #region Constructor

        /// <summary>
        /// Both endpoints start null so that Default allocates fresh Vectors. Default fills only
        /// null fields, so calling it again later keeps endpoints that are already set.
        /// </summary>
        public Line()
        {
            _start = null;
            _end = null;

            Default();
        }

		#endregion

		#region Operator

		[System.Runtime.CompilerServices.SpecialName]
		public Line op_Assign(Line origin)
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

        #region Default

        public void Default()
        {
            if (_start == null)
            {
                _start = new Vector();
            }            

            if (_end == null)
            {
                _end = new Vector();
            }
        }

        #endregion

        #region Function

	    public Line Clone()
	    {
	        Line retValue = new Line();

	        // These clones replace the default Vectors that the constructor allocated.
	        retValue._start = _start.Clone();
	        retValue._end = _end.Clone();

	        return retValue;
	    }

	    private void Update(Line origin)
	    {
	        _start = origin._start.Clone();
	        _end = origin._end.Clone();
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
