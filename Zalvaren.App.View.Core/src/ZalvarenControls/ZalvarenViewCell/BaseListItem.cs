/*
 * View-model base for list rows. It carries the DataTemplateType that the template selector
 * switches on, plus text and background colours that are stored through SetProperty. The
 * constructor sets the default menu colours. Each InitAs method sets the type and, where needed,
 * the colours, then returns this cast to T so the call can be chained, as in new
 * X().InitAsErrorListItem<X>().
 */
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public partial class BaseListItem : ViewModelBase
    {
        public BaseListItem()
        {
            Color = ZalvarenColors.MainMenuDefaultTextColor;
            ColorBackground = ZalvarenColors.MainMenuDefaultBackgroundColor;
        }

        /// <summary>
        /// A plain auto-property, unlike the colours, so it raises nothing through SetProperty when
        /// it changes.
        /// </summary>
        public DataTemplateType DataTemplateType { get; set; }

        public Color Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }
        public Color ColorBackground
        {
            get => _colorBackground;
            set => SetProperty(ref _colorBackground, value);
        }

        // Init Methods
        public T InitAsSectionListItem<T>() where T : BaseListItem
        {
            // Section rows keep whatever colours are already set.
            DataTemplateType = DataTemplateType.Section;
            // The as cast yields null if this instance is not a T.
            return this as T;
        }
        public T InitAsLoadingListItem<T>() where T : BaseListItem
        {
            DataTemplateType = DataTemplateType.Loading;
            // Only the background changes here; the text colour stays at its current value.
            ColorBackground = ZalvarenColors.CellBackgroundColorLoading;
            return this as T;
        }
        public T InitAsErrorListItem<T>() where T : BaseListItem
        {
            DataTemplateType = DataTemplateType.Error;
            // Error rows are the only kind that switch the text colour away from the menu default.
            Color = ZalvarenColors.TextRedColor;
            ColorBackground = ZalvarenColors.CellBackgroundColorLoading;
            return this as T;
        }
        public T InitAsImageTitleSubTitleListItem<T>() where T : BaseListItem
        {
            DataTemplateType = DataTemplateType.ImageTitleSubTitle;
            Color = ZalvarenColors.MainMenuDefaultTextColor;
            ColorBackground = ZalvarenColors.MainMenuDefaultBackgroundColor;
            return this as T;
        }
        public T InitAsGlyphTitleSubTitleListItem<T>() where T : BaseListItem
        {
            DataTemplateType = DataTemplateType.GlyphTitleSubTitle;
            Color = ZalvarenColors.MainMenuDefaultTextColor;
            ColorBackground = ZalvarenColors.MainMenuDefaultBackgroundColor;
            return this as T;
        }
    }
}
