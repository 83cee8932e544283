// Stands in for Xamarin.Essentials.VersionTracking: the running program's version.
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        public static string CurrentVersion
        {
            get
            {
                // The version comes from the entry assembly's attributes here, while
                // Xamarin.Essentials reads the installed app package's version.
                var assembly = Assembly.GetEntryAssembly() ?? typeof(VersionTracking).Assembly;
                return assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                    ?? assembly.GetName().Version?.ToString();
            }
        }
    }
}
