/*
 * Holds a single MeasurementValueDescriptor as SelectedValue, nothing else.
 */
using ZALVAREN.APP.ServiceInterface;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    class StatusReaderData
    {
        public MeasurementValueDescriptor SelectedValue { get; set; }
    }
}
