/*
 * Declares the service login contract, made up of a password check, activate and deactivate calls
 * and an active flag, together with a three-value environment enum.
 */
namespace JalvaVio.App.Core.ServiceHelper
{
    public enum EnvironmentEnum
    {
        Dev,
        Stg,
        Prd
    }

    public interface IServiceLogin
    {
        bool IsServiceLoginActive { get; }

        bool IsServiceLoginPasswordValid(string serviceLoginPassword);

        void ActivateServiceLogin();

        void DeactivatedServiceLogin();
    }
}
