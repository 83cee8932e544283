using System;
using Framework.Common.Assertion;

namespace Framework.Common.DependencyInjection.Contract.RequiredTypes;

/// <summary>
/// Defines a type as required by a module. Used for validation during injection.
/// </summary>
public class RequiredType
{
    /// <summary>
    /// An error message, when given, must not be empty or whitespace; the one-argument constructor
    /// leaves it null.
    /// </summary>
    private RequiredType(Type requiredType, string errorMessage)
    {
        Assert.NotNull(nameof(requiredType), requiredType);
        Assert.NotWhiteSpace(nameof(errorMessage), errorMessage);

        Type = requiredType;
        ErrorMessage = errorMessage;
    }

    private RequiredType(Type requiredType)
    {
        Assert.NotNull(nameof(requiredType), requiredType);

        Type = requiredType;
    }

    /// <summary>
    /// Creates a required type. Validation will err when type is not contained in any bindings.
    /// </summary>
    /// <typeparam name="T">The type which must be bound in the injection kernel.</typeparam>
    /// <returns>An instance of <see cref="RequiredType"/>.</returns>
    public static RequiredType Create<T>()
    {
        return new RequiredType(typeof(T));
    }

    /// <summary>
    /// Create a required type. Validation will err when type is not contained in any bindings.
    /// </summary>
    /// <param name="type">The type which must be bound in the injection kernel.</param>
    /// <returns>An instance of <see cref="RequiredType"/>.</returns>
    public static RequiredType Create(Type type)
    {
        return new RequiredType(type);
    }

    /// <summary>
    /// Creates a required type with an error message. Validation will err when type is not contained in any bindings,
    /// with providing the passed error message.
    /// </summary>
    /// <typeparam name="T">The type which must be bound in the injection kernel.</typeparam>
    /// <param name="errorMessage">Error message which will be provided on missing binding.</param>
    /// <returns>An instance of <see cref="RequiredType"/>.</returns>
    public static RequiredType Create<T>(string errorMessage)
    {
        Assert.NotWhiteSpace(nameof(errorMessage), errorMessage);
        return new RequiredType(typeof(T), errorMessage);
    }

    /// <summary>
    /// Creates a required type with an error message. Validation will err when type is not contained in any bindings,
    /// with providing the passed error message.
    /// </summary>
    /// <param name="type">The type which must be bound in the injection kernel.</param>
    /// <param name="errorMessage">Error message which will be provided on missing binding.</param>
    /// <returns>An instance of <see cref="RequiredType"/>.</returns>
    public static RequiredType Create(Type type, string errorMessage)
    {
        // Checked here and again in the constructor; the null check on type happens only in the
        // constructor.
        Assert.NotWhiteSpace(nameof(errorMessage), errorMessage);
        return new RequiredType(type, errorMessage);
    }

    /// <summary>
    /// The required type.
    /// </summary>
    public Type Type { get; set; }

    /// <summary>
    /// Error message which will be provided on missing binding.
    /// </summary>
    public string ErrorMessage { get; set; }
}
