/*
 * Bundles one Ball, one Face and one Shaft result. The constructor nulls all three and Default
 * creates each missing one with its own defaults: Ball not valid, Face and Shaft valid. Clone and
 * op_Assign store each part's Clone, so the Frame gets new Ball, Face and Shaft objects instead of
 * the source's; a part set to null makes both throw.
 */
using System;

//=================================================================================================================//
// Import managed part
//=================================================================================================================//
using Projection.WrapperIndirection;





namespace Projection.WrapperIndirection.Result
{
    public partial class Frame : IDisposable
    {
        Ball m_ball = default;
        Face m_face = default;
        Shaft m_shaft = default;

        public Ball Ball { set { m_ball = value; } get { return m_ball; } }
        public Face Face { set { m_face = value; } get { return m_face; } }
        public Shaft Shaft { set { m_shaft = value; } get { return m_shaft; } }

        public Frame()
        {
            m_ball = null;
            m_face = null;
            m_shaft = null;
            Default();
        }

        public Frame op_Assign(Frame origin)
        {
            Update(origin);
            return this;
        }

        /// <summary>
        /// Fills gaps only, so after a setter nulls a part, calling it again creates a fresh
        /// default one and keeps the others.
        /// </summary>
        public void Default()
        {
            if (m_ball == null) m_ball = new Ball();
            if (m_face == null) m_face = new Face();
            if (m_shaft == null) m_shaft = new Shaft();
        }

        public Frame Clone()
        {
            Frame frame = new Frame();

            // Replaces the three defaults the new Frame's constructor created with clones of this
            // Frame's parts.
            frame.m_ball = m_ball.Clone();
            frame.m_face = m_face.Clone();
            frame.m_shaft = m_shaft.Clone();

            return frame;
        }

        void Update(Frame origin)
        {
            this.m_ball = origin.m_ball.Clone();
            this.m_face = origin.m_face.Clone();
            this.m_shaft = origin.m_shaft.Clone();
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
