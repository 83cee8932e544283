/*
 * Maps service types to factories and resolves them, falling back first to open generic factories
 * and then to Xamarin.Forms' DependencyService. Each Register call stores a factory under the
 * service type, and single registrations wrap it in a Lazy so that it runs once. GetInstance finds
 * the factory under a lock and runs it outside the lock. Create builds implementations by
 * resolving each constructor parameter through GetInstance again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Xamarin.Forms;

namespace Zalvaren.App.Core.Ioc
{
    /// <summary>
    /// Container shared by all parts through Ioc.Current. Constructor parameters of registered
    /// types are resolved from the container itself. A type that is not registered here is asked
    /// of Xamarin.Forms' DependencyService, where the platform head registers its services.
    /// </summary>
    public class Ioc : IIoc
    {
        /// <summary>
        /// Single registrations are stored already wrapped, so a lookup need not know the lifetime.
        /// </summary>
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<Type, Func<Type, object>> _openGenericFactories = new Dictionary<Type, Func<Type, object>>();
        private readonly object _lock = new object();

        public static IIoc Current { get; } = new Ioc();

        public void Register<T>() where T : class => Add(typeof(T), () => Create(typeof(T)), false);

        public void Register<TService, TImplementation>() where TService : class where TImplementation : class, TService
            => Add(typeof(TService), () => Create(typeof(TImplementation)), false);

        public void RegisterSingle<T>() where T : class => Add(typeof(T), () => Create(typeof(T)), true);

        public void RegisterSingle<TService, TImplementation>() where TService : class where TImplementation : class, TService
            => Add(typeof(TService), () => Create(typeof(TImplementation)), true);

        public void RegisterSingle<T>(Func<T> factory) where T : class => Add(typeof(T), factory, true);

        /// <summary>
        /// This is not marked single, because the closure already returns the same instance on each
        /// call.
        /// </summary>
        public void RegisterSingle<T>(T instance) where T : class => Add(typeof(T), () => instance, false);

        public void RegisterOpenGeneric(Type openServiceType, Func<Type, object> factory)
        {
            lock (_lock)
            {
                _openGenericFactories[openServiceType] = factory;
            }
        }

        public T GetInstance<T>() where T : class => (T)GetInstance(typeof(T));

        public object GetInstance(Type serviceType)
        {
            Func<object> factory;
            Func<Type, object> openGenericFactory = null;
            lock (_lock)
            {
                // An exact registration wins. With both ILogger<Foo> and ILogger<> registered,
                // ILogger<Foo> uses its own factory and the open one is not consulted.
                if (!_factories.TryGetValue(serviceType, out factory) && serviceType.IsConstructedGenericType)
                {
                    _openGenericFactories.TryGetValue(serviceType.GetGenericTypeDefinition(), out openGenericFactory);
                }
            }

            // Running factories outside the lock means a slow constructor does not hold up other
            // threads' lookups.
            if (factory != null)
            {
                return factory();
            }

            if (openGenericFactory != null)
            {
                return openGenericFactory(serviceType);
            }

            var get = typeof(DependencyService).GetMethod(nameof(DependencyService.Get)).MakeGenericMethod(serviceType);
            // GlobalInstance asks DependencyService for its shared instance of the type rather
            // than a new one per call.
            return Invoke(() => get.Invoke(null, new object[] { DependencyFetchTarget.GlobalInstance }));
        }

        private void Add(Type serviceType, Func<object> factory, bool single)
        {
            if (single)
            {
                // In Lazy's default mode the factory runs at most once, even under concurrent
                // first resolves. If it throws, that exception is kept and rethrown on every later
                // resolve.
                var instance = new Lazy<object>(factory);
                factory = () => instance.Value;
            }

            lock (_lock)
            {
                // A later registration of the same type replaces the earlier one.
                _factories[serviceType] = factory;
            }
        }

        private object Create(Type type)
        {
            // The constructor with the most parameters is used; each parameter is resolved here.
            var constructor = type.GetTypeInfo().DeclaredConstructors
                                  .Where(c => !c.IsStatic && c.IsPublic)
                                  .OrderByDescending(c => c.GetParameters().Length)
                                  .FirstOrDefault();
            // Only public instance constructors count, so a type without one fails when it is
            // resolved, not when it is registered.
            if (constructor == null)
            {
                throw new InvalidOperationException($"{type.FullName} has no public constructor.");
            }

            // A parameter type that nothing can supply resolves to null and is passed as null.
            var arguments = constructor.GetParameters().Select(p => GetInstance(p.ParameterType)).ToArray();
            return Invoke(() => constructor.Invoke(arguments));
        }

        private static object Invoke(Func<object> reflectionCall)
        {
            try
            {
                return reflectionCall();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // Callers see the called code's own exception, not the reflection wrapper.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                // This is never reached. Throw is an ordinary method call, so the language still
                // requires a statement that ends this path.
                throw;
            }
        }
    }
}
