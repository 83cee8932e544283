namespace Tools.Service.Contract.KeySync.Enums
{
    /// <summary>
    /// Format version of a stored or transferred key item.
    /// </summary>
    public enum KeyItemVersion
    {
        Version1 = 1
    }
}
