namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Describes the kind of scope an instance is bound in.
/// </summary>
public enum LifeTimeScopes
{
    /// <summary>
    /// Instances live for the duration of a single request.
    /// </summary>
    Request,

    /// <summary>
    /// Instances live until the current lifetime scope ends.
    /// </summary>
    LifetimeScope
}
