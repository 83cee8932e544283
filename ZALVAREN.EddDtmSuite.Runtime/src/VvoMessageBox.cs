/*
 * Defines numeric codes for message box results, button sets, default buttons and icons, and
 * translates an integer returned by a system dialog into a VvoDialogResult.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class VvoMessageBox
    {
        /// <summary>
        /// Codes 1 to 7 follow the Win32 MessageBox return values IDOK through IDNO.
        /// </summary>
        public enum VvoDialogResult
        {
            None = 0,
            OK = 1,
            Cancel = 2,
            Abort = 3,
            Retry = 4,
            Ignore = 5,
            Yes = 6,
            No = 7
        };

        public enum VvoMessageBoxButtons
        {
            OK = 0,
            OKCancel = 1,
            AbortRetryIgnore = 2,
            YesNoCancel = 3,
            YesNo = 4,
            RetryCancel = 5
        };

        public enum VvoMessageBoxDefaultButton
        {
            Button1 = 0,
            Button2 = 1,
            Button3 = 2,
        }

        public enum VvoMessageBoxIcon
        {
            /// <summary>
            /// The icon values are the Win32 MB_ICON flags.
            /// </summary>
            Error = 16,
            Exclamation = 48,
            Information = 64,
            None = 0,
            Question = 32,
        }

        public static VvoDialogResult GetVvoDialogResult(int systemDialogResult)
        {
            // Starts at OK, so any code outside 0 to 7, such as 42, comes back as OK, while 0 maps
            // to None.
            VvoDialogResult vvoDialog = VvoDialogResult.OK;
            switch (systemDialogResult)
            {
                case 0: vvoDialog = VvoDialogResult.None; break;
                case 1: vvoDialog = VvoDialogResult.OK; break;
                case 2: vvoDialog = VvoDialogResult.Cancel; break;
                case 3: vvoDialog = VvoDialogResult.Abort; break;
                case 4: vvoDialog = VvoDialogResult.Retry; break;
                case 5: vvoDialog = VvoDialogResult.Ignore; break;
                case 6: vvoDialog = VvoDialogResult.Yes; break;
                case 7: vvoDialog = VvoDialogResult.No; break;
            }
            return vvoDialog;
        }
    }
}
