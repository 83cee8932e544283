/*
 * Reads all parameters from a connected device behind a progress popup, then mails them as an XML
 * attachment. Run pauses the model's scheduler and shows a popup with this controller as its data.
 * It then swaps in OnProgress as the model's progress callback while the read runs on a worker
 * thread. Afterwards it restores the callback, sleep mode and scheduler before mailing the data or
 * showing an error. OnProgress updates the progress properties and raises change notifications on
 * the main thread. The attachment name ends in an extension chosen by device family through
 * ExportFileExtension.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Timers;
using System.Xml.Serialization;
using JalvaVio.App.Core;
using JalvaVio.App.View.Core;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Implementierung der "DataExportController" Controls
    /// </summary>
    internal class DataExportController : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for ServiceData; Run sets it to true on every call.
        /// </summary>
        bool serviceData;

        /// <summary>
        /// Text des Abbrechen Buttons
        /// </summary>
        public string CancelLabel { get; internal set; }

        /// <summary>
        /// Titel des Fortschrittes
        /// </summary>
        public string Title { get; internal set; }

        /// <summary>
        /// Nachrichtentext
        /// </summary>
        public string MessageText { get; set; }

        /// <summary>
        /// Der Aktuelle Fortschritt
        /// </summary>
        public double ProgressInformationProgressValue { get; set; }

        /// <summary>
        /// Fortschrittsmeldung.
        /// </summary>
        public string ProgressInformationProgress { get; set; }


        /// <summary>
        /// Abbrechen-Button
        /// </summary>
        public Command CancelCommand { get; internal set; }


        /// <summary>
        /// Daten aus dem Gerät kommen aus von der Datenbasis oder werden aus dem Gerät ausgelesen.
        /// </summary>
        public bool ServiceData { get => serviceData; set => serviceData = value; }

        /// <summary>
        /// Propertychange Event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only OnProgress calls this here, so the label, title and message texts set in Run raise
        /// no change notification.
        /// </summary>
        void SendPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }


        /// <summary>
        /// Startet den Download
        /// </summary>
        public async void Run(ISplitViewController parentPage, DeviceDataModel dm, Action isFinishedCallback = null)
        {
            // Shared with the cancel command's closure; it is true only while the device read
            // runs, so only then does cancelling also abort the device communication.
            bool isCommunicating = false;
            serviceData = true;
            CancellationTokenSource cancel = new CancellationTokenSource();
            // A new command and token source are made on each Run; pressing cancel during the read
            // signals the token and also calls CancelCommunication.
            CancelCommand = new Command(() =>
            {
                cancel.Cancel();
                if (isCommunicating)
                    dm.CancelCommunication();
            });

            CancelLabel = dm.Dictionary.Text("12");
            Title = "Datenversand";
            MessageText = "Die benötigten Daten werden aus dem Gerät ausgelesen. Dies kann einige Minuten dauern.";
            ProgressInformationProgressValue = 0;
            ProgressInformationProgress = "";

            // Scheduler anhalten
            dm.Scheduler.Pause();

            await parentPage.ShowPopup(this, ZALVAREN.EddDtmSuite.APP.Model.Pages.PopupViewFactory.PopupViewType.dataExport);

            // Checked once after the popup call returns; if cancel was already requested, the else
            // branch closes the popup and resumes the scheduler without reading.
            if (!cancel.IsCancellationRequested)
            {
                bool success = false;

                // The model's existing progress callback is kept and restored after the read, so
                // OnProgress receives progress only during this read.
                var baseCallback = dm.ProgressCallback;
                dm.ProgressCallback = OnProgress;
                ((parentPage as IDisplaySettings)).EnableSleepMode(false);
                isCommunicating = true;
                // The read runs off the calling thread; success is assigned inside the task and
                // read only after the await completes.
                await System.Threading.Tasks.Task.Run(() =>
                {
                    success = dm.ReadAllDeviceParameter(cancel.Token, false);
                });
                // Flag, callback, sleep mode, popup and scheduler are restored before the result
                // is checked, so a failed read leaves the same state as a successful one.
                isCommunicating = false;
                dm.ProgressCallback = baseCallback;
                ((parentPage as IDisplaySettings)).EnableSleepMode(true);
                await parentPage.ClosePopup();

                // Scheduler wieder starten
                dm.Scheduler.Resume();

                if (success)
                {
                    // For example, serial number 12345 on a FlexG2 family device gives
                    // "AppDataFile_12345.flx2".
                    string filename = $"AppDataFile_{dm.Context.OnlineInfo.SerialNumber}" + ExportFileExtension(dm.Context.DeviceTypeId);

                    // The device data is serialized as InstanceVariables into a string through
                    // Utf8StringWriter; that string is passed to SendMail as the attachment
                    // content.
                    XmlSerializer xs = new XmlSerializer(typeof(InstanceVariables));

                    string data;
                    using (var writer = new Utf8StringWriter())
                    {
                        xs.Serialize(writer, dm.DevData);

                        data = writer.ToString();
                    }
                    (parentPage as IMailService).SendMail($"App Datafile {dm.Context.OnlineInfo.DeviceName} SN: {dm.Context.OnlineInfo.SerialNumber} {dm.Context.SystemGuiLabel}", "Exportdatei im Anhang", filename, data, null);
                }
                else
                {
                    (parentPage as IMessageBox).InfoMessage("Fehler", "Fehler beim Lesen der Daten");
                }
            }
            else
            {
                await parentPage.ClosePopup();
                dm.Scheduler.Resume();
            }

            // Reached on the success, failure and cancelled paths alike.
            if (isFinishedCallback != null)
                isFinishedCallback();
        }

        void OnProgress(ProgressInformation obj)
        {
            // The value is Percent divided by 100 for the progress bar, while the text is Percent
            // formatted without decimals, so a Percent of 50 gives "50%".
            this.ProgressInformationProgressValue = obj.Percent / 100;
            this.ProgressInformationProgress = obj.Percent.ToString("0") + "%";

            // OnProgress can be called from the worker thread running the read, so the
            // notifications for the UI binding are posted to the main thread.
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                SendPropertyChanged("ProgressInformationProgressValue");
                SendPropertyChanged("ProgressInformationProgress");
            });
        }

        /// <summary>
        /// Dateiendung DataExport: DeviceType-Abhängig
        /// </summary>
        public static string ExportFileExtension(string typeId)
        {
            // Used for any family not found in the table.
            string extension = ".export";
            // Only the FamilyName parsed from the type id is looked up, with the dictionary's
            // default case-sensitive string comparison.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(typeId);

            if (ImportFileExtensions.ContainsKey(id.FamilyName))
                extension = ImportFileExtensions[id.FamilyName];

            return extension;
        }

        /// <summary>
        /// Maps family name to extension for ExportFileExtension; FmcwG3 and PulsG3 both map to
        /// ".pul3".
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> ImportFileExtensions =
            new System.Collections.Generic.Dictionary<string, string>()
            {
                { "BarG2", ".prs2" },
                { "FlexG2", ".flx2" },
                { "PulsG2", ".pul2" },
                { "SonG2", ".son2" },
                { "CalG2", ".cal2" },
                { "MET6xxG1", ".met2" },
                { "Prad6xxG1", ".prx2" },
                { "PLICSMOBILEG1", ".pmob" },
                { "PLICSMOBILE2G1", ".pmob2" },
                { "PROTRACG2", ".protrac" },
                { "MODBUSG1", ".modbus" },
                { "DISG1", ".dis2" },
                { "BarG3", ".prs3" },
                { "FlexG3", ".flx3" },
                { "PulsG3", ".pul3" },
                { "FmcwG3", ".pul3" },
                { "SonG3", ".son3" },
                { "CalG3", ".cal3" },
            };

    }
}
