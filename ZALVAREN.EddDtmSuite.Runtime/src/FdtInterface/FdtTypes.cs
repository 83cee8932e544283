namespace ZALVAREN.EddDtmSuite.Runtime.FdtInterface
{
    /// <summary>
    /// The FDT user roles and DTM states of the frame application.
    /// </summary>
    public class FdtTypes
    {
        public enum FdtUsers { Observer, Operator, Maintenance, Planning_Engineer, Administrator }

        public enum FdtStates { zombie, communication_set, going_online, online, going_offline }
    }
}
