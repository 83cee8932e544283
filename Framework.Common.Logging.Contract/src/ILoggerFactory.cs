namespace Framework.Common.Logging.Contract
{
    /// <summary>
    /// Hands out loggers tagged with the type that writes to them.
    /// </summary>
    public interface ILoggerFactory
    {
        ILogger<T> GetLogger<T>();
    }
}
