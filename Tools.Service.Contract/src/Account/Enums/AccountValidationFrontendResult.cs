namespace Tools.Service.Contract.Account.Enums
{
    /// <summary>
    /// Why a sign-in with device identification was refused; None when it was not.
    /// </summary>
    public enum AccountValidationFrontendResult
    {
        None = 0,
        AccountNotValid,
        AccountNotConfirmed,
        DeviceNotConfirmed
    }
}
