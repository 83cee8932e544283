/*
 * Keeps settings that belong to the runtime environment, with defaults set in the constructor, and
 * sends error messages to a message-box hook that is only called when private dialogs are enabled.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Context that refers only to the runtime environment, but not to the device.
    /// </summary>
    public class EnvironmentSpecificContext
    {
        public EnvironmentSpecificContext()
        {
            StartOptions = new DtmStartOptions();
            DtmSystemTag = "App";
            SystemGuiLabel = "App";
            PrivateDialogEnabled = true;
        }

        public DtmStartOptions StartOptions { get; set; }
        public string DtmSystemTag { get; set; }
        public bool PrivateDialogEnabled { get; set; }
        public string SystemGuiLabel { get; set; }

        /// <summary>
        /// Returns 0 without showing anything; VvoMessageBox.GetVvoDialogResult maps 0 to
        /// VvoDialogResult.None.
        /// </summary>
        public int SystemSpecificMessageBox(string text, string caption, int VvoButtons, int VvoIcon, int VvoDefaultButton)
        {
            return 0;
        }

        public void OnError(string message)
        {
            if (PrivateDialogEnabled)
            {
                // The three zeros match the OK button set, no icon and the first default button in
                // VvoMessageBox's enums; the returned value is ignored.
                SystemSpecificMessageBox(message, "Error", 0, 0, 0);
            }
        }
    }
}
