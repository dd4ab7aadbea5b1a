using System;


namespace Projection.WrapperIndirection.Parameter
{
	/// <summary>
	/// Settings for loading a configuration; ConfigurationFile is never null after construction.
	/// </summary>
	public class Load : IDisposable
	{
        string m_configurationFile = default;

        public string ConfigurationFile { set { m_configurationFile = value; } get { return m_configurationFile; } }

        ~Load()
        {
			Dispose(false);
		}

		public Load()
		{
			m_configurationFile = null;
            Default();
        }

		/// <summary>
		/// Unlike the constructor, this does not call Default(), so a null in origin is copied as
		/// null.
		/// </summary>
		public Load op_Assign(Load origin)
		{
            m_configurationFile = origin.m_configurationFile;
            return this;
		}

        /// <summary>
        /// Turns null into ""; nothing here checks that the named file exists.
        /// </summary>
        public void Default()
        {
            if (string.IsNullOrEmpty(m_configurationFile)) m_configurationFile = "";
        }

        void Update(Load origin)
        {
            this.m_configurationFile = origin.m_configurationFile;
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
