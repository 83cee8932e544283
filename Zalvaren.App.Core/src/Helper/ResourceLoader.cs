using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Zalvaren.App.Core.Helper
{
    public static class ResourceLoader
    {
        /// <summary>
        /// Opens the one embedded resource of the assembly whose name ends with resourceFileName.
        /// </summary>
        public static Stream GetEmbeddedResourceStream(Assembly assembly, string resourceFileName)
        {
            var resourceName = assembly.GetManifestResourceNames()
                                       .Single(name => name.EndsWith(resourceFileName, StringComparison.OrdinalIgnoreCase));
            return assembly.GetManifestResourceStream(resourceName);
        }
    }
}
