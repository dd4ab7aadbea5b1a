/*
 * Holds one shaft result: a Valid flag that starts true and a Line. The constructor nulls the line
 * and Default creates a new Line for it, whose own constructor gives it two endpoint Vectors.
 * Clone and op_Assign copy Valid and store Line.Clone of the source line, which in turn stores
 * Vector.Clone results for both endpoints, so no Line is shared with the source; a null Line makes
 * both throw.
 */
using System;

//=================================================================================================================//
// Import managed part
//=================================================================================================================//
using Projection.WrapperIndirection;





namespace Projection.WrapperIndirection.Result
{
    public class Shaft : IDisposable
    {
        bool m_valid = default;
        Line m_line = default;

        public bool Valid { set { m_valid = value; } get { return m_valid; } }

        public Line Line { set { m_line = value; } get { return m_line; } }

        ~Shaft()
        {
            Dispose(false);
        }

        public Shaft()
        {
            m_valid = true;
            m_line = null;
            Default();
        }

        public Shaft op_Assign(Shaft origin)
        {
            Update(origin);
            return this;
        }

        public void Default()
        {
            // Fills gaps only, so it can restore a Line that a setter nulled; Valid is left as it
            // is.
            if (m_line == null) m_line = new Line();
        }

        public Shaft Clone()
        {
            Shaft shaft = new Shaft();

            shaft.m_valid = m_valid;
            shaft.m_line = m_line.Clone();

            return shaft;
        }

        void Update(Shaft origin)
        {
            this.m_valid = origin.m_valid;
            this.m_line = origin.m_line.Clone();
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
