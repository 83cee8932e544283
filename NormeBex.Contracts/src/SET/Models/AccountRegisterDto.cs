/*
 * Reports a registration result: a Success flag plus an error reason that defaults to NoError.
 */
namespace NormeBex.Contracts.SET.Models
{
    public enum AccountRegisterErrorEnum
    {
        NoError,
        CreateError,
        AlreadyExists,
        EmptyParam
    }

    public class AccountRegisterDto
    {
        public bool Success { get; set; }

        public AccountRegisterErrorEnum AccountError { get; set; }
    }

}
