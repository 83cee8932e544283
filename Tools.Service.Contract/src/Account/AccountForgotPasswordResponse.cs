/*
 * Reports only whether a forgot-password request succeeded, with no reason on failure.
 */
namespace Tools.Service.Contract.Account
{
    public class AccountForgotPasswordResponse
    {
        public bool Success { get; set; }
    }
}
