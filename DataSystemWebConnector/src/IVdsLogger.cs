/*
 * Sink the rest client uses for log lines and user-facing messages.
 */
namespace DataSystemWebConnector
{
    public interface IVdsLogger
    {
        void Log(LogInfo.LogLevel loglevel, string logInfo);
        void Message(MessageInfo.MessageType messageType, int detailInfo = 0, string messageSource = "");
    }
}
