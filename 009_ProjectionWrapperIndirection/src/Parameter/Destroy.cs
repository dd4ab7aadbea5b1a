using System;

namespace Projection.WrapperIndirection.Parameter
{
	/// <summary>
	/// Settings for shutting the engine down; holds only a timeout, which defaults to 5000.
	/// </summary>
	public class Destroy : IDisposable
	{
        int m_timeout = default;

        public int Timeout { set { m_timeout = value; } get { return m_timeout; } }

        ~Destroy()
		{
			Dispose(false);
		}

		public Destroy()
		{
			m_timeout = 5000;
		}

		/// <summary>
		/// Copies the timeout directly and returns this, so assignments can be chained.
		/// </summary>
		public Destroy op_Assign(Destroy origin)
		{
            m_timeout = origin.m_timeout;
            return this;
		}

        void Update(Destroy origin)
        {
            this.m_timeout = origin.m_timeout;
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
