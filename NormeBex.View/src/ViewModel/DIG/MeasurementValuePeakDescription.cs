/*
 * Pairs a display label with a MeasurementValuePeakType value; both are plain settable auto
 * properties with no logic of their own.
 */
namespace NormeBex.View.ViewModel.DIG
{
    public class MeasurementValuePeakDescription
    {
        #region Properties

        public string Label { get; set; }

        public MeasurementValuePeakType MeasurementValuePeakType { get; set; }

        #endregion
    }
}
