/*
 * Holds a 2D point as two float coordinates, both 0 unless set. Clone returns a new Point and
 * op_Assign overwrites this one and returns it; both copy the two floats, so neither object tracks
 * later changes to the other.
 */
using System;


namespace Projection.WrapperIndirection
{
    public class Point : IDisposable
    {
        float m_x = default;
        float m_y = default;

        public float X { set { m_x = value; } get { return m_x; } }
        public float Y { set { m_y = value; } get { return m_y; } }

        ~Point()
        {
            Dispose(false);
        }

        /// <summary>
        /// Chains to the parameterless constructor, which zeroes both fields, before storing x and
        /// y; the succeeded flag makes the finally block call Dispose only when the try body did
        /// not finish.
        /// </summary>
        public Point(float x, float y) : this()
        {
            bool succeeded = false;
            try
            {
                m_x = x;
                m_y = y;
                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {
                    Dispose();
                }
            }
        }

        public Point()
        {
            m_x = 0;
            m_y = 0;
        }

        /// <summary>
        /// Returns this so assignments can be chained.
        /// </summary>
        public Point op_Assign(Point origin)
        {
            Update(origin);
            return this;
        }

        public Point Clone()
        {
            Point point = new Point();

            point.m_x = m_x;
            point.m_y = m_y;

            return point;
        }

        void Update(Point origin)
        {
            this.m_x = origin.m_x;
            this.m_y = origin.m_y;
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
