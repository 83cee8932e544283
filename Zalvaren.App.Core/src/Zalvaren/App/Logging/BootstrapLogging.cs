/*
 * Builds one Serilog logger and registers it in the container behind the framework's
 * ILoggerFactory and ILogger<T> contracts. The logger accepts Debug and above and writes every
 * event to a sink, which forwards it to IAppEventLogger's Log. That event log only stores entries
 * while its logging is enabled. Each ILogger<T> wraps Serilog's logger with T as source context,
 * and the sink passes that context to the event log as the source. LoggerFactory builds these
 * wrappers either through the generic GetLogger<T> or through the reflection-based GetLogger(Type)
 * that the open-generic registration uses.
 */
using System;
using Framework.Common.Logging.Contract;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Zalvaren.App.Core.Ioc;

namespace Zalvaren.App.Logging
{
    /// <summary>
    /// Registers the Framework.Common.Logging loggers, written through Serilog into the app's
    /// event log (IAppEventLogger), before the parts are bootstrapped.
    /// </summary>
    public static class BootstrapLogging
    {
        public static void Register(IIoc ioc)
        {
            // With Debug as the minimum level, calls to Logger<T>.Verbose never reach the sink.
            var serilogLogger = new LoggerConfiguration()
                                .MinimumLevel.Debug()
                                .WriteTo.Sink(new AppEventLoggerSink(ioc))
                                .CreateLogger();
            // The factory is registered as a single instance. Every resolved logger shares this
            // one Serilog pipeline.
            var loggerFactory = new LoggerFactory(serilogLogger);

            ioc.RegisterSingle<ILoggerFactory>(loggerFactory);
            // Each resolution of ILogger<X> builds a Logger<X> whose events carry X as source
            // context.
            ioc.RegisterOpenGeneric(typeof(ILogger<>), loggerType => loggerFactory.GetLogger(loggerType.GenericTypeArguments[0]));
        }

        private class AppEventLoggerSink : ILogEventSink
        {
            /// <summary>
            /// The container the event log is resolved from.
            /// </summary>
            private readonly IIoc _ioc;

            public AppEventLoggerSink(IIoc ioc)
            {
                _ioc = ioc;
            }

            /// <summary>
            /// The context value renders as a quoted string, and Trim removes the quotes, so
            /// "\"App.Sync\"" becomes App.Sync. An event without context gets an empty source, and
            /// Log then keeps the message without a prefix.
            /// </summary>
            public void Emit(LogEvent logEvent)
            {
                // The event log is resolved per event, as it is registered after the logging.
                var source = logEvent.Properties.TryGetValue(Constants.SourceContextPropertyName, out var context)
                    ? context.ToString().Trim('"')
                    : string.Empty;
                // The level is written in front, e.g. "[Information] text". If the container
                // returns no event log, the event is dropped.
                _ioc.GetInstance<IAppEventLogger>()?.Log($"[{logEvent.Level}] {logEvent.RenderMessage()}", source, logEvent.Exception);
            }
        }
    }

    /// <summary>
    /// Hands out loggers whose events carry the writing type as source context.
    /// </summary>
    public class LoggerFactory : ILoggerFactory
    {
        private readonly Serilog.ILogger _logger;

        public LoggerFactory(Serilog.ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Serilog's ForContext&lt;T&gt; sets the source context to T's full name, and the sink
        /// turns that into the event log's source.
        /// </summary>
        public ILogger<T> GetLogger<T>() => new Logger<T>(_logger.ForContext<T>());

        /// <summary>
        /// Does the same as GetLogger&lt;T&gt; for a type known only at run time: it builds
        /// Logger&lt;type&gt; by reflection through its constructor that takes a Serilog logger.
        /// </summary>
        internal object GetLogger(Type type) => Activator.CreateInstance(typeof(Logger<>).MakeGenericType(type), _logger.ForContext(type));
    }

    public class Logger<T> : ILogger<T>
    {
        private readonly Serilog.ILogger _logger;

        public Logger(Serilog.ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Verbose and Debug pass their arguments as a Serilog template with values. The other
        /// methods pass the message as the template itself.
        /// </summary>
        public void Verbose(string messageTemplate, params object[] propertyValues) => _logger.Verbose(messageTemplate, propertyValues);

        public void Debug(string messageTemplate, params object[] propertyValues) => _logger.Debug(messageTemplate, propertyValues);

        public void Info(string message) => _logger.Information(message);

        public void Warn(string message) => _logger.Warning(message);

        public void Error(string message) => _logger.Error(message);

        public void Error(Exception exception, string message) => _logger.Error(exception, message);

        public void Fatal(string message) => _logger.Fatal(message);

        public void Fatal(Exception exception, string message) => _logger.Fatal(exception, message);
    }
}
