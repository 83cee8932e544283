/*
 * Pairs a From type with an object that already exists; ModuleBase builds it with
 * BindingScope.Instance for single and multiple instance bindings.
 */
using System;

namespace Framework.Common.DependencyInjection.Contract;

public class FromToInstanceBinding : IFromToInstanceBinding
{
    public FromToInstanceBinding(BindingScope bindingScope, Type from, object instance)
    {
        BindingScope = bindingScope;
        From = from;
        Instance = instance;
    }

    public BindingScope BindingScope { get; }
    public Type From { get; }
    public object Instance { get; }
}
