/*
 * Selects a list cell template: custom, the loading, error and section states, and several image
 * or glyph layouts.
 */
namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public enum DataTemplateType
    {
        Custom,
        Loading,
        Error,
        Section,
        ImageTitleSubTitle,
        ImageTitleSubTitleDescription,
        ImageTitleSubTitleDisabled,
        GlyphTitleSubTitle,
        ImageTitlePhoneNumberDescription
    }
}
