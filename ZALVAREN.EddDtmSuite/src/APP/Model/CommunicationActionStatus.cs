namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class CommunicationActionStatus
    {
        public enum StatusValue
        {
            Ok,                                     // communication Ok
            CommunicationError,                     // communication error
        }
        public StatusValue Status { get; set; }

        public enum VvoStatusSum
        {
            Ok,                                     // communication und parameter ok
            allValuesTransmitted = Ok,
            ParameterStatus,                        // communication ok, aber parameterfehler
            CommunicationStatus,                    // communication error
        }
        VvoStatusSum vvoStatus;
        /// <summary>
        /// A communication error overrides whatever was stored; otherwise the value set by
        /// SetCummulativeVvoStatus is returned, and it defaults to Ok.
        /// </summary>
        public VvoStatusSum CummulativeVvoStatus
        {
            get
            {
                if (Status == StatusValue.CommunicationError)
                {
                    return VvoStatusSum.CommunicationStatus;
                }
                else
                {
                    return vvoStatus;
                }
            }
        }
        internal void SetCummulativeVvoStatus(VvoStatusSum vvoStatusSum)
        {
            vvoStatus = vvoStatusSum;
        }

        /// <summary>
        /// The status a device answers for one item; 0 is a value without fault.
        /// </summary>
        public static class VvoStatusValue
        {
            public const int Ok = 0;
        }

        /// <summary>
        /// The status of an item read from the process image; 0 is a valid value.
        /// </summary>
        public static class VvoStatusSnb
        {
            public const int Ok = 0;
        }

    }
}
