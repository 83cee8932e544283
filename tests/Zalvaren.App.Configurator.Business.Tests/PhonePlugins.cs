/*
 * Acts as a phone's key-value store, file folder, configuration download and locale in one object.
 * Register hands the same instance to Xamarin's DependencyService under all four interfaces, so
 * code asking for any of them shares one dictionary and one folder. Files live in a temp folder
 * with a GUID name, fresh per instance. The locale answers are fixed: the current language is pt
 * in PT, and every supported language is en.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Localization;

namespace Zalvaren.App.Configurator.Business.Tests
{
    // The phone's key-value store, file folder, download and locale, in memory and in a temp folder.
    public class PhonePlugins : IKeyValueStore, IFileManager, IConfigurationFileLoader, ILocalize
    {
        /// <summary>
        /// Values are stored as object; Load casts them back and throws InvalidCastException if the
        /// stored type differs, and gives default for a missing key.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// The "N" format gives 32 hex digits without dashes; the folder is created once, when the
        /// instance is built.
        /// </summary>
        public string Folder { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "configurator-" + Guid.NewGuid().ToString("N"))).FullName;

        public static PhonePlugins Register()
        {
            var plugins = new PhonePlugins();
            DependencyService.RegisterSingleton<IKeyValueStore>(plugins);
            DependencyService.RegisterSingleton<IFileManager>(plugins);
            DependencyService.RegisterSingleton<IConfigurationFileLoader>(plugins);
            DependencyService.RegisterSingleton<ILocalize>(plugins);
            return plugins;
        }

        public void Save(string key, object value) => _values[key] = value;
        public T Load<T>(string key) => _values.TryGetValue(key, out var value) ? (T)value : default(T);
        public void Remove(string key) => _values.Remove(key);
        public bool Contains(string key) => _values.ContainsKey(key);

        public void SaveFile(byte[] fileContent, string fileName) => File.WriteAllBytes(Path.Combine(Folder, fileName), fileContent);
        public void SaveFile(string content, string fileName) => File.WriteAllText(Path.Combine(Folder, fileName), content);
        /// <summary>
        /// LocalPath turns a file URI into a path the File API accepts.
        /// </summary>
        public byte[] LoadFile(Uri filePath) => File.ReadAllBytes(filePath.LocalPath);
        public string LoadFileAsString(Uri filePath) => File.ReadAllText(filePath.LocalPath);
        /// <summary>
        /// An absolute path becomes a file URI, which LoadFile, LoadFileAsString and FileExists
        /// accept back.
        /// </summary>
        public Uri GetPathByFileName(string fileName) => new Uri(Path.Combine(Folder, fileName));
        public bool FileExists(Uri filePath) => File.Exists(filePath.LocalPath);
        /// <summary>
        /// Nothing is opened; callers always get false.
        /// </summary>
        public bool OpenFile(Uri filePath, string application) => false;
        /// <summary>
        /// File.Delete does not throw when the file is already gone.
        /// </summary>
        public void RemoveFile(string fileName) => File.Delete(Path.Combine(Folder, fileName));

        // The download: a local file's bytes, with its name as the file name the server sends.
        public byte[] LoadConfigurationFile(string url, out string fileName)
        {
            // The url must be an absolute URI, such as the file URI the tests build.
            var path = new Uri(url).LocalPath;
            fileName = Path.GetFileName(path);
            return File.ReadAllBytes(path);
        }

        public string GetSupportedCurrentTwoLetterIsoLanguageName() => "en";
        public string GetSupportedTermsOfUseTwoLetterIsoLanguageName() => "en";
        public string GetSupportedDataProtectionNotesTwoLetterIsoLanguageName() => "en";
        /// <summary>
        /// The current language pt differs from the supported en, which makes callers fall back to
        /// English.
        /// </summary>
        public string GetCurrentTwoLetterIsoLanguageName() => "pt";
        public string GetCurrentTwoLetterIsoRegionName() => "PT";
        /// <summary>
        /// Both formats follow the current culture of the test thread.
        /// </summary>
        public string ConvertToDeviceLongDateFormat(DateTime inputDateTime) => inputDateTime.ToString("D");
        public string ConvertToDeviceTimeFormat(DateTime inputDateTime) => inputDateTime.ToString("t");
    }
}
