using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Common.Assertion;
using Framework.Common.DependencyInjection.Contract.RequiredTypes;

namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Binding container for abstract types and their respective concrete types.
/// </summary>
public abstract class ModuleBase : IModule
{
    private readonly IList<IBinding> _bindings = new List<IBinding>();
    private readonly IList<RequiredType> _requiredTypes = new List<RequiredType>();
    /// <summary>
    /// A From type lives either in _bindings or here, never in both; Bind enforces this within one
    /// module.
    /// </summary>
    private readonly IDictionary<Type, IList<IBinding>> _multipleBindings = new Dictionary<Type, IList<IBinding>>();

    /// <summary>
    /// Binds the concrete type (to) respectively to the abstract type (from). Transient instances
    /// are created fresh on request. This is the default scope.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    /// <param name="to">The concrete type which provides instances, which correspond to the from type.</param>
    public void BindTransient(Type from, Type to)
    {
        BindTransient(from, to, false);
    }

    /// <see cref="IModule.BindTransient{TFrom,TTo}"/>
    public void BindTransient<TFrom, TTo>() where TTo : TFrom
    {
        BindTransient<TFrom, TTo>(false);
    }

    /// <summary>
    /// Binds the type respectively to itself. Transient instances are created fresh on request. This is the default
    /// scope.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    public void BindTransient(Type from)
    {
        BindTransient(from, false);
    }

    /// <see cref="IModule.BindTransient{TFrom}"/>
    public void BindTransient<TFrom>() where TFrom : class
    {
        BindTransient<TFrom>(false);
    }

    /// <summary>
    /// Binds the concrete type (to) respectively to the abstract type (from) in singleton scope.
    /// A singleton instance is created only once. Successive requests will receive the already existing instance.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    /// <param name="to">The concrete type which provides instances, which correspond to the from type.</param>
    public void BindSingleton(Type from, Type to)
    {
        BindSingleton(from, to, false);
    }

    /// <see cref="IModule.BindSingleton{TFrom,TTo}"/>
    public void BindSingleton<TFrom, TTo>() where TTo : TFrom
    {
        BindSingleton<TFrom, TTo>(false);
    }

    /// <see cref="IModule.BindInstance{TInstance}(Type,TInstance)"/>
    public void BindInstance<TInstance>(Type from, TInstance instance) where TInstance : class
    {
        BindInstance(from, instance, false);
    }

    /// <see cref="IModule.BindInstance{TFrom,TInstance}"/>
    public void BindInstance<TFrom, TInstance>(TInstance instance) where TInstance : class, TFrom
    {
        BindInstance<TFrom, TInstance>(instance, false);
    }

    /// <see cref="IModule.BindInstance{TInstance}(TInstance)"/>
    public void BindInstance<TInstance>(TInstance instance) where TInstance : class
    {
        BindInstance(instance, false);
    }

    /// <see cref="IModule.BindInstance(object)"/>
    public void BindInstance(object instance)
    {
        BindInstance(instance, false);
    }

    /// <see cref="IModule.BindScoped"/>
    public void BindScoped(Type from, Type to, LifeTimeScopes lifeTimeScope)
    {
        // Scoped bindings are never multiple, so they share the single-binding duplicate checks.
        switch (lifeTimeScope)
        {
                case LifeTimeScopes.Request:
                Bind(new RequestScopedFromToBinding(from, to), false);
                break;

            case LifeTimeScopes.LifetimeScope:
                Bind(new LifetimeScopeFromToBinding(from, to), false);
                break;

            default:
                // Reached only for values outside the enum, such as a cast integer.
                throw new ArgumentOutOfRangeException(nameof(lifeTimeScope), lifeTimeScope, null);
        }
    }

    /// <see cref="IModule.BindScoped{TFrom,TTo}"/> 
    public void BindScoped<TFrom, TTo>(LifeTimeScopes lifeTimeScope) where TTo : TFrom
    {
        BindScoped(typeof(TFrom), typeof(TTo), lifeTimeScope);
    }

    /// <see cref="IModule.BindMultipleTransient(System.Type,System.Type)"/>
    public void BindMultipleTransient(Type from, Type to)
    {
        BindTransient(from, to, true);
    }

    /// <see cref="IModule.BindMultipleTransient{TFrom,TTo}()"/>
    public void BindMultipleTransient<TFrom, TTo>() where TTo : TFrom
    {
        BindTransient<TFrom, TTo>(true);
    }

    /// <see cref="IModule.BindMultipleTransient(System.Type)"/>
    public void BindMultipleTransient(Type from)
    {
        BindTransient(from, true);
    }

    /// <see cref="IModule.BindMultipleTransient{TFrom}()"/>
    public void BindMultipleTransient<TFrom>() where TFrom : class
    {
        BindTransient<TFrom>(true);
    }

    /// <see cref="IModule.BindMultipleSingleton(System.Type,System.Type)"/>
    public void BindMultipleSingleton(Type from, Type to)
    {
        BindSingleton(from, to, true);
    }

    /// <see cref="IModule.BindMultipleSingleton{TFrom,TTo}()"/>
    public void BindMultipleSingleton<TFrom, TTo>() where TTo : TFrom
    {
        BindSingleton<TFrom, TTo>(true);
    }

    /// <see cref="IModule.BindMultiInstance{TInstance}(System.Type,TInstance)"/>
    public void BindMultiInstance<TInstance>(Type from, TInstance instance) where TInstance : class
    {
        BindInstance(from, instance, true);
    }

    /// <see cref="IModule.BindMultiInstance{TFrom,TInstance}"/>
    public void BindMultiInstance<TFrom, TInstance>(TInstance instance) where TInstance : class, TFrom
    {
        BindInstance<TFrom, TInstance>(instance, true);
    }

    /// <see cref="IModule.BindMultiInstance{TInstance}(TInstance)"/>
    public void BindMultiInstance<TInstance>(TInstance instance) where TInstance : class
    {
        BindInstance(instance, true);
    }

    /// <see cref="IModule.BindMultiInstance(object)"/>
    public void BindMultiInstance(object instance)
    {
        BindInstance(instance, true);
    }

    /// <see cref="IModule.GetBindings"/>
    public IEnumerable<IBinding> GetBindings()
    {
        return _bindings;
    }

    /// <see cref="IModule.GetRequiredTypes"/>
    public IEnumerable<RequiredType> GetRequiredTypes()
    {
        return _requiredTypes;
    }

    /// <see cref="IModule.AddRequiredType"/>
    public void AddRequiredType(RequiredType requiredType)
    {
        Assert.NotNull(nameof(requiredType), requiredType);

        // Duplicates are judged by Type alone; a second entry with a different message for the
        // same type is still rejected.
        if (_requiredTypes.Any(x => x.Type == requiredType.Type))
        {
            throw new ArgumentException($"The type {requiredType.Type} is already declared as required.", nameof(requiredType));
        }

        _requiredTypes.Add(requiredType);
    }

    /// <see cref="IModule.GetMultipleBindings"/>
    public IDictionary<Type, IList<IBinding>> GetMultipleBindings()
    {
        return _multipleBindings;
    }

    /// <summary>
    /// Binds the concrete type (to) respectively to the abstract type (from). Transient instances
    /// are created fresh on request. This is the default scope.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    /// <param name="to">The concrete type which provides instances, which correspond to the from type.</param>
    /// <param name="addToMultipleBinding">Whether the binding should support multiple bindings for the same type.</param>
    private void BindTransient(Type from, Type to, bool addToMultipleBinding)
    {
        Assert.NotNull(nameof(from), from);
        Assert.NotNull(nameof(to), to);
        // An open generic definition such as IRepo<> passes even when IsAssignableFrom is false,
        // so open-generic mappings can be bound. A closed or non-generic from must accept to.
        if (!from.IsAssignableFrom(to) && (!from.IsGenericType || from.IsConstructedGenericType))
        {
            throw new ArgumentException("The given target type must be compatible to the source type.");
        }

        Bind(new FromToBinding(BindingScope.Transient, from, to), addToMultipleBinding);
    }

    /// <summary>
    /// Binds the concrete type (to) respectively to the abstract type (from). Transient instances
    /// are created fresh on request. This is the default scope.
    /// </summary>
    /// <param name="addToMultipleBinding">Whether the binding should support multiple bindings for the same type.</param>
    /// <typeparam name="TFrom">The type from which the instances will be resolved.</typeparam>
    /// <typeparam name="TTo">The concrete type which provides instances, which correspond to the from type.</typeparam>
    private void BindTransient<TFrom, TTo>(bool addToMultipleBinding) where TTo : TFrom
    {
        // The generic constraint TTo : TFrom already proves compatibility, so no runtime check is
        // made.
        Bind(new FromToBinding(BindingScope.Transient, typeof(TFrom), typeof(TTo)), addToMultipleBinding);
    }

    /// <summary>
    /// Binds the type respectively to itself. Transient instances are created fresh on request. This is the default
    /// scope.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    /// <param name="addToMultipleBinding">Whether the binding should support multiple bindings for the same type.</param>
    private void BindTransient(Type from, bool addToMultipleBinding)
    {
        Assert.NotNull(nameof(from), from);
        Bind(new Binding(BindingScope.Transient, from), addToMultipleBinding);
    }

    /// <summary>
    /// Binds the type respectively to itself. Transient instances are created fresh on request. This is the default
    /// scope.
    /// </summary>
    /// <typeparam name="TFrom">The type from which the instances will be resolved.</typeparam>
    /// <param name="addToMultipleBinding">Whether the binding should support multiple bindings for the same type.</param>
    private void BindTransient<TFrom>(bool addToMultipleBinding) where TFrom : class
    {
        Bind(new Binding(BindingScope.Transient, typeof(TFrom)), addToMultipleBinding);
    }

    /// <summary>
    /// Binds the concrete type (to) respectively to the abstract type (from) in singleton scope.
    /// A singleton instance is created only once. Successive requests will receive the already existing instance.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    /// <param name="to">The concrete type which provides instances, which correspond to the from type.</param>
    /// <param name="addToMultipleBinding">Whether the binding should support multiple bindings for the same type.</param>
    private void BindSingleton(Type from, Type to, bool addToMultipleBinding)
    {
        Assert.NotNull(nameof(from), from);
        Assert.NotNull(nameof(to), to);
        if (!from.IsAssignableFrom(to) && (!from.IsGenericType || from.IsConstructedGenericType))
        {
            throw new ArgumentException("The given target type must be compatible to the source type.");
        }

        Bind(new FromToBinding(BindingScope.Singleton, from, to), addToMultipleBinding);
    }

    /// <summary>
    /// Binds the concrete type (to) respectively to the abstract type (from) in singleton scope.
    /// A singleton instance is created only once. Successive requests will receive the already existing instance.
    /// </summary>
    /// <param name="addToMultipleBinding">Whether the binding should support multiple bindings for the same type.</param>
    /// <typeparam name="TFrom">The type from which the instances will be resolved.</typeparam>
    /// <typeparam name="TTo">The concrete type which provides instances, which correspond to the from type.</typeparam>
    private void BindSingleton<TFrom, TTo>(bool addToMultipleBinding) where TTo : TFrom
    {
        Bind(new FromToBinding(BindingScope.Singleton, typeof(TFrom), typeof(TTo)), addToMultipleBinding);
    }

    /// <summary>
    /// Binds an instance to a type. Always a single instance is returned, when a type is requested.
    /// </summary>
    /// <param name="from">The type from which the instances will be resolved.</param>
    /// <param name="instance">The instance to which the type should be bound.</param>
    /// <param name="addToMultipleBinding">Whether the binding should support multiple bindings for the same type.</param>
    /// <typeparam name="TInstance">Type of the instance.</typeparam>
    private void BindInstance<TInstance>(Type from, TInstance instance, bool addToMultipleBinding) where TInstance : class
    {
        Assert.NotNull(nameof(from), from);
        Assert.NotNull(nameof(instance), instance);
        // The check uses the static TInstance, not the runtime type of instance; passing a
        // base-typed variable can fail even if the object itself fits.
        if (!from.IsAssignableFrom(typeof(TInstance)) && (!from.IsGenericType || from.IsConstructedGenericType))
        {
            throw new ArgumentException("The given target type must be compatible to the source type.");
        }

        Bind(new FromToInstanceBinding(BindingScope.Instance, from, instance), addToMultipleBinding);
    }

    /// <summary>
    /// Binds an instance to a type. Always a single instance is returned, when a type is requested.
    /// </summary>
    /// <param name="instance">The instance to which the type should be bound.</param>
    /// <param name="addToMultipleBinding">Whether the binding should support multiple bindings for the same type.</param>
    /// <typeparam name="TFrom">The type from which the instances will be resolved.</typeparam>
    /// <typeparam name="TInstance">Type of the instance.</typeparam>
    private void BindInstance<TFrom, TInstance>(TInstance instance, bool addToMultipleBinding) where TInstance : class, TFrom
    {
        Assert.NotNull(nameof(instance), instance);
        Bind(new FromToInstanceBinding(BindingScope.Instance, typeof(TFrom), instance), addToMultipleBinding);
    }

    /// <summary>
    /// Binds an instance to a type. Always a single instance is returned, when a type is requested.
    /// </summary>
    /// <param name="instance">The instance to which the type should be bound.</param>
    /// <param name="addToMultipleBinding">Whether the binding should support multiple bindings for the same type.</param>
    /// <typeparam name="TInstance">Type of the instance.</typeparam>
    private void BindInstance<TInstance>(TInstance instance, bool addToMultipleBinding) where TInstance : class
    {
        Assert.NotNull(nameof(instance), instance);
        Bind(new FromToInstanceBinding(BindingScope.Instance, typeof(TInstance), instance), addToMultipleBinding);
    }

    /// <summary>
    /// Binds an instance to a type. Always a single instance is returned, when a type is requested.
    /// </summary>
    /// <param name="instance">The instance to which the type should be bound.</param>
    /// <param name="addToMultipleBinding">Whether the binding should support multiple bindings for the same type.</param>
    private void BindInstance(object instance, bool addToMultipleBinding)
    {
        Assert.NotNull(nameof(instance), instance);
        // Binds to the runtime type, so an instance held as an interface is bound under its
        // concrete class, not the interface.
        Bind(new FromToInstanceBinding(BindingScope.Instance, instance.GetType(), instance), addToMultipleBinding);
    }

    /// <summary>
    /// Adds binding to the collections of bindings.
    /// </summary>
    /// <param name="binding">The binding to be added.</param>
    /// <param name="addToMultipleBinding">Whether the binding should support multiple bindings for the same type.</param>
    /// <exception cref="ArgumentException">Is thrown when non-multiple binding bind multiple times.</exception>
    private void Bind(IBinding binding, bool addToMultipleBinding)
    {
        if (addToMultipleBinding)
        {
            // A multiple binding may not reuse a type already bound singly; repeated multiple
            // bindings for one type are allowed and kept in call order.
            if (_bindings.Any(x => x.From == binding.From))
            {
                throw new ArgumentException($"{binding.From.FullName} is already present in non-multiple binding!", nameof(binding));
            }

            if (_multipleBindings.ContainsKey(binding.From))
            {
                var usedBinding = _multipleBindings[binding.From];
                usedBinding.Add(binding);
            }
            else
            {
                var bindings = new List<IBinding>{binding};
                _multipleBindings[binding.From] = bindings;
            }

        }
        else
        {
            if (_bindings.Any(x => x.From == binding.From))
            {
                throw new ArgumentException($"{binding.From.FullName} is already present in non-multiple binding!", nameof(binding));
            }

            // A single binding is rejected if the type already has multiple bindings, so the two
            // kinds never mix within one module.
            if (_multipleBindings.ContainsKey(binding.From))
            {
                throw new ArgumentException($"{binding.From.FullName} is already present in multiple binding!", nameof(binding));
            }

            _bindings.Add(binding);
        }
    }
}
