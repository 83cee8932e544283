namespace Tools.Service.Contract.Account.Enums
{
    /// <summary>
    /// Kind of client a device registers as.
    /// </summary>
    public enum DeviceType
    {
        Web,
        Mobile,
        Desktop
    }
}
