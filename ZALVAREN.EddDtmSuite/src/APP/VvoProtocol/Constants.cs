namespace Zalvaren.App.VvoProtocol
{
    /// <summary>
    /// Status codes of VVO answers and the states of a data redirection (a curve transfer).
    /// </summary>
    public static class Constants
    {
        public enum CommunicationError
        {
            OK = 0,
            ERROR_DEVICE_BUSY = 141,
            ERROR_TOO_MANY_REQUESTS = 142
        }

        public enum DataRedirectionProcessState
        {
            IDLE = 0,
            FINISHED = 1,
            ACTIVE = 2,
            STALLED = 3,
            TERMIANTED = 4
        }
    }
}
