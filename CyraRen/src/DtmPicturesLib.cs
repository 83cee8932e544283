/*
 * Resolves an embedded image from a folder-style path. The path becomes a manifest resource name
 * prefixed with the assembly name. That name is matched against the resource names that
 * RenlabexResources lists once, and the match is returned as a Xamarin.Forms ImageSource.
 */
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
namespace CyraRen
{
    public static class DtmPicturesLib
    {
        private static string _assemblyName;
        public static ImageSource GetImage(string imageNameWithFolderName)
        {
            // A null or blank path returns null before any name lookup.
            if (string.IsNullOrWhiteSpace(imageNameWithFolderName)) return null;
            if (_assemblyName == null)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                _assemblyName = assembly.GetName().Name;
            }
            // With an assembly named App, "Images/Logo.png" or "Images\Logo.png" both become
            // "App.Images.Logo.png".
            string completeImageName = _assemblyName + "." + imageNameWithFolderName.Replace('\\', '.').Replace('/', '.');

            string resourceImageFile = null;
            resourceImageFile = RenlabexResources.FileNames.FirstOrDefault(e => e == completeImageName);
            if (resourceImageFile == null)
            {
                // Falls back to a case-insensitive match; resourceImageFile stays null if neither
                // pass matches.
                resourceImageFile = RenlabexResources.FileNames.FirstOrDefault(e => e.ToUpper() == completeImageName.ToUpper());
            }

            return ImageSource.FromResource(resourceImageFile, typeof(DtmPicturesLib).Assembly);
        }
    }

    internal static class RenlabexResources
    {
        public static string[] FileNames { get; private set; }
        static RenlabexResources()
        {
            // The static constructor fills the name list once, before first use.
            FileNames = typeof(RenlabexResources).GetTypeInfo().Assembly.GetManifestResourceNames();
        }
    }
}
