namespace DataSystemWebConnector.Enumerations
{
    /// <summary>
    /// Values 3, 4 and 6 are never set by RestClient.
    /// </summary>
    public enum TransferState
    {
        Undefined = 0,
        Ok = 1, // receive 200
        NoContent = 2, // receive 204 no content
        TransferRequired = 3,
        TransferNotRequired = 4,
        Error = 5, // receive 400,404,...
        ErrorInvalidData = 6,
        ErrorLogin = 7, // receive Unauthorized after retry and login
        ErrorNetwork = 8 // no web
    }
}
