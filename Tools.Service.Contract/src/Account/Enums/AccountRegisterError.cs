namespace Tools.Service.Contract.Account.Enums
{
    /// <summary>
    /// Why a registration was refused; None when it was not.
    /// </summary>
    public enum AccountRegisterError
    {
        None = 0,
        EmailAlreadyExists
    }
}
