/*
 * Groups a Show flag with two Vector settings, Driver and Iron. The constructor sets Show to true,
 * nulls both vectors and calls Default, which creates a new Vector for each null one. op_Assign
 * copies Show and stores Vector.Clone results of origin's Driver and Iron, then returns this; the
 * class offers no Clone of its own.
 */
using System;


namespace Projection.WrapperIndirection.Parameter
{
    public class Arrangement : IDisposable
    {
        bool m_show = default;
        Vector m_driver = default;
        Vector m_iron = default;

        public bool Show { set { m_show = value; } get { return m_show; } }
        public Vector Driver { set { m_driver = value; } get { return m_driver; } }
        public Vector Iron { set { m_iron = value; } get { return m_iron; } }

        ~Arrangement()
        {
            Dispose(false);
        }

        public Arrangement()
        {
            m_show = true;
            m_driver = null;
            m_iron = null;
            Default();
        }

        public Arrangement op_Assign(Arrangement origin)
        {
            Update(origin);
            return this;
        }

        /// <summary>
        /// Only fills gaps, so it can be called again after a setter stored null to restore a
        /// default Vector; existing vectors and Show are left as they are.
        /// </summary>
        public void Default()
        {
            if (m_driver == null) m_driver = new Vector();
            if (m_iron == null) m_iron = new Vector();
        }

        void Update(Arrangement origin)
        {
            this.m_show = origin.m_show;
            this.m_driver = origin.m_driver.Clone();
            this.m_iron = origin.m_iron.Clone();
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
