/*
 * Generic base that gives each closed type, such as Template<TransferBridge>, its own static
 * instance slot and lock object.
 */
using System;

namespace Singleton
{
    /// <summary>
    /// Classic implementation of a singleton pattern. 
    /// </summary>
    public class Template<T> where T : class, new()
    {
        /// <summary>
        /// Volatile, so every thread reads the latest stored reference.
        /// </summary>
        private static volatile T _instance;

        protected static object _async;

        public static T Instance { get { return _instance; } }

        protected Template() { }

        static Template()
        {
            Template<T>._async = new Object();
        }

    }
}
