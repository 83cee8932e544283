namespace Zalvaren.App.Core.Localization
{
    /// <summary>
    /// One language the app offers, as listed in NormeBexConstants.SupportedLanguages.
    /// </summary>
    public class LanguageDescription
    {
        public string ShortName { get; set; }

        public int LocaleId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Comma-separated decimal locale ids that map to this language.
        /// </summary>
        public string CompatibleLocaleId { get; set; }
    }
}
