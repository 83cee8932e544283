/*
 * Popup model for entering a PSK code as five four-character parts. The parts are stored in one
 * array behind the CodePart properties, CheckText checks a part while it is typed, and Run waits
 * for OK or Cancel. After OK it joins the parts into one 20-character text for the device function
 * of ActionId.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Takes a new PSK code in five parts of four hexadecimal characters and hands it to the
    /// device function of the action.
    /// </summary>
    public class AmChangePskCode : ActionManager
    {
        /// <summary>
        /// Index 0 to 4 holds CodePart1 to CodePart5.
        /// </summary>
        private readonly string[] _parts = new string[5];

        public AmChangePskCode()
        {
            okCommand = new Command(() => waitForOk.Set());
            cancelCommand = new Command(Cancel);
        }

        public string Title { get; set; }
        public string InfoText { get; set; }
        public string ErrorText { get; set; }
        public bool ErrorIsVisible => !string.IsNullOrEmpty(ErrorText);
        public bool EntryIsVisible { get; set; } = true;
        public string CodePart1 { get => _parts[0]; set => _parts[0] = value; }
        public string CodePart2 { get => _parts[1]; set => _parts[1] = value; }
        public string CodePart3 { get => _parts[2]; set => _parts[2] = value; }
        public string CodePart4 { get => _parts[3]; set => _parts[3] = value; }
        public string CodePart5 { get => _parts[4]; set => _parts[4] = value; }

        /// <summary>Whether the text of a part holds hexadecimal characters only; a wrong part is shown as error.</summary>
        public bool CheckText(int part, string oldText)
        {
            // part counts from 1, so values outside 1 to 5 throw. A part that has not been set
            // counts as empty and is valid.
            var text = _parts[part - 1] ?? string.Empty;
            // Up to four characters pass so the entry can be checked while it is still being
            // typed. Uri.IsHexDigit takes 0-9, a-f and A-F, so "1A2G" fails on the G.
            bool valid = text.Length <= 4 && text.All(Uri.IsHexDigit);
            ErrorText = valid ? null : dm?.Dictionary.Text("usere_sId_248");
            SendPropertyChanged(nameof(ErrorText));
            SendPropertyChanged(nameof(ErrorIsVisible));
            return valid;
        }

        public override PopupViewFactory.PopupViewType GetView(DeviceDataModel dataModel)
        {
            dm = dataModel;
            Title = dm.Dictionary.Text(ActionId);
            return PopupViewFactory.PopupViewType.changePskCode;
        }

        public override Task Run()
        {
            return Task.Run(() =>
            {
                waitForOk.WaitOne();
                // Only here must every part be exactly four characters. One short or missing part
                // sends nothing, and the action still finishes.
                if (!isCanceled && _parts.All(p => p != null && p.Length == 4))
                    IsUploadRequired = dm.ExecuteCommunicationFunction(ActionId, string.Concat(_parts), BlockIndex);
                IsFinished = true;
            });
        }
    }
}
