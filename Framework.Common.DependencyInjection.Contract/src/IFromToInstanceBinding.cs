/*
 * Binding that resolves From to the stored Instance object.
 */
namespace Framework.Common.DependencyInjection.Contract;

public interface IFromToInstanceBinding : IBinding
{
    object Instance { get; }
}
