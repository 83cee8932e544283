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

    }
}
