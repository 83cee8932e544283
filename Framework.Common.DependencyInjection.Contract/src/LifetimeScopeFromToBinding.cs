using System;
using Framework.Common.Assertion;

namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Defines a binding from a type to another type, bound on application scope.
/// </summary>
public class LifetimeScopeFromToBinding : IScopedFromToBinding
{
    /// <summary>
    /// Creates a new instance with the specified types.
    /// </summary>
    /// <param name="from">Source type from which the instances will be resolved.</param>
    /// <param name="to">Target type of the resolution which returns the instances.</param>
    public LifetimeScopeFromToBinding(Type from, Type to)
    {
        // Scope is fixed to LifetimeScope, so callers pass only the two types; no check that to is
        // assignable to from.
        Assert.NotNull(nameof(from), from);
        Assert.NotNull(nameof(to), to);

        BindingScope = BindingScope.LifetimeScope;
        From = from;
        To = to;
    }

    /// <see cref="IBinding.BindingScope"/>
    public BindingScope BindingScope { get; }

    /// <see cref="IBinding.From"/>
    public Type From { get; }

    /// <see cref="IScopedFromToBinding.To"/>
    public Type To { get; }
}
