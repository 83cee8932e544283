using System;
using Framework.Common.Assertion;

namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Defines how a specific type should be resolved.
/// </summary>
public class Binding : IBinding
{
    /// <summary>
    /// Creates a new instance with the specified source type.
    /// </summary>
    /// <param name="bindingScope"><see cref="BindingScope"/> of this binding.</param>
    /// <param name="from">The type from which the instances will be resolved.</param>
    public Binding(BindingScope bindingScope, Type from)
    {
        // BindingScope is taken as given; only the type is checked.
        Assert.NotNull(nameof(from), from);

        BindingScope = bindingScope;
        From = from;
    }

    /// <summary>
    /// Defines the <see cref="BindingScope"/> of the binding.
    /// </summary>
    public BindingScope BindingScope { get; }

    /// <see cref="IBinding.From"/>
    public Type From { get; }
}
