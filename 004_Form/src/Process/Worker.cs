using System;
using System.Threading;

namespace Process
{
    /// <summary>
    /// Worker thread: calls Action() and waits on _request for the milliseconds it returns (0 runs
    /// the next step at once), until RequestStop is set.
    /// </summary>
    public class Worker : IDisposable
    {
        protected readonly AutoResetEvent _request = new AutoResetEvent(false);
        private readonly string _name;
        private Thread _thread;
        private volatile bool _request_stop;

        public Worker(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Set by Action while it has work in hand.
        /// </summary>
        public bool Running { get; protected set; }

        /// <summary>
        /// The loop ends once the current Action returns.
        /// </summary>
        public bool RequestStop
        {
            get { return _request_stop; }
            protected set { _request_stop = value; }
        }

        /// <summary>
        /// A background thread, so it never keeps the program alive on its own.
        /// </summary>
        public void Start()
        {
            RequestStop = false;
            _thread = new Thread(Loop) { Name = _name, IsBackground = true };
            _thread.Start();
        }

        public void Stop()
        {
            RequestStop = true;
            _request.Set();
            if (_thread != null && _thread != Thread.CurrentThread)
            {
                _thread.Join();
            }
        }

        public virtual void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// One step of the work; returns the milliseconds to wait before the next.
        /// </summary>
        protected virtual int Action()
        {
            return 0;
        }

        private void Loop()
        {
            while (!RequestStop)
            {
                int wait = Action();
                if (!RequestStop && 0 < wait)
                {
                    _request.WaitOne(wait);
                }
            }
        }
    }
}
