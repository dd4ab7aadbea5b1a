using System;
using System.Collections.Generic;


namespace Projection.WrapperIndirection.Result
{
    /// <summary>
    /// Balls along the flight path, kept in ascending order of their float key.
    /// </summary>
    public class Trajectory : IDisposable
    {
        SortedDictionary<float, Ball> m_balls = default;

        public SortedDictionary<float, Ball> Balls { set { m_balls = value; } get { return m_balls; } }

        public Trajectory()
        {
            m_balls = null;
            Default();
        }

        public Trajectory op_Assign(Trajectory origin)
        {
            Update(origin);
            return this;
        }

        public void Default()
        {
            if (m_balls == null) m_balls = new SortedDictionary<float, Ball>();
        }

        /// <summary>
        /// Copies the dictionary, not the balls: the clone and this trajectory hold the same Ball
        /// instances, so a change to a ball through either one is seen in both.
        /// </summary>
        public Trajectory Clone()
        {
            Trajectory trajectory = new Trajectory();

            trajectory.m_balls = new SortedDictionary<float, Ball>(m_balls);

            return trajectory;
        }

        void Update(Trajectory origin)
        {
            // The copy is made first, so origin's balls survive the Clear even when origin is this
            // or shares its dictionary.
            SortedDictionary<float, Ball> sortedDictionary = new SortedDictionary<float, Ball>(origin.m_balls);

            // Empties the current dictionary before the new copy replaces it, and any caller still
            // holding it through Balls sees it empty. Throws if Balls was set to null.
            this.m_balls.Clear();
            this.m_balls = sortedDictionary;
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
