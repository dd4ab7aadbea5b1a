/*
 * Holds a line segment as a start and an end Vector. The constructor nulls both fields and then
 * calls Default, which replaces each null with a new Vector, so a new Line always has both
 * endpoints. Clone and op_Assign store Vector.Clone results of the source's endpoints instead of
 * the source's own references.
 */
using System;


namespace Projection.WrapperIndirection
{
    public class Line : IDisposable
    {
        Vector m_start = default;
        Vector m_end = default;

        public Vector Start { set { m_start = value; } get { return m_start; } }
        public Vector End { set { m_end = value; } get { return m_end; } }

        ~Line()
        {
            Dispose(false);
        }

        public Line()
        {
            m_start = null;
            m_end = null;
            Default();
        }

        /// <summary>
        /// Overwrites this instance from origin and returns this for chaining; throws if either
        /// endpoint of origin was set to null through a property.
        /// </summary>
        public Line op_Assign(Line origin)
        {
            Update(origin);
            return this;
        }

        public void Default()
        {
            if (m_start == null) m_start = new Vector();
            if (m_end == null) m_end = new Vector();
        }

        public Line Clone()
        {
            Line line = new Line();

            line.m_start = m_start.Clone();
            line.m_end = m_end.Clone();

            return line;
        }

        void Update(Line origin)
        {
            this.m_start = origin.m_start.Clone();
            this.m_end = origin.m_end.Clone();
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
