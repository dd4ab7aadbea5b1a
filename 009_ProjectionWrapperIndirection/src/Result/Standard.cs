/*
 * Holds a Show flag, a Find flag and Center and Degree Vectors. The constructor sets Show to true
 * and Find to false, nulls both vectors and calls Default, which creates a new Vector for each
 * null one. Clone returns a new Standard and op_Assign overwrites this one and returns it; both
 * copy the two flags and store Vector.Clone results of the source's vectors, so either throws if a
 * vector was set to null.
 */
using System;


namespace Projection.WrapperIndirection.Result
{
    public class Standard : IDisposable
    {
        bool m_show = default;
        bool m_find = default;
        Vector m_center = default;
        Vector m_degree = default;

        public bool Show { set { m_show = value; } get { return m_show; } }
        public bool Find { set { m_find = value; } get { return m_find; } }

        public Vector Center { set { m_center = value; } get { return m_center; } }
        public Vector Degree { set { m_degree = value; } get { return m_degree; } }

        ~Standard()
        {
            Dispose(false);
        }

        public Standard()
        {
            m_show = true;
            // A new Standard starts shown but not found; Default leaves both flags as they are.
            m_find = false;
            m_center = null;
            m_degree = null;
            Default();
        }

        public Standard op_Assign(Standard origin)
        {
            Update(origin);
            return this;
        }

        public void Default()
        {
            if (m_center == null) m_center = new Vector();
            if (m_degree == null) m_degree = new Vector();
        }

        public Standard Clone()
        {
            Standard standard = new Standard();

            // Overwrites the flags and default vectors the new Standard's constructor set.
            standard.m_show = m_show;
            standard.m_find = m_find;
            standard.m_center = m_center.Clone();
            standard.m_degree = m_degree.Clone();

            return standard;
        }

        void Update(Standard origin)
        {
            this.m_show = origin.m_show;
            this.m_find = origin.m_find;
            this.m_center = origin.m_center.Clone();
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
