/*
 * Supplies the colours the GUI binds to, adapted to the current branch configuration. The static
 * constructor first reads the branch configuration from the IoC container and registers Update as
 * its colour-refresh callback. It then loads a gzip-compressed font-icon mapping from an embedded
 * XML resource and finally runs Update once. Update fills the shared colour properties: from one
 * configured colour in the soft-labeler environment, otherwise per icon from the mapping. Get-only
 * auto-properties are fixed once per process, while the switch-based getters recompute their
 * colour from the configuration on every read.
 */
using System;
using System.IO;
using CyraRen;
using Zalvaren.App.Core;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Repository.Proxy;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Styles
{
    /// <summary>
    ///     This file defines all colors we need in our GUI
    /// </summary>
    public static partial class ZalvarenColors
    {
        #region Static Members

        /// <summary>
        /// Read by Update, the icon lookups and the configuration-dependent getters. It is assigned
        /// before Update runs in the static constructor, because every environment switch
        /// dereferences it.
        /// </summary>
        private static BranchConfiguration _appConfiguration;

        /// <summary>
        /// The glyph-to-colour table that GetColorForGlyph and GetColorForIcon search. It is
        /// assigned only when the resource exists, decompresses successfully and deserializes as a
        /// FontIconMapping.
        /// </summary>
        private static FontIconMapping _fontIconMapping;
        #endregion


        #region typischer CodeStack der GUI-Farben, die sich durch Branching aendern zwecks einfacher Farbanpassung

        #region Constructor

        /// <summary>
        /// Static auto-property initializers run before this body in textual order, so values such
        /// as MainMenuDefaultTextColor already exist when Update reads them here.
        /// </summary>
        static ZalvarenColors()
        {
            // Caches the branch configuration that is current at first use of the class, so later
            // reads go to this same instance.
            _appConfiguration = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration;
            // Registering Update as the callback lets the configuration re-run the whole colour
            // assignment later, for example after a different soft labeler is selected.
            _appConfiguration.ColorsUpdater = Update;
            // The resource is stored gzip-compressed, and the opened stream is disposed once the
            // mapping has been read or the load has been skipped.
            using (var originalStream = DtmXmlsLib.GetStreamOfFile("Xml/FontIconMapping.xml.gz"))
            {
                if (originalStream != null)
                {
                    using (Stream stream = new MemoryStream())
                    {
                        // Decompresses the single entry into the in-memory stream, and the
                        // returned flag reports whether that worked.
                        var decompressed = Zalvaren.App.Core.Ioc.Ioc
                            .Current.GetInstance<ICompression>()
                            .GetSingleFileAsStream(originalStream, stream);
                        // Deserialization is attempted only after a successful decompression, and
                        // the "as" cast leaves the field null if the XML yields a different type.
                        if (decompressed)
                        {
                            _fontIconMapping =
                                ZALVAREN.EddDtmSuite.GenericSerialization.ReadObjectFromXml(
                                    stream, typeof(FontIconMapping)) as FontIconMapping;
                        }
                    }
                }
            }

            // Must come after both assignments above, because Update switches on the configuration
            // and, outside the soft-labeler case, looks colours up in the icon mapping.
            Update();
        }

        #endregion

        /// <summary>
        /// Overwrites every environment-dependent colour on each call, so repeated calls are
        /// idempotent for an unchanged configuration. The four health colours are set identically
        /// in every environment.
        /// </summary>
        public static void Update()
        {
            // Health of device colors
            DashboardPrimaryValueColor_Failure = FromHex("#d82626");
            DashboardPrimaryValueColor_MaintenanceRequired = FromHex("#056def");
            DashboardPrimaryValueColor_FunctionCheck = FromHex("#f35611");
            DashboardPrimaryValueColor_OutOfSpecification = FromHex("#a59804");

            // The soft-labeler branch paints all icons and menu entries with one colour, and every
            // other environment takes each colour from the icon mapping.
            switch (_appConfiguration.EnvironmentType)
            {
                case EnvironmentType.SoftLabeler:
                    // Falls back to "#000000" when no soft labeler is selected or its colour is
                    // null. An empty string is passed through to FromHex unchanged.
                    Color visualElementsColor = FromHex(_appConfiguration.SelectedSoftLabeler?.VisualElementsColor ?? "#000000");
                    VisualElementsColor = visualElementsColor;
                    DisclosureIndicatorColor = visualElementsColor;
                    DashboardReportsAndDocumentationColor = visualElementsColor;
                    DashboardBackupAndRestoreColor = visualElementsColor;
                    DashboardDiagnosticsColor = visualElementsColor;
                    DashboardSetupColor = visualElementsColor;
                    ContactWebColor = visualElementsColor;
                    ContactMailColor = visualElementsColor;
                    ContactPhoneColor = visualElementsColor;
                    TermsOfUseColor = visualElementsColor;
                    RemarksColor = visualElementsColor;
                    ServiceLoginColor = visualElementsColor;
                    CloudSynchronisationColor = visualElementsColor;
                    MainMenuContactColor = visualElementsColor;
                    MainMenuDocumentationColor = visualElementsColor;
                    MainMenuConfiguratorColor = visualElementsColor;
                    MainMenuDeviceAdjustmentColor = visualElementsColor;
                    MainMenuSetupAndDiagnosisColor = visualElementsColor;
                    MainMenuWelcomeColor = visualElementsColor;
                    // Set separately from the shared colour, so the OK value stays fixed
                    // regardless of the labeler's colour.
                    DashboardPrimaryValueColor_Ok = FromHex("#000000");
                    break;
                default:
                    // Assigned first because GetColorForGlyph returns VisualElementsColor for
                    // glyphs missing from the mapping, so later lookups fall back to this value.
                    VisualElementsColor = MainMenuDefaultTextColor;

                    MainMenuWelcomeColor = GetColorForGlyph(JalvaVioIcon.MainMenuWelcome);

                    MainMenuSetupAndDiagnosisColor = GetColorForGlyph(JalvaVioIcon.MainMenuSetupAndDiagnosis);

                    // Reads the orientation-help glyph's colour, not a glyph named after device
                    // adjustment.
                    MainMenuDeviceAdjustmentColor = GetColorForGlyph(JalvaVioIcon.MainMenuOrientationHelp);

                    MainMenuConfiguratorColor = GetColorForGlyph(JalvaVioIcon.MainMenuConfigurator);

                    MainMenuDocumentationColor = GetColorForGlyph(JalvaVioIcon.MainMenuDocumentation);

                    MainMenuContactColor = GetColorForGlyph(JalvaVioIcon.MainMenuContact);

                    // The cloud-synchronisation colour is a fixed hex value here and is not read
                    // from the mapping.
                    CloudSynchronisationColor = FromHex("#25AE88");

                    ServiceLoginColor = GetColorForGlyph(JalvaVioIcon.ServiceLogin);

                    RemarksColor = GetColorForGlyph(JalvaVioIcon.Remarks);

                    TermsOfUseColor = GetColorForGlyph(JalvaVioIcon.TermsOfUse);

                    ContactPhoneColor = GetColorForGlyph(JalvaVioIcon.ContactPhone);

                    ContactMailColor = GetColorForGlyph(JalvaVioIcon.ContactMail);

                    ContactWebColor = GetColorForGlyph(JalvaVioIcon.ContactWeb);

                    DashboardSetupColor = GetColorForGlyph(JalvaVioIcon.Setup);

                    DashboardDiagnosticsColor = GetColorForGlyph(JalvaVioIcon.Diagnosis);

                    DashboardBackupAndRestoreColor = GetColorForGlyph(JalvaVioIcon.BackupAndRestore);

                    DashboardReportsAndDocumentationColor = GetColorForGlyph(JalvaVioIcon.ReportsAndDocumentation);

                    DashboardPrimaryValueColor_Ok = FromHex("#008000");

                    //Disclosure Indicator
                    DisclosureIndicatorColor = GetColorForGlyph(JalvaVioIcon.DisclosureIndicator);
                    break;
            }
        }

        /// <summary>
        ///     Get the color for a zalvaren tool icon
        /// </summary>
        /// <param name="iconCode">The icon font icon unicode (like EA1C).</param>
        /// <returns></returns>
        public static Color GetColorForIcon(string iconCode)
        {
            // In the soft-labeler environment the mapping is not consulted and the shared colour
            // is returned for every icon code.
            switch (_appConfiguration.EnvironmentType)
            {
                case EnvironmentType.SoftLabeler:
                    return VisualElementsColor;
                default:
                    // Expects the code as a hexadecimal string such as "EA1C", the same form
                    // GetColorForGlyph builds from a character. Unknown codes fall back to
                    // VisualElementsColor.
                    var iconColor = _fontIconMapping.Items.GetItemByFontIconUnicode(iconCode);

                    return iconColor == null ? VisualElementsColor : iconColor.FontIconColor;
            }
        }
        /// <summary>
        /// Turns a serialized colour definition into a Color through IconMapValue. In the
        /// soft-labeler environment the definition is ignored and the shared colour is returned.
        /// </summary>
        public static Color GetColorFromDefinition(string colorDefinition)
        {
            switch (_appConfiguration.EnvironmentType)
            {
                case EnvironmentType.SoftLabeler:
                    return VisualElementsColor;
                default:
                    return IconMapValue.DeserializeColor(colorDefinition);
            }
        }

        #endregion



        /// <summary>
        /// Get-only initialized properties are evaluated once during type initialization and never
        /// change afterwards, unlike the switch-based getters below.
        /// </summary>
        public static Color ActionButtonColor { get; } = FromHex("#007AFF");
        public static Color ZalvarenYellowColor { get; } = FromHex("#FFEB00");
        public static Color DefaultFullLabelerColor { get; } = FromHex("#2E2E2E");
        

        /// <summary>
        /// Recomputed on every read, so it reflects configuration changes without a call to Update.
        /// </summary>
        public static Color CompanyColor
        {
            get
            {
                switch (_appConfiguration.EnvironmentType)
                {
                    case EnvironmentType.FullLabeler:
                        // A null or empty company colour selects DefaultFullLabelerColor. Any
                        // other value is parsed as hex.
                        return String.IsNullOrEmpty(_appConfiguration.FullLabelerData.CompanyColor)
                            ? DefaultFullLabelerColor
                            : FromHex(_appConfiguration.FullLabelerData.CompanyColor);
                    case EnvironmentType.SoftLabeler:
                        // Only null triggers the yellow fallback here, so an empty background
                        // string still goes to FromHex.
                        return _appConfiguration.SelectedSoftLabeler?.BackgroundColor != null
                            ? FromHex(_appConfiguration.SelectedSoftLabeler.BackgroundColor)
                            : ZalvarenYellowColor;
                    default:
                        return ZalvarenYellowColor;
                } 
            }
        }
        public static Color DefaultForegroundColor { get; } = FromHex("#000000");
        public static Color DefaultBackgroundColor { get; } = FromHex("#E9E9E9");
        public static Color PopUpBackgroundColor { get; } = FromHex("#828282");
        public static Color SearchResultsBackgroundColor { get; } = FromHex("#ffffff");
        public static Color InputTextColor { get; } = Color.Black;
        public static Color TextLightGreyColor { get; } = FromHex("#828282");
        public static Color SelectedLightGreyColor { get; } = FromHex("#d3d3d3");
        public static Color TextGreyColor { get; } = FromHex("#636363");
        public static Color TextDarkColor { get; } = FromHex("#2C2C2C");
        public static Color TextRedColor { get; } = Color.Red;
        public static Color TextBlueColor { get; } = Color.Blue;
        public static Color TextBlackColor { get; } = Color.Black;
        public static Color TextWhiteColor { get; } = Color.White;
        public static Color GreyColor { get; } = Color.Gray;
        public static Color LightGrayColor { get; } = Color.LightGray;
        public static Color TransparentColor { get; } = Color.Transparent;

        public static Color DiagnosticsButtonInActiveColor { get; } = FromHex("#F9F9F9"); // OFF - light-grey



        /// <summary>
        /// Like CompanyColor, this is evaluated on each read, but its fallback is "#2E2E2E" in
        /// every environment instead of the yellow colour.
        /// </summary>
        public static Color TopBarBackgroundColor
        {
            get
            {
                switch (_appConfiguration.EnvironmentType)
                {
                    case EnvironmentType.FullLabeler:
                        return String.IsNullOrEmpty(_appConfiguration.FullLabelerData.CompanyColor)
                            ? FromHex("#2E2E2E")
                            : FromHex(_appConfiguration.FullLabelerData.CompanyColor);
                    case EnvironmentType.SoftLabeler:
                        // The null-conditional access gives null when no soft labeler is selected,
                        // so IsNullOrEmpty covers both a missing labeler and a missing colour.
                        return String.IsNullOrEmpty(_appConfiguration.SelectedSoftLabeler?.BackgroundColor)
                            ? FromHex("#2E2E2E")
                            : FromHex(_appConfiguration.SelectedSoftLabeler.BackgroundColor);
                    default:
                        return FromHex("#2E2E2E");
                } 
            }
        }

        /// <summary>
        /// Copies TextWhiteColor during initialization, which works because TextWhiteColor is
        /// declared earlier in the file and is therefore already initialized.
        /// </summary>
        public static Color TopBarTextColor { get; } = TextWhiteColor;
        public static Color CellBackgroundColor { get; } = Color.White;
        public static Color CellBackgroundColorLoading { get; } = Color.Transparent;

        public static Color ParametrizationPageBackgroundColor { get; } = Color.White;
        public static Color ParametrizationPopupBackgroundColor { get; } = Color.White;
        public static Color ParametrizationTextColor { get; } = Color.Black;
        public static Color ParametrizationNavigationSeparatorColor { get; } = Color.White;

        public static Color WizardButtonBackgroundColor { get; } = FromHex("#E6E6E6");
        public static Color WizardButtonTopColor { get; } = FromHex("#CECECE");
        public static Color WizardCenterSpaceColor { get; } = FromHex("#DCDCDC");

        public static Color ErrorColor { get; } = Color.Red;
        public static Color SuccessColor { get; } = FromHex("#008000");
        public static Color DefaultColor { get; } = Color.Default;

        #region Hex

        /// <summary>
        /// Single hex-parsing entry point, which defers to Xamarin.Forms Color.FromHex for the
        /// accepted formats.
        /// </summary>
        public static Color FromHex(string hex)
        {
            return Color.FromHex(hex);
        }

        #endregion

        #region Search bar

        /// <summary>
        /// Chosen per platform on every read: the page background on iOS, white on Android and
        /// transparent on any other platform.
        /// </summary>
        public static Color SearchBarBackgroundColor
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return DefaultBackgroundColor;
                    case Device.Android:
                        return Color.White;
                    default:
                        return Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Black text on iOS and Android, while other platforms get a transparent colour that
        /// matches their transparent background.
        /// </summary>
        public static Color SearchBarTextColor
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return Color.Black;
                    case Device.Android:
                        return Color.Black;
                    default:
                        return Color.Transparent;
                }
            }
        }

        public static Color SearchBarErrorTextColor { get; } = Color.Red;

        #endregion


        #region NAMUR colors

        /// <summary>
        /// Each NAMUR status has a text colour and a background colour. Several of these properties
        /// are typed object, so callers receive them without the Color type.
        /// </summary>
        public static Color DiagnosticsNamurOkTextColor { get; } = Color.Black;
        public static Color DiagnosticsNamurOkBackgroundColor { get; } = FromHex("#008000"); //ok - green

        public static Color DiagnosticsNamurFunctionCheckTextColor { get; } = Color.Black;

        public static object DiagnosticsNamurFunctionCheckBackgroundColor { get; } =
            FromHex("#FE8040"); // warning - orange

        public static object DiagnosticsNamurMaintenanceRequiredTextColor { get; } = Color.Black;

        public static object DiagnosticsNamurMaintenanceRequiredBackgroundColor { get; } =
            FromHex("#0000FE"); //wartung required - blue

        public static object DiagnosticsNamurOutOfSpecificationTextColor { get; } = Color.Black;

        public static object DiagnosticsNamurOutOfSpecificationBackgroundColor { get; } =
            FromHex("#FEFE00"); //out of range - yellow

        public static Color DiagnosticsNamurFailureTextColor { get; } = Color.Black;
        public static Color DiagnosticsNamurFailureBackgroundColor { get; } = FromHex("#FE0000"); //error - red

        #endregion

        #region Cloud colors

        /// <summary>
        /// Fixed colours for event-log entries, one each for OK, error and modified states.
        /// </summary>
        public static Color DiagnosticsEventLogItemOkColor { get; } = FromHex("#43A047");
        public static Color DiagnosticsEventLogItemErrorColor { get; } = FromHex("#F44336");
        public static Color DiagnosticsEventLogItemModifiedColor { get; } = FromHex("#607D8B");

        #endregion

        #region MainMenu colors

        /// <summary>
        /// The selected menu background and the phone number share the same hex value.
        /// </summary>
        public static Color MainMenuSelectedBackgroundColor { get; } = FromHex("#1678C3");
        public static Color PhoneNumberColor { get; } = FromHex("#1678C3");
        public static Color MainMenuDefaultBackgroundColor { get; } = Color.White;
        public static Color MainMenuSelectedTextColor { get; } = Color.White;
        public static Color MainMenuDefaultTextColor { get; } = Color.Black;

        #endregion

        /// <summary>
        /// Fixed colours for general controls, progress bars, separators, selection and two icons.
        /// None of them depend on the environment.
        /// </summary>
        public static Color Blue { get; } = Color.Blue;
        public static Color DashboardMeasurementValueColor { get; } = Color.Black;
        public static Color DisabledForegroundColor { get; } = Color.Gray;
        public static Color ProgressBackgroundColor { get; } = FromHex("#a0a0a0");
        public static Color ProgressForeColor { get; } = FromHex("#3284ff");
        public static Color RowSeparatorColor { get; } = FromHex("#dcdcdc");
        public static Color SelectionColor { get; } = FromHex("#3284ff");
        public static Color IconProofTestColor { get; } = FromHex("#1a97ce");
        public static Color IconDocumentationColor { get; } = FromHex("#286078");

        #region some private helper members

        /// <summary>
        ///     Gets the color for a zalvaren tool icon
        /// </summary>
        /// <param name="glyphCode">The icon text character (like EA1C).</param>
        /// <returns></returns>
        private static Color GetColorForGlyph(string glyphCode)
        {
            // Used only from the default branch of Update, so it does not apply the soft-labeler
            // shortcut that GetColorForIcon has.
            MapValueCollection collection = _fontIconMapping.Items;

            // Converts the first character to its code point in uppercase hex without padding, for
            // example U+EA1C gives 0xEA1C and then "EA1C". Only that character is used, and
            // glyphCode needs at least one character.
            var iconColor = collection.GetItemByFontIconUnicode(((int)glyphCode[0]).ToString("X"));

            // A glyph absent from the mapping takes VisualElementsColor, which is why Update
            // assigns that colour before any glyph lookup.
            return iconColor == null ? VisualElementsColor : iconColor.FontIconColor;
        }
        #endregion
    }
}
