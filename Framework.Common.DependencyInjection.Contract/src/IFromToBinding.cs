using System;

namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Defines bindings from an abstract type to a concrete type.
/// </summary>
public interface IFromToBinding : IBinding
{
    /// <summary>
    /// The concrete type which provides instances.
    /// </summary>
    Type To { get; }
}
