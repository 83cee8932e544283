/*
 * Shows the disclosure-indicator glyph from the ToolsIcons font in a centred 15 by 15 label,
 * coloured from ZalvarenColors and recoloured whenever the current branch configuration raises
 * SelectedSoftLabelerChanged.
 */
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.Styles;

using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class DisclosureIndicatorLabel : Label
    {
        public DisclosureIndicatorLabel() : base()
        {
            // The configuration is read once here, so only the object current at construction is
            // watched for changes.
            BranchConfiguration branchConfiguration = Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration;
            // Reapplies the colour whenever SelectedSoftLabelerChanged fires, so the label picks
            // up whatever ZalvarenColors returns at that moment.
            branchConfiguration.SelectedSoftLabelerChanged += (_, __) =>
            {
                TextColor = ZalvarenColors.DisclosureIndicatorColor;
            };

            FontFamily = "ToolsIcons";
            Text = JalvaVioIcon.DisclosureIndicator;
            TextColor = ZalvarenColors.DisclosureIndicatorColor;
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
            HeightRequest = 15;
            WidthRequest = 15;
        }
    }
}
