/*
 * Peak kinds a measurement value can have, with fixed numbers 0 to 2.
 */
namespace NormeBex.View.ViewModel.DIG
{
    public enum MeasurementValuePeakType
    {
        Default = 0,

        Minimum = 1,

        Maximum = 2
    }
}
