/*
 * Declares enums for error categories and log severity, plus copies of both under
 * Wrapper.Transfer.
 */
using Wrapper.Exception;
using Wrapper.Logging;

namespace Wrapper.Exception
{
    public enum Type
    {
        Unknown,
        Grabber,
        Calibration,
        Process,
        Udp,
        Log
    }
}

namespace Wrapper.Logging
{
    public enum Level
    {
        Debug,
        Information,
        Error
    }
}

namespace Wrapper.Transfer
{
    /// <summary>
    /// Declared in Level's order without explicit values, so each member has the same underlying
    /// value: Debug 0 to Error 2.
    /// </summary>
    public enum LoggingLevel
    {
        Debug,
        Information,
        Error
    }

    public enum ExceptionType
    {
        Unknown,
        Grabber,
        Calibration,
        Process,
        Udp,
        Log
    }
}
