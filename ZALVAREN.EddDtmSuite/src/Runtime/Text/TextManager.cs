/*
 * Loads localized UI text into a shared TextProvider from gzip-compressed XML resources. On the
 * first call it creates the provider with copies of the supported languages from the constants.
 * Each call decompresses the requested language into memory through the ICompression service and
 * loads it. Unless the request is English, it then loads English as fallback text.
 */
using System.IO;
using CyraRen;
using System.Linq;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Ioc;

// ReSharper disable CheckNamespace

namespace ZALVAREN.EddDtmSuite.Runtime.Text
{
    public static class TextManager
    {
        /// <summary>
        /// Created on the first load and reused afterwards, so later calls load text into the same
        /// provider.
        /// </summary>
        public static TextProvider Dictionary;

        private static string FALLBACK_LANGUAGE = "EN";

        private static Language[] _supportedLanguages = NormeBexConstants.SupportedLanguages
            .Select(item => new Language
            {
                ShortName = item.ShortName,
                LocaleId = item.LocaleId,
                Name = item.Name,
                CompatibleLocaleId = item.CompatibleLocaleId
            })
            .ToArray();

        public static bool LoadTextDictionary(string language)
        {
            if (Dictionary == null) Dictionary = new TextProvider(new LanguageList(_supportedLanguages));

            // The resource path uses the upper-cased language, so "de" becomes
            // "Language/textDE.xml.gz". A null language throws here.
            using (var textStorageStreamGz = DtmXmlsLib.GetStreamOfFile("Language/text" + language.ToUpper() + ".xml.gz"))
            {
                using (Stream textStorageStream = new MemoryStream())
                {
                    var returnvalueGz = Ioc.Current.GetInstance<ICompression>()
                        .GetSingleFileAsStream(textStorageStreamGz, textStorageStream);
                    // On a decompression failure it returns false before any text is loaded for
                    // this call.
                    if (!returnvalueGz) return false;

                    Dictionary.LoadTextStorage(textStorageStream, language);
                }
            }

            // The comparison is upper-case, so "en" and "EN" both skip loading the fallback.
            if (language.ToUpper() != FALLBACK_LANGUAGE)
            {
                using (var fallbackTextStorageStreamGz =
                    DtmXmlsLib.GetStreamOfFile("Language/text" + FALLBACK_LANGUAGE + ".xml.gz"))
                {
                    using (Stream fallbackTextStorageStream = new MemoryStream())
                    {
                        var returnvalueGz = Ioc.Current.GetInstance<ICompression>()
                            .GetSingleFileAsStream(fallbackTextStorageStreamGz, fallbackTextStorageStream);
                        // A failure here returns false even though the requested language has
                        // already been loaded.
                        if (!returnvalueGz) return false;

                        Dictionary.LoadFallbackTextStorage(fallbackTextStorageStream);
                    }
                }
            }

            return true;
        }
    }
}
