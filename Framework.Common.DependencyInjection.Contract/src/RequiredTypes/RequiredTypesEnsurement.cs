using System;
using System.Collections.Generic;
using System.Linq;

namespace Framework.Common.DependencyInjection.Contract.RequiredTypes;

/// <summary>
/// Compares required types and bound types to get all existing and missing bindings.
/// </summary>
internal class RequiredTypesEnsurement
{
    private readonly IEnumerable<RequiredType> _allRequiredTypes;
    private readonly IEnumerable<Type> _allBoundTypes;
    /// <summary>
    /// Everything here is lazy LINQ, so the result reflects the source collections as they are when
    /// Missing is read.
    /// </summary>
    private readonly IEnumerable<Type> _allRequiredTypesAsType;

    /// <summary>
    /// Creates a new instance to ensure binding.
    /// </summary>
    /// <param name="allRequiredTypes">Required types to be checked.</param>
    /// <param name="allBoundTypes">Bound types to compare to.</param>
    internal RequiredTypesEnsurement(IEnumerable<RequiredType> allRequiredTypes, IEnumerable<Type> allBoundTypes)
    {
        _allRequiredTypes = allRequiredTypes;
        _allBoundTypes = allBoundTypes;
        _allRequiredTypesAsType = _allRequiredTypes.Select(x => x.Type);
    }

    /// <summary>
    /// Returns all required types which have no binding.
    /// </summary>
    internal IEnumerable<RequiredType> Missing => GetMissing();

    private IEnumerable<RequiredType> GetMissing()
    {
        // Except removes duplicates, but the Where below keeps every RequiredType whose type is
        // missing, so two modules requiring the same type give two entries.
        var missing = _allRequiredTypesAsType.Except(Existing);

        return _allRequiredTypes.Where(x => missing.Contains(x.Type));
    }

    /// <summary>
    /// Returns all required types which have own binding.
    /// </summary>
    internal IEnumerable<Type> Existing => _allBoundTypes.Intersect(_allRequiredTypesAsType);
}
