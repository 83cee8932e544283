/*
 * Declares a progress overlay: Show takes a status and an optional progress, success and error
 * variants dismiss after a timeout defaulting to 1000 ms.
 */
namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    public interface IProgressHud
    {
        void Dismiss();

        void Show(
            string status,
            int progress = -1);

        void ShowSuccess(
            string status = "",
            long timeoutMs = 1000);

        void ShowError(
            string status = "",
            long timeoutMs = 1000);
    }
}
