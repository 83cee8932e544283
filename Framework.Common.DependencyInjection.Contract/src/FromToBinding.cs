using System;
using Framework.Common.Assertion;

namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Defines a binding from a type to another type.
/// </summary>
public class FromToBinding : IFromToBinding
{
    /// <summary>
    /// Creates a new instance with the specified types.
    /// </summary>
    /// <param name="bindingScope">Scope of this binding.</param>
    /// <param name="from">Source type from which the instances will be resolved.</param>
    /// <param name="to">Target type of the resolution which returns the instances.</param>
    public FromToBinding(BindingScope bindingScope, Type from, Type to)
    {
        // No null checks here, unlike the scoped bindings; ModuleBase checks from and to before it
        // builds one.
        BindingScope = bindingScope;
        From = from;
        To = to;
    }

    /// <see cref="IBinding.BindingScope"/>
    public BindingScope BindingScope { get; }

    /// <see cref="IBinding.From"/>
    public Type From { get; }

    /// <see cref="IFromToBinding.To"/>
    public Type To { get; }
}
