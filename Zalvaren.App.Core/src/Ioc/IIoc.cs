using System;

namespace Zalvaren.App.Core.Ioc
{
    /// <summary>
    /// The app's service container. Register creates a new instance on every GetInstance;
    /// RegisterSingle creates one instance on first use and hands it out from then on.
    /// </summary>
    public interface IIoc
    {
        void Register<T>() where T : class;

        void Register<TService, TImplementation>() where TService : class where TImplementation : class, TService;

        void RegisterSingle<T>() where T : class;

        void RegisterSingle<TService, TImplementation>() where TService : class where TImplementation : class, TService;

        void RegisterSingle<T>(Func<T> factory) where T : class;

        void RegisterSingle<T>(T instance) where T : class;

        /// <summary>
        /// Serves every closed form of an open generic type such as ILogger&lt;&gt;; the factory gets
        /// the closed type asked for.
        /// </summary>
        void RegisterOpenGeneric(Type openServiceType, Func<Type, object> factory);

        /// <summary>
        /// Returns null for a type registered neither here nor with Xamarin.Forms' DependencyService.
        /// </summary>
        T GetInstance<T>() where T : class;
    }
}
