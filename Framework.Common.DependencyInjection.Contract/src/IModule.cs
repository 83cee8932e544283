using System;
using System.Collections.Generic;
using Framework.Common.DependencyInjection.Contract.RequiredTypes;

namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Binding container for abstract types and their respective concrete types.
/// </summary>
public interface IModule
{
    /// <summary>
    /// Binds the concrete type (<paramref name="to"/>) respectively to the abstract type (<paramref name="from"/>).
    /// Transient instances are created fresh on every request.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    /// <param name="to">The concrete type which will be instantiated when an instance of <paramref name="from"/> is expected.</param>
    void BindTransient(Type from, Type to);

    /// <summary>
    /// Binds the concrete type (<typeparamref name="TTo"/>) respectively to the abstract type (<typeparamref name="TFrom"/>).
    /// Transient instances are created fresh on every request.
    /// </summary>
    /// <typeparam name="TFrom">The type from which the instances will be resolved.</typeparam>
    /// <typeparam name="TTo">The concrete type which will be instantiated when an instance of <typeparamref name="TFrom"/> is expected.</typeparam>
    void BindTransient<TFrom, TTo>() where TTo : TFrom;

    /// <summary>
    /// Binds the type respectively to itself. Transient instances are created fresh on every request.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    void BindTransient(Type from);

    /// <summary>
    /// Binds the type respectively to itself. Transient instances are created fresh on distinct requests.
    /// </summary>
    /// <typeparam name="TFrom">The type from which the instances will be resolved.</typeparam>
    void BindTransient<TFrom>() where TFrom : class;

    /// <summary>
    /// Binds the concrete type (<paramref name="to"/>) respectively to the abstract type (<paramref name="from"/>)
    /// in singleton scope. A singleton instance is created only once. Successive requests will receive the 
    /// already existing instance.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    /// <param name="to">The concrete type which provides instances, which correspond to the <paramref name="from"/> type.</param>
    void BindSingleton(Type from, Type to);

    /// <summary>
    /// Binds the concrete type (<typeparamref name="TTo"/>) respectively to the abstract
    /// type (<typeparamref name="TFrom"/>) in singleton scope. A singleton instance is created only once.
    /// Successive requests will receive the already existing instance.
    /// </summary>
    /// <typeparam name="TFrom">The type from which the instances will be resolved.</typeparam>
    /// <typeparam name="TTo">The concrete type which provides instances, which correspond to the from type.</typeparam>
    void BindSingleton<TFrom, TTo>() where TTo : TFrom;

    /// <summary>
    /// Binds an instance to a type. Always a single instance is returned, when a type is requested.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    /// <param name="instance">The instance to which the type should be bound.</param>
    /// <typeparam name="TInstance">Type of the instance.</typeparam>
    void BindInstance<TInstance>(Type from, TInstance instance) where TInstance : class;

    /// <summary>
    /// Binds an instance to a type. Always a single instance is returned, when a type is requested.
    /// </summary>
    /// <param name="instance">The instance to which the type should be bound.</param>
    /// <typeparam name="TFrom">The type from which the instances will be resolved.</typeparam>
    /// <typeparam name="TInstance">Type of the instance.</typeparam>
    void BindInstance<TFrom, TInstance>(TInstance instance) where TInstance : class, TFrom;

    /// <summary>
    /// Binds an instance to a type. Always a single instance is returned, when a type is requested.
    /// </summary>
    /// <param name="instance">The instance to which the type should be bound.</param>
    /// <typeparam name="TInstance">Type of the instance.</typeparam>
    void BindInstance<TInstance>(TInstance instance) where TInstance : class;

    /// <summary>
    /// Binds an instance to its type. Always a single instance is returned, when a type is requested.
    /// </summary>
    /// <param name="instance">The instance to which the type should be bound.</param>
    void BindInstance(object instance);

    /// <summary>
    /// Binds a type according to a scope (e.g. for the lifetime of a method or an entire session).
    /// </summary>
    /// <param name="from">Type which is resolved.</param>
    /// <param name="to">Type which will be returned on request.</param>
    /// <param name="lifeTimeScope">Lifetime of the binding.</param>
    void BindScoped(Type from, Type to, LifeTimeScopes lifeTimeScope);

    /// <summary>
    /// Binds a type according to a scope (e.g. for the lifetime of a method or an entire session).
    /// </summary>
    /// <param name="lifeTimeScope">Lifetime of the binding.</param>
    /// <typeparam name="TFrom">Type which is resolved.</typeparam>
    /// <typeparam name="TTo">Type which will be returned on request.</typeparam>
    void BindScoped<TFrom, TTo>(LifeTimeScopes lifeTimeScope) where TTo : TFrom;

    /// <summary>
    /// Binds multiple instances of a type.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    /// <param name="to">The concrete type which will be instantiated when an instance from is expected.</param>
    void BindMultipleTransient(Type from, Type to);

    /// <summary>
    /// Binds multiple instances of a type.
    /// </summary>
    /// <typeparam name="TFrom">The type from which the instances will be resolved.</typeparam>
    /// <typeparam name="TTo">The concrete type which will be instantiated when an instance from is expected.</typeparam>
    void BindMultipleTransient<TFrom, TTo>() where TTo : TFrom;

    /// <summary>
    /// Binds multiple instances of a type.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    void BindMultipleTransient(Type from);

    /// <summary>
    /// Binds multiple instances of a type.
    /// </summary>
    /// <typeparam name="TFrom">The type from which the instances will be resolved.</typeparam>
    void BindMultipleTransient<TFrom>() where TFrom : class;

    /// <summary>
    /// Binds multiple singletons of a type.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    /// <param name="to">The concrete type which will be instantiated when an instance from is expected.</param>
    void BindMultipleSingleton(Type from, Type to);

    /// <summary>
    /// Binds multiple singletons of a type.
    /// </summary>
    /// <typeparam name="TFrom">The type from which the instances will be resolved.</typeparam>
    /// <typeparam name="TTo">The concrete type which will be instantiated when an instance from is expected.</typeparam>
    void BindMultipleSingleton<TFrom, TTo>() where TTo : TFrom;

    /// <summary>
    /// Binds multiple instances of a type.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    /// <param name="instance">The instance to which will be assigned to the type <paramref name="from"/>.</param>
    void BindMultiInstance<TInstance>(Type from, TInstance instance) where TInstance : class;

    /// <summary>
    /// Binds multiple instances of a type.
    /// </summary>
    /// <param name="instance">The instance to which will be assigned to the type <typeparamref name="TFrom"/>.</param>
    /// <typeparam name="TFrom">The type from which the instances will be resolved.</typeparam>
    void BindMultiInstance<TFrom, TInstance>(TInstance instance) where TInstance : class, TFrom;

    /// <summary>
    /// Binds multiple instances of a type.
    /// </summary>
    /// <param name="instance">The instance to which will be assigned to the type <paramref name="instance"/>.GetType().</param>
    /// <typeparam name="TInstance">The type from which the instances will be resolved.</typeparam>
    void BindMultiInstance<TInstance>(TInstance instance) where TInstance : class;

    /// <summary>
    /// Binds multiple instances of a type.
    /// </summary>
    /// <param name="instance">The instance to which will be assigned to the type <paramref name="instance"/>.GetType().</param>
    void BindMultiInstance(object instance);

    /// <summary>
    /// Gets all non-multiple bindings.
    /// </summary>
    /// <returns>Non-multiple bindings.</returns>
    IEnumerable<IBinding> GetBindings();

    /// <summary>
    /// Gets all multiple bindings.
    /// </summary>
    /// <returns>Multiple bindings, priority corresponds to declaration order.</returns>
    IDictionary<Type, IList<IBinding>> GetMultipleBindings();

    /// <summary>
    /// Gets all required types which must be registered during binding.
    /// </summary>
    /// <returns>Required bindings.</returns>
    IEnumerable<RequiredType> GetRequiredTypes();

    /// <summary>
    /// Adds a type to ensure existence of a binding for required types.
    /// </summary>
    /// <param name="requiredType">Required type to be added.</param>
    void AddRequiredType(RequiredType requiredType);
}
