/*
 * Supplies two ILogger implementations: NullLogger discards every message, and TransferLogger
 * wraps each message and its level in a Logging object and hands it to a Core transfer instance
 * set up by Initialize.
 */
using Wrapper.Transfer;


namespace FOCUSLE.Util
{
    public class NullLogger : ILogger
    {
        public void Error(string msg) { }
        public void Info(string msg) { }
        public void Debug(string msg) { }
    }

    public class TransferLogger : ILogger
    {
        private readonly Core _transfer = new Core();
        public void Initialize(string address, int port, LoggingLevel upper) =>
            _transfer.Initialize(address, port, upper);

        private void Output(LoggingLevel level, string message)
        {
            var logging = new Logging();
            logging.Update(level);
            logging.Message = message;
            // The lock serializes calls into the shared Core when several threads log at once.
            lock (this) { _transfer.Output(logging); }
        }

        public void Debug(string msg) => Output(LoggingLevel.Debug, msg);
        public void Error(string msg) => Output(LoggingLevel.Error, msg);
        public void Info(string msg) => Output(LoggingLevel.Information, msg);
    }
}
