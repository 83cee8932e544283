namespace ZALVAREN.APP.ServiceInterface
{
    /// <summary>
    /// Session globel app settings, build mainly for display of secondary value.
    /// </summary>
    public interface IApplicationSettings
    {
        /// <summary>
        /// Loads the selected primary measurement value before showing the measurement view
        /// First load from session code because it may have been changed by user
        /// If no session value load from persistent storage because app was restarted
        /// If no persistent value given form Zalvaren3 itself
        /// </summary>
        /// <param name="serialNumber">Uniuqure ID for device</param>
        /// <returns></returns>
        string GetSelectedPrimaryMeasurementValueId(string serialNumber);


        /// <summary>
        /// Save the primary value immediatly in session code so that next time the
        /// user visits the measuremnt view the last selected primary value is used.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="measurementValueId"></param>
        void SetSelectedPrimaryMeasurementValueId(string serialNumber, string measurementValueId);
    }
}
