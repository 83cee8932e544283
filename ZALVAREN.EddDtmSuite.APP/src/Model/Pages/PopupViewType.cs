/*
 * Nests the popup kinds and popup placements inside the partial PopupViewFactory. An action
 * manager's GetView returns one of these kinds.
 */
namespace ZALVAREN.EddDtmSuite.APP.Model.Pages
{
    public partial class PopupViewFactory
    {
        /// <summary>
        /// The popups <see cref="CreatePopupView"/> can create.
        /// </summary>
        public enum PopupViewType
        {
            /// <summary>
            /// No values are assigned, so members count from 0 in declaration order; inserting or
            /// reordering members changes the numbers of those after it.
            /// </summary>
            progress,
            /// <summary>
            /// AmServiceRecording.GetView returns this kind for its popup.
            /// </summary>
            CancelableProgress,
            reconnect,
            textInput,
            selectionList,
            reset,
            DateTime,
            IPAddress,
            LockUnlockNonSil,
            changeBluetoothPinP3V2,
            changeDevicePinP3V2,
            changePskCode,
            dataExport,
            dielectricCalculationFlx80,
            falseEchoTableEdit,
            linTableEdit,
            protracLinAdd,
            protracLinGetCounts,
            ChoosePicture,
            Color,
        }

        /// <summary>
        /// Where a popup is placed in its page.
        /// </summary>
        public enum PopupViewPosition
        {
            center,
            centerWithKeyboard,
            top,
        }
    }
}
