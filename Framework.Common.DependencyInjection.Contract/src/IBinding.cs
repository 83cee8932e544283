using System;

namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Declaration of how to transform instances.
/// </summary>
public interface IBinding
{
    /// <summary>
    /// Scope of this binding. Limits the lifetime of instances.
    /// </summary>
    BindingScope BindingScope { get; }

    /// <summary>
    /// Type from which the instances will be resolved.
    /// </summary>
    Type From { get; }
}
