using System;
using Framework.Common.Assertion;

namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Defines a binding from a type to another type, bound on application request.
/// </summary>
public class RequestScopedFromToBinding : IScopedFromToBinding
{
    /// <summary>
    /// Creates a new instance with the specified types.
    /// </summary>
    /// <param name="from">Source type from which the instances will be resolved.</param>
    /// <param name="to">Target type of the resolution which returns the instances.</param>
    public RequestScopedFromToBinding(Type from, Type to)
    {
        Assert.NotNull(nameof(from), from);
        Assert.NotNull(nameof(to), to);

        BindingScope = BindingScope.Request;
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
