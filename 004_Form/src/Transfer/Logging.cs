/*
 * One log entry, a Level and a message; Transfer.Manager drops levels below its lower bound using
 * the enum order Debug, Information, Error, and Separator joins the fields of each sent line.
 */
namespace Transfer
{
    public class Logging
    {
        public enum Level
        {
            Debug,
            Information,
            Error
        }

        public const string Separator = ",";

        public Level Target { get; set; }

        public string Message { get; set; }

        public Logging()
        {
            Target = Level.Information;
            Message = "";
        }

        public Logging(Level level, string message)
        {
            Target = level;
            Message = message;
        }
    }
}
