/*
 * Popup model that edits an IP address in four octet entries. GetView splits the element's current
 * value into the octet texts and builds the commands, the Byte properties bind the texts to the
 * entries, and the text handlers clear the error and move the focus along. OK releases Run only
 * for a valid address; Run then writes the normalised address into the element and, outside an
 * assistant, to the device.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Edits an IP address parameter in four octet entries. Three digits typed in an octet move
    /// the focus to the next one; OK takes the address when every octet lies between 0 and 255
    /// and writes it to the device.
    /// </summary>
    public class AmIPAddressInput : ActionManager
    {
        /// <summary>
        /// The octet texts exactly as they were typed; they are only normalised when Run writes
        /// them.
        /// </summary>
        private readonly string[] _bytes = new string[4];
        private string _errorText;

        /// <summary>The element whose value is edited.</summary>
        public UiElementTextBox UiElement { get; set; }

        /// <summary>The four octet entries of the popup, set by the popup.</summary>
        public VvoEntry[] entries { get; set; }

        public string Name { get; private set; }

        public string OkButtonText { get; private set; }

        public string CancelButtonText { get; private set; }

        public string ErrorText
        {
            get => _errorText;
            private set { _errorText = value; SendPropertyChanged(nameof(ErrorText)); }
        }

        public string Byte1 { get => _bytes[0]; set => SetByte(0, value); }

        public string Byte2 { get => _bytes[1]; set => SetByte(1, value); }

        public string Byte3 { get => _bytes[2]; set => SetByte(2, value); }

        /// <summary>
        /// SetByte raises the change under "Byte" plus the octet's position, so these property
        /// names must stay as they are.
        /// </summary>
        public string Byte4 { get => _bytes[3]; set => SetByte(3, value); }

        public void Entry1TextHandler(object sender, TextChangedEventArgs e) => OnOctetChanged(0, e);

        public void Entry2TextHandler(object sender, TextChangedEventArgs e) => OnOctetChanged(1, e);

        public void Entry3TextHandler(object sender, TextChangedEventArgs e) => OnOctetChanged(2, e);

        public void Entry4TextHandler(object sender, TextChangedEventArgs e) => OnOctetChanged(3, e);

        public override PopupViewFactory.PopupViewType GetView(DeviceDataModel dataModel)
        {
            dm = dataModel;
            Name = UiElement.Label;
            OkButtonText = dm.Dictionary.Text(TextIds.GELB);
            CancelButtonText = dm.Dictionary.Text(TextIds.BUTTON_NCAN);
            var octets = (UiElement.CurrentValue ?? string.Empty).Split('.');
            for (int i = 0; i < _bytes.Length; i++)
            {
                _bytes[i] = i < octets.Length ? octets[i].Trim() : string.Empty;
            }

            // The commands are rebuilt on each GetView, so they always use the data model of the
            // latest call.
            okCommand = new Command(() =>
            {
                // An invalid address keeps Run waiting and the popup open, with the error shown.
                if (IsValid())
                {
                    waitForOk.Set();
                }
                else
                {
                    ErrorText = dm.Dictionary.Text(TextIds.Roland_sId_151222_132627);
                }
            });
            cancelCommand = new Command(() =>
            {
                // The flag is set before the wait is released so that Run already sees it.
                isCanceled = true;
                waitForOk.Set();
            });
            return PopupViewFactory.PopupViewType.IPAddress;
        }

        /// <summary>
        /// Waits for OK or Cancel; OK writes the address to the device.
        /// </summary>
        public override Task Run()
        {
            return Task.Run(() =>
            {
                waitForOk.WaitOne();
                if (isCanceled)
                {
                    IsFinished = true;
                    return;
                }

                // IsValid has passed, so int.Parse succeeds. Writing each number back normalises
                // the text, e.g. "010" becomes "10".
                UiElement.CurrentValue = string.Join(".", _bytes.Select(b => int.Parse(b).ToString()));
                // Inside an assistant only the element gets the new value; otherwise the changed
                // parameter is written to the device.
                if (PageModelIsWizard || dm.WriteChangedDeviceParameter(UiElement.Id, UiElement.ReloadOfParameterAfterDownloadRequired))
                {
                    IsFinished = true;
                }
                else
                {
                    // A failed write gives the element its earlier value back and shows an error.
                    UiElement.RestoreOriginalValue();
                    ErrorText = dm.Dictionary.Text("usere_sId_248");
                }
            });
        }

        /// <summary>Inside an assistant the value is written when the assistant goes on.</summary>
        public bool PageModelIsWizard { get; set; }

        private bool IsValid()
        {
            // Empty text, "256" or "1a" each fail.
            return _bytes.All(b => int.TryParse(b, out int value) && value >= 0 && value <= 255);
        }

        private void SetByte(int index, string value)
        {
            _bytes[index] = value;
            SendPropertyChanged($"Byte{index + 1}");
        }

        private void OnOctetChanged(int index, TextChangedEventArgs e)
        {
            // Any typing clears an earlier error.
            ErrorText = string.Empty;
            // Only the first three octets pass the focus on; three characters fill an octet, since
            // 255 is the largest value.
            if (e.NewTextValue?.Length == 3 && index < 3 && entries != null && entries.Length > index + 1)
            {
                entries[index + 1].Focus();
            }
        }
    }
}
