using System;

namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Defines a binding from an abstract type to a concrete type.
/// </summary>
public interface IScopedFromToBinding : IBinding
{
    /// <summary>
    /// The concrete type which provides instances.
    /// </summary>
    Type To { get; }
}
