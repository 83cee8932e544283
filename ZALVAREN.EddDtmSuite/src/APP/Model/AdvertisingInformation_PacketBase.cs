namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Basisklasse für Pakke-Typen "Advertising Information"
    /// </summary>
    public abstract class AdvertisingInformation_PacketBase
    {
        /// <summary>
        /// Klassenvariable Advertising Paket Id
        /// </summary>
        protected int advertisingPaketId;

        /// <summary>
        /// Advertising Paket Id
        /// </summary>
        public int AdvertisingPaketId { get { return advertisingPaketId; } }
    }
}
