/*
 * Holds one ball result: a Valid flag and Location and Degree Vectors. The constructor nulls both
 * vectors and calls Default, which creates a new Vector for each null one. Clone returns a new
 * Ball and op_Assign overwrites this one; both copy Valid and store Vector.Clone results of the
 * source's vectors, so either throws if a vector was set to null.
 */
using System;

//=================================================================================================================//
// Import managed part
//=================================================================================================================//
using Projection.WrapperIndirection;





namespace Projection.WrapperIndirection.Result
{
    public partial class Ball : IDisposable
    {
        bool m_valid = default;
        Vector m_location = default;
        Vector m_degree = default;

        public bool Valid { set { m_valid = value; } get { return m_valid; } }

        public Vector Location { set { m_location = value; } get { return m_location; } }
        public Vector Degree { set { m_degree = value; } get { return m_degree; } }

        public Ball()
        {
            // Unlike Face and Shaft, a new Ball starts not valid until a caller sets Valid.
            m_valid = false;
            m_location = null;
            m_degree = null;
            Default();
        }

        public Ball op_Assign(Ball origin)
        {
            Update(origin);
            return this;
        }

        /// <summary>
        /// Fills gaps only; it never resets Valid.
        /// </summary>
        public void Default()
        {
            if (m_location == null) m_location = new Vector();
            if (m_degree == null) m_degree = new Vector();
        }

        public Ball Clone()
        {
            Ball ball = new Ball();

            // Replaces the default vectors the new Ball's constructor made with clones of this
            // one's.
            ball.m_valid = m_valid;
            ball.m_location = m_location.Clone();
            ball.m_degree = m_degree.Clone();

            return ball;
        }

        void Update(Ball origin)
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
