/*
 * Holds one face result: a Valid flag and Location and Degree Vectors, shaped like Ball. The
 * constructor nulls both vectors and calls Default, which creates a new Vector for each null one.
 * Clone returns a new Face and op_Assign overwrites this one and returns it; both copy Valid and
 * store Vector.Clone results of the source's vectors, throwing if either vector was set to null.
 */
using System;

//=================================================================================================================//
// Import managed part
//=================================================================================================================//
using Projection.WrapperIndirection;





namespace Projection.WrapperIndirection.Result
{
    public class Face : IDisposable
    {
        bool m_valid = default;
        Vector m_location = default;
        Vector m_degree = default;

        public bool Valid { set { m_valid = value; } get { return m_valid; } }
        public Vector Location { set { m_location = value; } get { return m_location; } }
        public Vector Degree { set { m_degree = value; } get { return m_degree; } }

        ~Face()
        {
            Dispose(false);
        }

        public Face()
        {
            // Starts valid, whereas a new Ball starts not valid; Default does not change this
            // flag.
            m_valid = true;
            m_location = null;
            m_degree = null;
            Default();
        }

        public Face op_Assign(Face origin)
        {
            Update(origin);
            return this;
        }

        /// <summary>
        /// Fills gaps only, so it can restore a vector that a setter nulled.
        /// </summary>
        public void Default()
        {
            if (m_location == null) m_location = new Vector();
            if (m_degree == null) m_degree = new Vector();
        }

        public Face Clone()
        {
            Face face = new Face();

            // Overwrites the defaults the new Face's constructor set, including its Valid of true.
            face.m_valid = m_valid;
            face.m_location = m_location.Clone();
            face.m_degree = m_degree.Clone();

            return face;
        }

        void Update(Face origin)
        {
            this.m_valid = origin.m_valid;
            this.m_location = origin.m_location.Clone();
            this.m_degree = origin.m_degree.Clone();
        }

        protected virtual void Dispose(bool Dispose)
        {
            if (!Dispose)
            {
                try
                {
                }
                finally
                {
                }
            }
        }

        // Only public Dispose() member to force all the down chain from a destructor
        public void Dispose()
        {
            Dispose(true);
            // Tell the GC that we have done disposing our data already
            GC.SuppressFinalize(this);
        }
    }
}
