/*
 * Process-wide status: four feature flags, each read and written under one lock, and a current
 * status made of a category, message and background color. Update replaces all three status values
 * in one locked step; Clear restores the success state, green with a fixed message.
 */
using UnityEngine;

namespace Status
{
    class Manager : Singleton.Template<Manager>
    {
        protected readonly object _async_status = new object();

        /// <summary>
        /// Preview and arrangement start enabled, standard and ball detection disabled.
        /// </summary>
        private bool _preview = true;
        private bool _arrangement = true;
        private bool _standard = false;
        private bool _ball_detection = false;

        public EnumCategory Category { get; set; }
        public string Message { get; set; }
        public Color Background { get; set; }
        public bool Preview
        {
            get
            {
                // The value copied under the lock is returned after release; the other three flags
                // follow the same pattern.
                bool ret = false;

                lock (_async_status)
                {
                    ret = _preview;
                }

                return ret;
            }
            set
            {
                lock (_async_status)
                {
                    _preview = value;
                }
            }
        }
        public bool Arrangement
        {
            get
            {
                bool ret = false;

                lock (_async_status)
                {
                    ret = _arrangement;
                }

                return ret;
            }
            set
            {
                lock (_async_status)
                {
                    _arrangement = value;
                }
            }
        }
        public bool Standard
        {
            get
            {
                bool ret = false;

                lock (_async_status)
                {
                    ret = _standard;
                }

                return ret;
            }
            set
            {
                lock (_async_status)
                {
                    _standard = value;
                }
            }
        }
        public bool BallDetection
        {
            get
            {
                bool ret = false;

                lock (_async_status)
                {
                    ret = _ball_detection;
                }

                return ret;
            }
            set
            {
                lock (_async_status)
                {
                    _ball_detection = value;
                }
            }
        }

        public Manager()
        {
            Clear();
        }

        /// <summary>
        /// Clear sets the values without the lock; the constructor calls it before Template stores
        /// the instance where other threads can reach it.
        /// </summary>
        public void Clear()
        {
            Category = EnumCategory.Success;
            Message = "No abnormality";
            Background = Color.green;
        }

        /// <summary>
        /// Going through Update rather than the three setters makes the change under the lock
        /// shared with the flags.
        /// </summary>
        public void Update(EnumCategory category, string message, Color background)
        {
            lock (_async_status)
            {
                Category = category;
                Message = message;
                Background = background;
            }
        }
    }
}
