namespace Framework.Common.DependencyInjection.Contract;

/// <summary>
/// Describes the kind of scope and its impact in the DI container.
/// </summary>
public enum BindingScope
{
    /// <summary>
    /// Instances are created fresh for every requested injection.
    /// </summary>
    Transient,

    /// <summary>
    /// Every injection request of a corresponding type will return the same instance.
    /// </summary>
    Singleton,

    /// <summary>
    /// Every injection request of a corresponding type will return the same instance.
    /// This behaves alike <see cref="Singleton"/>, however, the instance got
    /// already created manually and will be then resolved from the DI container.
    /// </summary>
    Instance,

    /// <summary>
    /// Every injection request of a corresponding type returns a fresh instance. Instances are disposed after request.
    /// <remarks>Instances in this state may not be resolved in a function that does not represent an UI event (e.g. when UI rendering is part of an event)</remarks>
    /// </summary>
    Request,

    /// <summary>
    /// Every injection request of a corresponding type returns a fresh instance. Instances are disposed when the current lifetime ends (e.g. user logs off).
    /// <remarks>A lifetime request may not outlive the lifetime of a contained other request scoped item.</remarks>
    /// </summary>
    LifetimeScope
}
