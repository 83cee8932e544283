using System;

namespace Framework.Common.Logging.Contract
{
    /// <summary>
    /// Writes log events; message templates name their values in braces, e.g. "{Url}" or "{@Body}",
    /// which are filled from the values given in order.
    /// </summary>
    public interface ILogger
    {
        void Verbose(string messageTemplate, params object[] propertyValues);

        void Debug(string messageTemplate, params object[] propertyValues);

        void Info(string message);

        void Warn(string message);

        void Error(string message);

        void Error(Exception exception, string message);

        void Fatal(string message);

        void Fatal(Exception exception, string message);
    }

    /// <summary>
    /// A logger whose events are tagged with the type <typeparamref name="T"/> that writes them.
    /// </summary>
    public interface ILogger<T> : ILogger
    {
    }
}
