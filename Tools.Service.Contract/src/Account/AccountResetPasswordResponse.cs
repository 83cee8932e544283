/*
 * Reports only whether a password reset succeeded, with no reason on failure.
 */
namespace Tools.Service.Contract.Account
{
    public class AccountResetPasswordResponse
    {
        public bool Success { get; set; }
    }
}
