/*
 * Opens an embedded resource file as a stream. The path is converted to a dotted manifest name
 * prefixed with the assembly name, then matched exactly and afterwards case-insensitively against
 * RenlabexResources.FileNames. Any failure, an unknown name included, is logged through the logger
 * resolved from Ioc.Current, and null is returned instead of an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Logging;

namespace CyraRen
{
    public class DtmXmlsLib
    {
        private static Assembly _assembly;
        private static string _assemblyName;
        public static Stream GetStreamOfFile(string filePath)
        {
            try
            {
                // The assembly and its name are cached together on the first call and reused by
                // later calls.
                if (_assembly == null)
                {
                    Type type = typeof(DtmXmlsLib);
                    _assembly = type.GetTypeInfo().Assembly;
                    _assemblyName = _assembly.GetName().Name;
                }
                string resourceFile = _assemblyName + "." + filePath.Replace('\\', '.').Replace('/', '.');
                if (RenlabexResources.FileNames.Contains(resourceFile))
                {
                    return _assembly.GetManifestResourceStream(resourceFile);
                }
                // Case-insensitive fallback; the first matching entry in the list wins.
                int index = Array.FindIndex(RenlabexResources.FileNames,
                    item => item.ToLowerInvariant() == resourceFile.ToLowerInvariant());
                if (index > -1)
                {
                    return _assembly.GetManifestResourceStream(RenlabexResources.FileNames[index]);
                }
                // Thrown only to reach the catch below, so callers receive null.
                throw new Exception("Resource " + filePath + " is unknown.");
            }
            catch (Exception ex)
            {
                Ioc.Current.GetInstance<IAppEventLogger>().Log("GetStreamOfFile - Error while getting file resource", "DtmXmlsLib", ex);
            }
            return null;
        }
    }
}
