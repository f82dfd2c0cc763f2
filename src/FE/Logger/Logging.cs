/*
 * Holds an ILog instance and declares the LogLevel values that Register accepts.
 */
namespace FE.Logger
{
    public class Logging
    {
        public ILog Log { get; set; }
        public enum LogLevel
        {
            Info,
            Warn,
            Error,
            Success
        }
    }
}
