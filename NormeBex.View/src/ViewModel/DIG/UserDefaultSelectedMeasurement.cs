/*
 * Pairs a MeasurementValueDescriptor from the service interface namespace with a
 * MeasurementValuePeakDescription as one selected measurement; each is settable and stays null
 * until assigned.
 */
using ZALVAREN.APP.ServiceInterface;

namespace NormeBex.View.ViewModel.DIG
{
    public class UserDefaultSelectedMeasurement
    {
        #region Properties

        public MeasurementValueDescriptor MeasurementValueDescriptor { get; set; }

        public MeasurementValuePeakDescription MeasurementValuePeakDescription { get; set; }

        #endregion
    }
}
