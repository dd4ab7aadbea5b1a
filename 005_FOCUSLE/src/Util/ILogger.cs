/*
 * Logging sink with error, info and debug levels, each taking a string.
 */
namespace FOCUSLE.Util
{
    public interface ILogger
    {
        void Error(string msg);

        void Info(string msg);

        void Debug(string msg);
    }
}
