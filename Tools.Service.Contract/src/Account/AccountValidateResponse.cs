/*
 * Sign-in outcome: Success, plus an AccountValidationFrontendResult that names the failure and is
 * None (0) unless set.
 */
using Tools.Service.Contract.Account.Enums;

namespace Tools.Service.Contract.Account
{
    public class AccountValidateResponse
    {
        public bool Success { get; set; }
        public AccountValidationFrontendResult AccountError { get; set; }
    }
}
