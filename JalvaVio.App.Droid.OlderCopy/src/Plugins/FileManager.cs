/*
 * Reads, writes, deletes and opens files for the app on Android. Saves, path lookups and removals
 * build their paths on GetRootPath, which checks the runtime storage permissions, creates the
 * folder and shows a localized error instead when permission is missing. Loads and existence
 * checks take a full Uri and skip that check. OpenFile hands a file to another app through a
 * FileProvider content URI.
 */
using System.IO;
using Android.OS;
using Android.Support.V4.Content;
using Zalvaren.App.Core.CrossPlatformPlugins;
using System;
using Xamarin.Forms;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Plugin.CurrentActivity;

namespace JalvaVio.App.Droid.Plugins
{
	/// <summary>
	/// Keeps app files in a "JalvaVio" folder on external storage. Every save, lookup and delete
	/// goes through GetRootPath, which returns null without storage permission.
	/// </summary>
	public class FileManager : IFileManager
    {
        #region Private Member

        /// <summary>
        /// The order matters: GetRootPath checks index 0 for read and index 1 for write.
        /// </summary>
        private static readonly  string[] RequiredPermissions = 
        {
            Android.Manifest.Permission.ReadExternalStorage,
            Android.Manifest.Permission.WriteExternalStorage
        };

        /// <summary>
        /// Computed once when the type is first used, from the external storage root at that
        /// moment.
        /// </summary>
        private static readonly string RootPath = Path.Combine(
                                                    Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "JalvaVio");

		#endregion

        #region Implementation of IFileManager

        /// <summary>
        /// Overwrites any file of the same name; without permission nothing is written and no
        /// exception is raised.
        /// </summary>
        public void SaveFile(byte[] fileContent, string fileName)
		{
			string rootPath = GetRootPath();
			if (rootPath != null)
			{
				File.WriteAllBytes(Path.Combine(rootPath, fileName), fileContent);
			}
		}

		/// <summary>
		/// Reads the Uri's AbsolutePath directly, with no permission check, and throws if the file
		/// is missing.
		/// </summary>
		public byte[] LoadFile(Uri filePath)
		{
			return File.ReadAllBytes(filePath.AbsolutePath);
		}

		public string LoadFileAsString(Uri filePath)
		{
			return File.ReadAllText(filePath.AbsolutePath);
		}

		/// <summary>
		/// Returns null without permission, so callers must check before use.
		/// </summary>
		public Uri GetPathByFileName(string fileName)
		{
			string rootPath = GetRootPath();
			if (rootPath != null)
			{
				return new Uri(Path.Combine(rootPath, fileName));
			}
			return null;
		}

        public void SaveFile(string content, string fileName)
        {
            string rootPath = GetRootPath();
            if (rootPath != null)
            {
                File.WriteAllText(Path.Combine(rootPath, fileName), content);
            }
        }

        public bool FileExists(Uri filePath)
		{
			return File.Exists(filePath.AbsolutePath);
		}

		/// <summary>
		/// The application argument is passed as the MIME type of the intent. The file is shared as
		/// a content URI under the given provider authority, with read and write grants, so the
		/// receiving app can reach it. The method returns false when starting the activity throws,
		/// for example when no app handles that type.
		/// </summary>
		public bool OpenFile(Uri filePath, string application)
		{
			Java.IO.File file = new Java.IO.File(filePath.AbsolutePath);
			var uri = FileProvider.GetUriForFile(CrossCurrentActivity.Current.Activity, "com.zalvaren.JalvaVio.fileprovider", file);
			var i = new Android.Content.Intent(Android.Content.Intent.ActionView);
			i.SetFlags(Android.Content.ActivityFlags.NewTask | Android.Content.ActivityFlags.NewDocument);
			i.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);
			i.AddFlags(Android.Content.ActivityFlags.GrantWriteUriPermission);
			i.SetDataAndTypeAndNormalize(uri, application);
            try
            {
                CrossCurrentActivity.Current.Activity.StartActivity(i);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
		}

		public void RemoveFile(string fileName)
		{
			Uri path = GetPathByFileName(fileName);
			// When permission is missing, GetPathByFileName returns null and nothing is removed.
			if (path != null && FileExists(path))
            {
				// GetRootPath is called again here, so a missing permission at this point shows
				// the error once more and skips the delete.
				string rootPath = GetRootPath();
				if (rootPath != null)
				{
					File.Delete(Path.Combine(rootPath, fileName));
				}
			}
		}

        public bool CanHandleFiles()
        {
            return GetRootPath() != null;
        }

        /// <summary>
        /// On Android 6.0 (API 23) and later, both permissions must be granted at runtime; earlier
        /// versions grant them at install, so the folder is just created. CreateDirectory does
        /// nothing when the folder already exists.
        /// </summary>
        public string GetRootPath()
        {
			if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
			{
				if (CrossCurrentActivity.Current.Activity.CheckSelfPermission(RequiredPermissions[0]).Equals(Android.Content.PM.Permission.Granted) &&
				    CrossCurrentActivity.Current.Activity.CheckSelfPermission(RequiredPermissions[1]).Equals(Android.Content.PM.Permission.Granted))
				{
					Directory.CreateDirectory(RootPath);
				}
				else
				{
					var localizer = Ioc.Current.GetInstance<ILocalizationManager>();
                    var hud = Ioc.Current.GetInstance<IProgressHud>();

                    // The error is shown through the main thread for 3000 ms, that is 3 seconds,
                    // and null is returned at once without waiting for it.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        hud.ShowError(localizer.GetRessource("DeveloperA_sId_180427_090405"), 3000);
                    });

                    return null;
				}
			}
			else
			{
                Directory.CreateDirectory(RootPath);
            }          

			return RootPath;

		}

		#endregion
    }
}
