/*
 * Represents one main-page row: title, subtitle, icon and glyph values assigned through the base
 * SetProperty, plus a NavigationType target. Construction resolves the current branch
 * configuration from the IoC container and attaches a handler to its SelectedSoftLabelerChanged
 * event. The two readonly fields keep the configuration and the handler, and Release uses both to
 * detach it.
 */
using Zalvaren.App.Core.Helper;
using NormeBex.Contracts.MENU.Enums;

namespace NormeBex.Contracts.MENU.Models
{
    using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;

    /// <summary>
    /// Represents an item on the main page
    /// </summary>
    public class MenuItem : BaseListItem, ICustomBaseListItem<NoCustomDataTemplate>
    {
        private string _iconSource;
        private string _subTitle;
        private string _title;
        private string _glyphCode;
        private Xamarin.Forms.Color _glyphColor;
        /// <summary>
        /// Captured once, so Release detaches from this same instance even if
        /// CurrentBranchConfiguration later refers to another object.
        /// </summary>
        private readonly BranchConfiguration _branchConfiguration;
        /// <summary>
        /// Stored so that -= in Release removes exactly the delegate that was added; a fresh lambda
        /// there would not match it.
        /// </summary>
        private readonly System.EventHandler _onSelectedSoftLabelerChanged;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string SubTitle
        {
            get => _subTitle;
            set => SetProperty(ref _subTitle, value);
        }

        public string IconSource
        {
            get => _iconSource;
            set => SetProperty(ref _iconSource, value);
        }

        public string GlyphCode
        {
            get => _glyphCode;
            set => SetProperty(ref _glyphCode, value);
        }

        public Xamarin.Forms.Color GlyphColor
        {
            get => _glyphColor;
            set => SetProperty(ref _glyphColor, value);
        }

        public NoCustomDataTemplate CustomListItemKey { get; set; }

        public NavigationType TargetType { get; set; }

        /// <summary>
        /// Subscribes on every construction, until Release; the branch configuration keeps each
        /// item alive until then.
        /// </summary>
        public MenuItem()
        {
            _branchConfiguration = Zalvaren.App.Core.Ioc.Ioc.Current.
                GetInstance<Zalvaren.App.Core.Helper.Interfaces.IAppConfiguration>().
                CurrentBranchConfiguration;
            // Each soft labeler change overwrites the colour that MenuList chose, such as
            // MainMenuContactColor, with the shared VisualElementsColor.
            _onSelectedSoftLabelerChanged = (_, __) => { GlyphColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.VisualElementsColor; };
            _branchConfiguration.SelectedSoftLabelerChanged += _onSelectedSoftLabelerChanged;
        }

        /// <summary>
        /// Stops following the soft labeler: the menu releases the items that a reload replaces.
        /// </summary>
        public void Release() => _branchConfiguration.SelectedSoftLabelerChanged -= _onSelectedSoftLabelerChanged;
    }
}
