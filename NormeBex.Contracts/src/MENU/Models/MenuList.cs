/*
 * Builds the main menu as a flat list of section headers and glyph rows. Rows are chosen from the
 * branch configuration's environment type, the labeler flags, the stored account state, the device
 * idiom and an info service check. Every read of Items resolves the services again and returns new
 * MenuItem objects, and each of those subscribes to the branch configuration in its constructor,
 * so a caller that rebuilds the menu has to Release the items it drops. Row order follows the Add
 * calls, and the list is never empty because one section and the diagnostics row are added
 * unconditionally.
 */
using System.Collections.Generic;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core.Styles;
using NormeBex.Contracts.MENU.Enums;

namespace NormeBex.Contracts.MENU.Models
{
    using Xamarin.Forms;

    public static class MenuList
    {

        /// <summary>
        /// Example: Coyote with stored credentials, on a phone where the Lollipop check holds,
        /// gives 11 items. They are an untitled section, the logged-in welcome, a section,
        /// diagnostics, alignment help, NFC activation, a section, configurator, serial number, a
        /// section and contact. ZalvarenVibration with both labeler flags false, or SoftLabeler
        /// with no selected soft labeler, gives only the section and the diagnostics row.
        /// </summary>
        public static List<MenuItem> Items
        {
            get
            {
                var ret = new List<MenuItem>();
                var accountStoreManager = Ioc.Current.GetInstance<IAccountStoreManager>();
                var locManager = Ioc.Current.GetInstance<ILocalizationManager>();
                var infoService = Ioc.Current.GetInstance<IInfoService>();
                var config = Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration;

                // Only Coyote gets the welcome block, which opens with a section item whose Title
                // stays null.
                if (config.EnvironmentType == EnvironmentType.Coyote)
                {
                    ret.Add(new MenuItem().InitAsSectionListItem<MenuItem>());

                    // The guest row is shown unless both parts hold, stored credentials and a
                    // device marked as known; otherwise the logged-in row shows the account email
                    // as its subtitle instead of a resource string.
                    if (!accountStoreManager.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown())
                    {
                        ret.Add(new MenuItem
                        {
                            Title = locManager.GetRessource("KopfL_sId_180410_112140"),
                            SubTitle = locManager.GetRessource("KopfL_sId_180410_112217"),
                            GlyphCode = JalvaVioIcon.MainMenuWelcome,
                            GlyphColor = ZalvarenColors.MainMenuWelcomeColor,
                            TargetType = NavigationType.WelcomeGuest
                        }.InitAsGlyphTitleSubTitleListItem<MenuItem>());
                    }
                    else
                    {
                        string email = accountStoreManager.GetAccountEmail();
                        ret.Add(new MenuItem
                        {
                            Title = locManager.GetRessource("KopfL_sId_180410_112140"),
                            SubTitle = email,
                            GlyphCode = JalvaVioIcon.MainMenuWelcome,
                            GlyphColor = ZalvarenColors.MainMenuWelcomeColor,
                            TargetType = NavigationType.WelcomeLoggedIn
                        }.InitAsGlyphTitleSubTitleListItem<MenuItem>());
                    }
                }

                ret.Add(new MenuItem
                {
                    Title = locManager.GetRessource("KopfL_sId_180410_112123"),
                }.InitAsSectionListItem<MenuItem>());


                // The diagnostics row is the only glyph row added for every environment type.
                ret.Add(new MenuItem
                {
                    Title = locManager.GetRessource("KopfL_sId_180410_112102"),
                    SubTitle = locManager.GetRessource("KopfL_sId_180410_112042"),
                    GlyphCode = JalvaVioIcon.MainMenuSetupAndDiagnosis,
                    GlyphColor = ZalvarenColors.MainMenuSetupAndDiagnosisColor,
                    TargetType = NavigationType.Diagnostics
                }.InitAsGlyphTitleSubTitleListItem<MenuItem>());

                // Alignment help appears for Coyote always, and for ZalvarenVibration only when
                // the labeler data enables it.
                if (config.EnvironmentType == EnvironmentType.Coyote ||
                    (config.EnvironmentType == EnvironmentType.ZalvarenVibration && config.FullLabelerData.MenuAusrichthilfeVisible))
                {
                    // The idiom must be anything but Tablet and the info service's Lollipop check
                    // must pass; otherwise the row is left out even where the environment allows
                    // it.
                    if (Device.Idiom != TargetIdiom.Tablet && infoService.IsAndroidOsVersionGreaterOrEqualLollipop)
                    {
                        ret.Add(new MenuItem
                        {
                            Title = locManager.GetRessource("Kopf_sId_171018_110"),
                            SubTitle = locManager.GetRessource("KopfL_sId_180410_112021"),
                            GlyphCode = JalvaVioIcon.MainMenuOrientationHelp,
                            GlyphColor = ZalvarenColors.MainMenuDeviceAdjustmentColor,
                            TargetType = NavigationType.AlignmentHelp
                        }.InitAsGlyphTitleSubTitleListItem<MenuItem>());
                    }
                }

                // The NFC row lands under the diagnostics section, after alignment help, because
                // the next section header is only added below.
                if (config.EnvironmentType == EnvironmentType.Coyote)
                {
                    ret.Add(new MenuItem
                    {

                        Title = locManager.GetRessource("authora_sId_201007_110258"),
                        SubTitle = locManager.GetRessource("authora_sId_201007_110916"),
                        GlyphCode = JalvaVioIcon.MainMenuNFCActivation,
                        GlyphColor = ZalvarenColors.MainMenuDeviceAdjustmentColor,
                        TargetType = NavigationType.NfcSensorActivation

                    }.InitAsGlyphTitleSubTitleListItem<MenuItem>());

                }

                // Coyote-only section holding the configurator row and the serial number row,
                // whose SerialNumber target equals SerialNumberSearch.
                if (config.EnvironmentType == EnvironmentType.Coyote)
                {
                    ret.Add(new MenuItem
                    {
                        Title = locManager.GetRessource("KopfL_sId_180410_112006"),
                    }.InitAsSectionListItem<MenuItem>());

                    ret.Add(new MenuItem
                    {

                        Title = locManager.GetRessource("KopfL_sId_180410_111950"),
                        SubTitle = locManager.GetRessource("KopfL_sId_180410_111921"),
                        GlyphCode = JalvaVioIcon.MainMenuConfigurator,
                        GlyphColor = ZalvarenColors.MainMenuConfiguratorColor,
                        TargetType = NavigationType.Configurator

                    }.InitAsGlyphTitleSubTitleListItem<MenuItem>());

                    ret.Add(new MenuItem
                    {
                        Title = locManager.GetRessource("Kopf_sId_171018_229"),
                        SubTitle = locManager.GetRessource("KopfL_sId_180410_111536"),
                        GlyphCode = JalvaVioIcon.MainMenuDocumentation,
                        GlyphColor = ZalvarenColors.MainMenuDocumentationColor,
                        TargetType = NavigationType.SerialNumber

                    }.InitAsGlyphTitleSubTitleListItem<MenuItem>());

                }

                // For SoftLabeler, the null test on SelectedSoftLabeler comes first, so with none
                // selected the contact rows are skipped instead of reading MenuContactVisible from
                // null. Any environment type not named here yields false.
                bool showContact =
                    (config.EnvironmentType == EnvironmentType.Coyote) ||
                    (config.EnvironmentType == EnvironmentType.ZalvarenVibration && config.FullLabelerData.MenuContactVisible) ||
                    (config.EnvironmentType == EnvironmentType.SoftLabeler && config.SelectedSoftLabeler != null && config.SelectedSoftLabeler.MenuContactVisible);

                if (showContact)
                {
                    // Outside Coyote, the contact section header is added with a null Title.
                    ret.Add(new MenuItem
                    {
                        Title = (config.EnvironmentType == EnvironmentType.Coyote) ?
                                 locManager.GetRessource("KopfL_sId_180410_111516") : null
                    }.InitAsSectionListItem<MenuItem>());

                    ret.Add(new MenuItem
                    {
                        Title = locManager.GetRessource("KopfL_sId_180410_111327"),
                        SubTitle = locManager.GetRessource("KopfL_sId_180410_111343"),
                        GlyphCode = JalvaVioIcon.MainMenuContact,
                        GlyphColor = ZalvarenColors.MainMenuContactColor,
                        TargetType = NavigationType.Contact
                    }.InitAsGlyphTitleSubTitleListItem<MenuItem>());

                }

                return ret;
            }
        }
    }
}
