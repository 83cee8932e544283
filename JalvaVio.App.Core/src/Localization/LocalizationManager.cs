/*
 * Resolves resource IDs through the text manager's dictionary; the untranslated and to-do lookups
 * return the given string unchanged, with no translation.
 */
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace JalvaVio.App.Core.Localization
{
    public class LocalizationManager : Zalvaren.App.Core.Localization.ILocalizationManager
    {
        public string GetRessource(string resId)
        {
            return TextManager.Dictionary.Text(resId);
        }

        public string GetUntranslatedRessource(string stringToTranslate)
        {
            return stringToTranslate;
        }

        public string GetRessourceToDo(string stringToTranslate) {
            return stringToTranslate;
        }
    }
}
