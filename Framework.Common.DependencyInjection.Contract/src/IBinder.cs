using System;
using System.Collections.Generic;

namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Contains bindings and provides information of loaded modules. Is mandatory to configure injection kernel.
/// </summary>
public interface IBinder
{
    /// <summary>
    /// Dependency resolver to be used for injection.
    /// </summary>
    IDependencyResolver DependencyResolver { get; }

    /// <summary>
    /// Gets bindings and prepares injection kernel.
    /// </summary>
    /// <param name="singleBindings">Gets all non-multiple bindings.</param>
    /// <param name="multipleBindings">Gets multiple bindings. Priority corresponds to declaration order.</param>
    void TransformBindings(IEnumerable<IBinding> singleBindings, IDictionary<Type, IList<IBinding>> multipleBindings);

    /// <summary>
    /// List of all loaded modules.
    /// </summary>
    /// <returns>An enumeration of all loaded modules.</returns>
    IEnumerable<IModule> LoadedModules();

    /// <summary>
    /// Checks if a certain module is loaded already.
    /// </summary>
    /// <param name="module">The module to be checked.</param>
    /// <returns>True if module is loaded already. False if module is not known by binder.</returns>
    bool HasLoadedModule(IModule module);

    /// <summary>
    /// Loads a module into the binder.
    /// </summary>
    /// <param name="module">The module to be added to bindings.</param>
    void LoadModule(IModule module);

    /// <summary>
    /// Transforms all loaded module bindings to injection bindings and validates required types.
    /// </summary>
    void Bind();
}
