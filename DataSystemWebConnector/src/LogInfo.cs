/*
 * Declares the severity levels passed to IVdsLogger.Log, from Debug to Critical.
 */
namespace DataSystemWebConnector
{
    public class LogInfo
    {
        public enum LogLevel
        {
            Debug,
            Information,
            Warning,
            Error,
            Critical,
        }
    }
}
