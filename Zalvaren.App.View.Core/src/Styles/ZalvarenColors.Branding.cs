/*
 * Holds 24 branding colours as static properties with private setters, so only code inside the
 * ZalvarenColors partial class can assign them. Until that happens each one holds the Color
 * struct's default value. Setting them raises no change notification, so any colour a view copied
 * earlier is not updated by a later assignment.
 */
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Styles
{
    /// <summary>
    /// The branding colours that Update assigns from the environment type and the icon mapping.
    /// </summary>
    public static partial class ZalvarenColors
    {
        public static Color VisualElementsColor { get; private set; }
        public static Color DisclosureIndicatorColor { get; private set; }
        public static Color MainMenuWelcomeColor { get; private set; }
        public static Color MainMenuSetupAndDiagnosisColor { get; private set; }
        public static Color MainMenuDeviceAdjustmentColor { get; private set; }
        public static Color MainMenuConfiguratorColor { get; private set; }
        public static Color MainMenuDocumentationColor { get; private set; }
        public static Color MainMenuContactColor { get; private set; }
        public static Color CloudSynchronisationColor { get; private set; }
        public static Color ServiceLoginColor { get; private set; }
        public static Color RemarksColor { get; private set; }
        public static Color TermsOfUseColor { get; private set; }
        public static Color ContactPhoneColor { get; private set; }
        public static Color ContactMailColor { get; private set; }
        public static Color ContactWebColor { get; private set; }
        public static Color DashboardSetupColor { get; private set; }
        public static Color DashboardDiagnosticsColor { get; private set; }
        public static Color DashboardBackupAndRestoreColor { get; private set; }
        public static Color DashboardReportsAndDocumentationColor { get; private set; }
        /// <summary>
        /// Five primary-value colours, one per status suffix: Ok, Failure, MaintenanceRequired,
        /// FunctionCheck and OutOfSpecification. There is no lookup by status here, so code that
        /// colours a value by its status must map each status to its property itself.
        /// </summary>
        public static Color DashboardPrimaryValueColor_Ok { get; private set; }
        public static Color DashboardPrimaryValueColor_Failure { get; private set; }
        public static Color DashboardPrimaryValueColor_MaintenanceRequired { get; private set; }
        public static Color DashboardPrimaryValueColor_FunctionCheck { get; private set; }
        public static Color DashboardPrimaryValueColor_OutOfSpecification { get; private set; }
    }
}
