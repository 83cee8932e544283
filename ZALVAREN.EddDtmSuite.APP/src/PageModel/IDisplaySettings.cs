namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Display behaviour of a page: sleep mode and orientation.
    /// </summary>
    public interface IDisplaySettings
    {
        bool IsSleepModeLocked { get; set; }

        void EnableSleepMode(bool enable);

        event OrientationChangedEvent OrientationChanged;
    }
}
