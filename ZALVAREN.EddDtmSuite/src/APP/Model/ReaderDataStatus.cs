/*
 * Holds one optional selected measurement value descriptor for a reader.
 */
namespace ZALVAREN.EddDtmSuite.APP.Model
{
    internal class ReaderDataStatus
    {
        public ZALVAREN.APP.ServiceInterface.MeasurementValueDescriptor SelectedValue { get; set; }
    }
}
