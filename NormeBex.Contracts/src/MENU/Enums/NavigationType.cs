namespace NormeBex.Contracts.MENU.Enums
{
    /// <summary>
    /// Target of a main menu row; SectionTitle marks header rows, which do not navigate.
    /// </summary>
    public enum NavigationType
    {
        SectionTitle,
        SerialNumber,
        Diagnostics,
        AlignmentHelp,
        NfcSensorActivation,
        Configurator,
        WelcomeGuest,
        WelcomeLoggedIn,
        Contact,
        About,
        // The menu page switches on these names for the same rows.
        SerialNumberSearch = SerialNumber,
        AlignmentSearch = AlignmentHelp,
        SensorActivation = NfcSensorActivation,
        Login = WelcomeGuest,
        Account = WelcomeLoggedIn
    }
}
