using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A text of several translated lines.
    /// </summary>
    public class UIElementMultiLineText : UiElement
    {
        private IList<string> _translatedText;

        public IList<string> TranslatedText
        {
            get => _translatedText;
            set => SetProperty(ref _translatedText, value);
        }
    }
}
