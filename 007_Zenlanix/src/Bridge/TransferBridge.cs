/*
 * Sets up a bridge type that inherits the per-type instance slot of Template<TransferBridge> and
 * implements IDisposable. It declares logging, flushing and error-handler registration members
 * built on the Wrapper.Transfer.Core delegate type.
 */
using Bridge;
using Singleton;
using System;
using Wrapper.Transfer;

namespace Bridge
{
    internal class TransferBridge : Template<TransferBridge>, IDisposable
    {
        /// <summary>
        /// A single static lock object, created by the static constructor before the type is first
        /// used and shared by every instance.
        /// </summary>
        protected static object syncLock;

        private Wrapper.Transfer.Core core;

        public TransferBridge()
        {
        }

        static TransferBridge()
        {
            syncLock = new object();
        }

        public void Dispose()
        {
        }

        public void Log(string message, int code, LoggingLevel level)
        {
        }

        public void Flush()
        {
        }

        public void RegisterErrorHandler(Wrapper.Transfer.Core.DelegateException handler)
        {
        }

        public void UnregisterErrorHandler(Wrapper.Transfer.Core.DelegateException handler)
        {
        }

        public void WriteLog(LoggingLevel level, string message)
        {
        }
    }
}
