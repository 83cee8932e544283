/*
 * Tests LocalizationManager, which reads from the static TextManager.Dictionary that each test
 * sets up first. A text missing in the chosen language comes from the fallback table, and an
 * unknown id comes back wrapped in question marks. Every supported language's shipped table must
 * load.
 */
using System.IO;
using System.Text;
using JalvaVio.App.Core.Localization;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Helper;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace JalvaVio.App.Core.Tests
{
    public class LocalizationManagerTests
    {
        /// <summary>
        /// The items are wrapped in a TextCollection root element.
        /// </summary>
        private static Stream Texts(string items) => new MemoryStream(Encoding.UTF8.GetBytes("<TextCollection>" + items + "</TextCollection>"));

        [Fact]
        public void A_text_missing_in_the_chosen_language_comes_from_the_English_fallback()
        {
            TextManager.Dictionary = new TextProvider(new LanguageList(new Language[0]));
            TextManager.Dictionary.LoadTextStorage(Texts("<Text Id=\"a\">Hallo</Text>"), "DE");
            TextManager.Dictionary.LoadFallbackTextStorage(Texts("<Text Id=\"a\">Hello</Text><Text Id=\"b\">Goodbye</Text>"));
            var localization = new LocalizationManager();

            Assert.Equal("Hallo", localization.GetRessource("a"));
            Assert.Equal("Goodbye", localization.GetRessource("b"));
            // An id found in neither table comes back as "?c?".
            Assert.Equal("?c?", localization.GetRessource("c"));
        }

        [Fact]
        public void Each_supported_language_loads_its_shipped_text_table_with_the_English_fallback()
        {
            Zalvaren.App.Core.Ioc.Ioc.Current.RegisterSingle<ICompression>(new Compression());

            foreach (var language in NormeBexConstants.SupportedLanguages)
            {
                // Cleared on each pass, so the check runs on the dictionary of this language and
                // not on the previous one.
                TextManager.Dictionary = null;
                // The language name is passed as the assertion message, so a failure names the
                // language.
                Assert.True(TextManager.LoadTextDictionary(language.ShortName.ToUpper()), language.ShortName);
                Assert.Equal("?a?", new LocalizationManager().GetRessource("a"));
            }
        }
    }
}
