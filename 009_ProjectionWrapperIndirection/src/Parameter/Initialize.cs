/*
 * Holds startup settings: seven strings and an integer timeout. The constructor sets the timeout
 * to 5000 and three strings to empty, leaves the other four null and calls Default, which replaces
 * null or empty ActivationCode, ConfigurationFile and ProjectorManager with "" and ModelFolderPath
 * with a relative path. op_Assign copies all eight fields from origin and returns this.
 */
using System;


namespace Projection.WrapperIndirection.Parameter 
{
	public class Initialize : IDisposable
	{
        string m_activationCode = default;
        string m_configurationFile = default;
        string m_ProjectorManager = default;
        string m_modelFolderPath = default;
        int m_timeout = default;
        string m_softwareName = default;
        string m_softwareVersion = default;
        string m_RestApiURL = default;

        public string ActivationCode { set { m_activationCode = value; } get { return m_activationCode; } }
        public string ConfigurationFile { set { m_configurationFile = value; } get { return m_configurationFile; } }
        public string ProjectorManager { set { m_ProjectorManager = value; } get { return m_ProjectorManager; } }
        public string ModelFolderPath { set { m_modelFolderPath = value; } get { return m_modelFolderPath; } }
        public int Timeout { set { m_timeout = value; } get { return m_timeout; } }
        public string SoftwareName { set { m_softwareName = value; } get { return m_softwareName; } }
        public string SoftwareVersion { set { m_softwareVersion = value; } get { return m_softwareVersion; } }
        public string RestApiURL { set { m_RestApiURL = value; } get { return m_RestApiURL; } }

        ~Initialize()
        {
			Dispose(false);
		}

		public Initialize()
		{
			m_activationCode = null;
			m_configurationFile = null;
            m_ProjectorManager = null;
            m_modelFolderPath = null;
            // Default does not reset the timeout, so a Timeout later set to 0 or a negative value
            // stays as set.
            m_timeout = 5000;
            // These three start as "" here and Default does not cover them, so a null stored later
            // through their setters stays null.
            m_softwareName = "";
            m_softwareVersion = "";
            m_RestApiURL = "";
            Default();
        }

		public Initialize op_Assign(Initialize origin)
		{
			Update(origin);
			return this;
		}

        /// <summary>
        /// Only fills gaps: a non-empty value is kept, so calling it again after ModelFolderPath
        /// was cleared restores "..\\Models", while Timeout and the three strings set in the
        /// constructor are not touched.
        /// </summary>
        public void Default()
        {
            if (string.IsNullOrEmpty(m_activationCode)) m_activationCode = "";
            if (string.IsNullOrEmpty(m_configurationFile)) m_configurationFile = "";
            if (string.IsNullOrEmpty(m_ProjectorManager)) m_ProjectorManager = "";
            if (string.IsNullOrEmpty(m_modelFolderPath)) m_modelFolderPath = "..\\Models";
        }

        /// <summary>
        /// Strings are immutable, so sharing the references leaves this object independent of
        /// origin; a null in origin is copied as null.
        /// </summary>
        void Update(Initialize origin)
        {
            this.m_activationCode = origin.m_activationCode;
            this.m_configurationFile = origin.m_configurationFile;
            this.m_ProjectorManager = origin.m_ProjectorManager;
            this.m_modelFolderPath = origin.m_modelFolderPath;
            this.m_timeout = origin.m_timeout;
            this.m_softwareName = origin.m_softwareName;
            this.m_softwareVersion = origin.m_softwareVersion;
            this.m_RestApiURL = origin.m_RestApiURL;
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
