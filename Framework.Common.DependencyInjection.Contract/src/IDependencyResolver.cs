using System;
using System.Collections;

namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Contract the container adapter provides to BinderBase; Bind refuses to run while it is null.
/// </summary>
public interface IDependencyResolver
{
    /// <summary>
    /// Checks whether an instance of the provided type can be created by the DI container.
    /// </summary>
    /// <typeparam name="T">The type to check.</typeparam>
    /// <returns>True when T has been bound, false otherwise.</returns>
    bool CanResolve<T>() where T : class;
    
    /// <summary>
    /// Checks whether an instance of the provided type can be created by the DI container.
    /// </summary>
    /// <param name="type">The type to check.</param>
    /// <returns>True when T has been bound, false otherwise.</returns>
    bool CanResolve(Type type);
    
    /// <summary>
    /// Returns an instance of the provided type filled with all dependencies provided via properties.
    /// </summary>
    /// <typeparam name="T">The type to instantiate and fill.</typeparam>
    /// <returns>An instance of T</returns>
    T GetInstance<T>() where T : class;
    
    /// <summary>
    /// Returns an instance of the provided type filled with all dependencies provided via properties.
    /// </summary>
    /// <param name="type">The type to instantiate and fill.</param>
    /// <returns>An instance of the provided type.</returns>
    object GetInstance(Type type);

    /// <summary>
    /// Returns all instances of the provided type. This method should only be used for binding multiple types.
    /// </summary>
    /// <typeparam name="T">The type to instantiate, e.g. IList&lt;ISomeModule&gt;</typeparam>
    /// <returns>The generated instances of the provided type.</returns>
    T GetInstances<T>() where T : class, IEnumerable;
}
