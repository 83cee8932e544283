/*
 * Thrown by BinderBase.Bind when required types lack a single binding; MissingTypes holds those
 * RequiredType entries.
 */
using System;
using System.Collections.Generic;

namespace Framework.Common.DependencyInjection.Contract.RequiredTypes;

public class MissingRequiredTypeException : Exception
{
    public IEnumerable<RequiredType> MissingTypes { get; }

    public MissingRequiredTypeException(string message, IEnumerable<RequiredType> missingTypes) : base(message)
    {
        MissingTypes = missingTypes;
    }
}
