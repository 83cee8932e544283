using System;

namespace Zalvaren.App.Core.ViewModelBase
{
    /// <summary>
    /// Names the properties whose change notification follows a change of the marked property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class DependentPropertiesAttribute : Attribute
    {
        public DependentPropertiesAttribute(params string[] properties)
        {
            Properties = properties;
        }

        public string[] Properties { get; }
    }
}
