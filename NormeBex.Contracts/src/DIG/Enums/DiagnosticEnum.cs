namespace NormeBex.Contracts.DIG.Enums
{
    /// <summary>
    /// Target of a diagnostic menu row; None turns off the disclosure indicator.
    /// </summary>
    public enum DiagnosticEnum
    {
        /// <summary>
        /// Nothing should be shown for this value
        /// </summary>
        None,
        Readings,
        Status,
        Events,
        DeviceInformation,
        DeviceCharacteristic,
        DeviceState,
        ReadingState,
        HardDeviceState,
        MeasurementReliability
    }
}
