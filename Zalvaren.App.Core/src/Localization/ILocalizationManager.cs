namespace Zalvaren.App.Core.Localization
{
    /// <summary>
    /// Looks up the app's texts by resource id.
    /// </summary>
    public interface ILocalizationManager
    {
        string GetRessource(string resId);

        string GetUntranslatedRessource(string stringToTranslate);

        string GetRessourceToDo(string stringToTranslate);
    }
}
