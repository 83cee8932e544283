/*
 * Tests the container and the logging built on it. Each test builds its own Ioc, so registrations
 * do not leak between tests. The exception is the fallback test, which also uses Xamarin's global
 * DependencyService. Covered are new instance versus single instance registration, constructor
 * injection, a factory's run count, resolution of unregistered types, typed loggers from
 * BootstrapLogging, and the recording rules of AppEventLogger.
 */
using System;
using Framework.Common.Logging.Contract;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using Xunit;
using Zalvaren.App.Logging;

namespace Zalvaren.App.Core.Tests
{
    public class IocTests
    {
        public interface IDependency { }

        public class Dependency : IDependency { }

        public class Consumer
        {
            public Consumer(IDependency dependency)
            {
                Dependency = dependency;
            }

            public IDependency Dependency { get; }
        }

        public interface IPlatformOnly { }

        public class PlatformOnly : IPlatformOnly { }

        /// <summary>
        /// Registered nowhere, so it shows what resolution returns for an unknown type.
        /// </summary>
        public interface INeverRegistered { }

        [Fact]
        public void Register_gives_a_new_instance_per_call_and_RegisterSingle_one_instance()
        {
            var ioc = new Ioc.Ioc();
            ioc.Register<IDependency, Dependency>();
            // Registered as a concrete class with no interface; its IDependency argument still
            // resolves.
            ioc.RegisterSingle<Consumer>();

            Assert.NotSame(ioc.GetInstance<IDependency>(), ioc.GetInstance<IDependency>());
            var consumer = ioc.GetInstance<Consumer>();
            Assert.Same(consumer, ioc.GetInstance<Consumer>());
            // Constructor parameters are resolved from the container.
            Assert.IsType<Dependency>(consumer.Dependency);
        }

        [Fact]
        public void A_factory_runs_once_with_RegisterSingle()
        {
            var ioc = new Ioc.Ioc();
            var singleRuns = 0;
            // The counter counts factory runs; two resolutions must leave it at 1.
            ioc.RegisterSingle(() => { singleRuns++; return new Consumer(null); });

            Assert.Same(ioc.GetInstance<Consumer>(), ioc.GetInstance<Consumer>());

            Assert.Equal(1, singleRuns);
        }

        [Fact]
        public void Unregistered_types_are_asked_of_the_DependencyService()
        {
            // Forms must be initialised before DependencyService is used.
            HeadlessForms.Init();
            var platformService = new PlatformOnly();
            DependencyService.RegisterSingleton<IPlatformOnly>(platformService);
            var ioc = new Ioc.Ioc();

            Assert.Same(platformService, ioc.GetInstance<IPlatformOnly>());
            // An unknown type yields null rather than an exception.
            Assert.Null(ioc.GetInstance<INeverRegistered>());
        }

        public class LoggingConsumer
        {
            public LoggingConsumer(ILogger<LoggingConsumer> logger)
            {
                Logger = logger;
            }

            public ILogger<LoggingConsumer> Logger { get; }
        }

        [Fact]
        public void BootstrapLogging_hands_typed_loggers_to_constructors_that_write_to_the_event_log()
        {
            var ioc = new Ioc.Ioc();
            // Provides ILoggerFactory and typed loggers; the event logger is registered afterwards
            // as their sink.
            BootstrapLogging.Register(ioc);
            // Logging is turned on here, because a disabled logger records nothing.
            var eventLogger = new AppEventLogger { IsLoggingEnabled = true };
            ioc.RegisterSingle<IAppEventLogger>(eventLogger);
            ioc.Register<LoggingConsumer>();

            // The recorded line has the logger's full type name, ": [Error] " and the message,
            // plus the exception's message.
            ioc.GetInstance<LoggingConsumer>().Logger.Error(new InvalidOperationException("boom"), "Call failed");
            // Verbose output does not reach the event log with this setup.
            ioc.GetInstance<ILoggerFactory>().GetLogger<LoggingConsumer>().Verbose("Execute {Url}", "http://127.0.0.1/x");

            var log = eventLogger.GetLog();
            Assert.Contains(typeof(LoggingConsumer).FullName + ": [Error] Call failed", log);
            Assert.Contains("boom", log);
            Assert.DoesNotContain("Execute", log);
        }

        [Fact]
        public void The_event_log_records_only_while_enabled_and_ClearVvm_keeps_the_messages()
        {
            var eventLogger = new AppEventLogger();
            // Logged while disabled, so it is dropped and nothing counts as recorded.
            eventLogger.Log("before");
            Assert.False(eventLogger.HasRecordedData);

            eventLogger.IsLoggingEnabled = true;
            // The second argument is written before the message, as "Scan: connected".
            eventLogger.Log("connected", "Scan");
            eventLogger.VvoRequest("0A0B", DateTime.Now);
            // Removes the VVO request entry but keeps the plain messages.
            eventLogger.ClearVvm();

            Assert.True(eventLogger.HasRecordedData);
            Assert.Contains("Scan: connected", eventLogger.GetLog());
            Assert.DoesNotContain("0A0B", eventLogger.GetLog());
        }
    }
}
