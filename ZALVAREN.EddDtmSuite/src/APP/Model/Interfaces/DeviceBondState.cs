namespace ZALVAREN.EddDtmSuite.APP.Model.Interfaces
{
    /// <summary>
    /// Available device bond states.
    /// </summary>
    public enum DeviceBondState
    {
        /// <summary>
        /// Device is not bounded.
        /// </summary>
        NotBonded,

        /// <summary>
        /// Device is bonding at the moment.
        /// </summary>
        Bonding,

        /// <summary>
        /// Device is bounded.
        /// </summary>
        Bonded
    }
}
