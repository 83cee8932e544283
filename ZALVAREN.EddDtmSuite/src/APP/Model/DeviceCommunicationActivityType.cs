namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The Bluetooth activities by the label they run under (BluetoothAccessController.ActiveActivityName).
    /// </summary>
    public enum DeviceCommunicationActivityType
    {
        SubScan,
        Parameter
    }
}
