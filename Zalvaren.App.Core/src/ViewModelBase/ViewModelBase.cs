using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Zalvaren.App.Core.ViewModelBase
{
    /// <summary>
    /// Base of the view models: SetProperty stores a new value and raises PropertyChanged for the
    /// property and for the properties its DependentPropertiesAttribute names.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns false and raises nothing when the value is unchanged.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            OnPropertyChanged(propertyName);
            this.UpdateDependentProperties(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class DependentPropertiesExtensions
    {
        /// <summary>
        /// Raises the change notification, through the source's own OnPropertyChanged(string), for
        /// every property that DependentPropertiesAttribute on propertyName names, except
        /// propertyName itself.
        /// </summary>
        public static void UpdateDependentProperties(this object source, string propertyName)
        {
            var property = propertyName == null ? null : source.GetType().GetRuntimeProperty(propertyName);
            if (property == null)
            {
                return;
            }

            var dependents = property.GetCustomAttributes<DependentPropertiesAttribute>(true)
                                     .Where(a => a.Properties != null)
                                     .SelectMany(a => a.Properties)
                                     .Where(p => p != propertyName)
                                     .ToList();
            if (dependents.Count == 0)
            {
                return;
            }

            var onPropertyChanged = FindOnPropertyChanged(source.GetType());
            foreach (var dependent in dependents)
            {
                onPropertyChanged?.Invoke(source, new object[] { dependent });
            }
        }

        private static MethodInfo FindOnPropertyChanged(System.Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var method = t.GetMethod("OnPropertyChanged", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                                         null, new[] { typeof(string) }, null);
                if (method != null)
                {
                    return method;
                }
            }

            return null;
        }
    }
}
