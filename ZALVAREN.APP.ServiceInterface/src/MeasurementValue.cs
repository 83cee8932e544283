using System;
using System.Diagnostics;

namespace ZALVAREN.APP.ServiceInterface
{
    /// <summary>
    /// One read measurement value. FormattedValue is for display, and NumericValue is for
    /// computation.
    /// </summary>
    public class MeasurementValue
    {
        /// <summary>
        /// Flags combine. For example, SimulatedValue|UpperBoundedValue is 10. Because Ok is 0,
        /// HasFlag(Ok) is always true, so test for Ok with ==.
        /// </summary>
        [Flags]
        public enum Status
        {
            Ok = 0,
            InvalidValue = 1 << 0,
            UpperBoundedValue = 1 << 1,
            LowerBoundedValue = 1 << 2,
            SimulatedValue = 1 << 3,
            ErrorValue = 1 << 4,
            FixedValue = 1 << 5,
            OutOfSpecification = 1 << 6,
            NoValue = 1 << 7,
            FunctionCheck = 1 << 8,
            MaintenanceRequired = 1 << 9,
            SwitchedOff = 1 << 10,

            // Names the device model uses.
            OK = Ok,
            Good = Ok,
            FAILURE = ErrorValue,
            OUT_OF_SPECIFICATION = OutOfSpecification,
            FUNCTION_CHECK = FunctionCheck,
            MAINTENANCE_REQUIRED = MaintenanceRequired,
            SWITCHED_OFF = SwitchedOff,
            NOT_AVAILABLE = NoValue,
            Uncertain_SubstitutedValue = FixedValue
        }

        /// <summary>
        /// Check this before using NumericValue, because an InvalidValue or NoValue status may come
        /// with any number.
        /// </summary>
        public Status MeasurementValueStatus { get; set; }

        /// <summary>
        /// Uniuqure ID of the measurement value
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// The value is already formatted, with precision and unit applied, for display.
        /// </summary>
        public string FormattedValue { get; set; }
        public double NumericValue { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// MinValue and MaxValue are peak values. They may be unset when peaks were not requested.
        /// </summary>
        public PeakValue MinValue { get; set; }
        public PeakValue MaxValue { get; set; }
        public string Label { get; set; }
    }

    /// <summary>
    /// Additional information about a measurement value given by the device.
    /// </summary>
    [DebuggerDisplay("ZALVAREN.APP.ServiceInterface.MeasurementValueDescriptor, ID={ID}, Label={Label}")]
    public class MeasurementValueDescriptor
    {
        /// <summary>
        /// Uniuqure ID of the measurement value
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Future use, so actually always false
        /// </summary>
        public bool HasPeakValues { get; set; }

        /// <summary>
        /// Label of the measurement value.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Future use, so actually always empty
        /// </summary>
        public string ValueTypeName { get; set; }
    }

    /// <summary>
    /// Requested measurement value information. Used to debug message the app send for a read
    /// query
    /// </summary>
    [DebuggerDisplay("MeasurementValueRequest, ID={ID}, ReadPeakValues={ReadPeakValues}")]
    public class MeasurementValueRequest
    {
        /// <summary>
        /// Uniuqure ID of the measurement value
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Future use, so actually always false
        /// </summary>
        public bool ReadPeakValues { get; set; }
    }

    /// <summary>
    /// One characteristic and value pair of the device order text.
    /// </summary>
    public class OrderText
    {
        public string Characteristic { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// TimeStamp is nullable, so a peak can come without a time.
    /// </summary>
    public class PeakValue
    {
        /// <summary>
        /// Uniuqure ID of the measurement value
        /// </summary>
        public string ID { get; set; }

        public string FormattedValue { get; set; }
        public double NumericValue { get; set; }
        public string Unit { get; set; }
        public DateTime? TimeStamp { get; set; }
    }
}
