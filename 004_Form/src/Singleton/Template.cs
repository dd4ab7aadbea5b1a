/*
 * Gives each class T one lazily created instance through Instance, checking the volatile field
 * before and inside the lock so concurrent first calls construct T once.
 */
namespace Singleton
{
    public class Template<T> where T : class, new()
    {
        private static volatile T _instance = null;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_async)
                    {
                        if (_instance == null)
                            _instance = new T();
                    }
                }

                return _instance;
            }
        }
        protected Template() { }

        /// <summary>
        /// Being static in a generic class, there is one lock object per T.
        /// </summary>
        protected static object _async = new object();
    }
}
