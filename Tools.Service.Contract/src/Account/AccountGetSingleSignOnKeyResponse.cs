namespace Tools.Service.Contract.Account
{
    /// <summary>
    /// A key that signs the account in on the web site once.
    /// </summary>
    public class AccountGetSingleSignOnKeyResponse
    {
        public bool Success { get; set; }
        public string SingleLoginKey { get; set; }
    }
}
