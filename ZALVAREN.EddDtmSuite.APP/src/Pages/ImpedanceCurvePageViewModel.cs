using System;
using System.ComponentModel;
using System.Linq;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using JalvaVio.App.View.Core;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Screen model for the impedance curve page, as <see cref="EchoCurvePageViewModel"/> is for
    /// the echo curve: it uploads the curve from the device and replays the last stored one.
    /// </summary>
    public class ImpedanceCurvePageViewModel : INotifyPropertyChanged, IPageViewModel
    {
        private readonly DeviceDataModel dm;

        /// <summary>The impedance curve page's settings that are kept while the app runs.</summary>
        public class Settings
        {
            public bool IsAutomaticImpedanceCurveRefreshActive;
            public bool IsLegendVisible;
            public bool IsFullResolution;
            public bool IsSwitch1AdjustmentVisible;
            public bool IsSwitch2AdjustmentVisible;
        }

        public ImpedanceCurvePageViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem)
        {
            dm = deviceDataModel;
            PageId = navigationItem.Id;
            SelectedPage = dm.Pages?.getPageByName(PageId);
            PageName = GenericPageViewModel.GetPageName(SelectedPage, dm);

            SettingsVm = new ImpedanceCurveSettingsViewModel(dm);
            SettingsVm.RestoreSettings(dm.StoredImpedanceCurveSettings as Settings);
            // The view binds to IsRefreshVisible, so the change is announced on the main thread.
            SettingsVm.IsAutomaticImpedanceCurveRefreshActiveChanged += active =>
                ThreadHelper.BeginInvokeOnMainThread(() => SendPropertyChanged(nameof(IsRefreshVisible)));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised on the main thread with each uploaded or replayed curve.</summary>
        public event Action<RequestImpedanceCurvesPoint> CurveUpdate;

        internal ImpedanceCurveSettingsViewModel SettingsVm { get; }

        public bool CurveUploadIsRunning { get; private set; }

        /// <summary>Manual refresh is hidden while automatic refresh runs.</summary>
        public bool IsRefreshVisible => !SettingsVm.IsAutomaticImpedanceCurveRefreshActive;

        public string PageName { get; set; }
        public string PageId { get; set; }
        public Page SelectedPage { get; }
        public bool HeaderAndImageCreatedByParentView => false;
        public bool HasPageItems => true;
        public bool IsCancelled { get; set; }
        public bool IsExecutedInWizzard { get; set; }
        public Action TreeUpdateRequired { get; set; }
        public Action<ProgressInformation> ProgressCallback { get; set; }
        public Action ParameterUpdateCallback { get; set; }
        public Action<bool> DeviceLockedCallback { get; set; }
        public Action<bool> ServiceRecordingToggledCallback { get; set; }
        public Action<string, string> InfoMessage { get; set; }

        public void SendPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        public void Continue()
        {
            IsCancelled = false;
        }

        /// <summary>Reads the page's used variables; nothing when disconnected or without a page.</summary>
        public void ReadDataFromDevice()
        {
            if (dm.IsConnected && SelectedPage != null)
            {
                dm.ReadDeviceParameter(SelectedPage.UsedVariables.Select(u => u.Name).ToList());
            }
        }

        /// <summary>
        /// Uploads the curve at the chosen resolution and hands it to the view, unless the page was
        /// closed meanwhile; the shown curve is kept as the stored one.
        /// </summary>
        internal void Refresh()
        {
            var rq = new RequestImpedanceCurvesPoint
            {
                XResolution = SettingsVm.IsFullResolution ? EnumImpedanceCurveXResolution.XResolution05mm : EnumImpedanceCurveXResolution.XResolution1mm,
                ImpedanceCurveUpload = true
            };
            CurveUploadIsRunning = true;
            dm.VvoCommunication.ExecuteMethod("ImpedanceCurveUpload", dm.Context, dm.DevData, rq, dm.TransactionList);
            CurveUploadIsRunning = false;
            if (rq.Data != null)
            {
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    if (!IsCancelled)
                    {
                        dm.StoredImpedanceCurve = rq;
                        CurveUpdate?.Invoke(rq);
                    }
                });
            }
        }

        /// <summary>Replays the last uploaded curve without device traffic.</summary>
        internal void ShowStoredCurve()
        {
            if (dm.StoredImpedanceCurve is RequestImpedanceCurvesPoint rq)
            {
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    if (!IsCancelled)
                        CurveUpdate?.Invoke(rq);
                });
            }
        }

        /// <summary>Keeps the settings for the next time the page is opened.</summary>
        internal void StoreSettings()
        {
            var settings = new Settings();
            SettingsVm.GetSettings(settings);
            dm.StoredImpedanceCurveSettings = settings;
        }

        public AssistantSummaryItem[] GetAssistantSummary()
        {
            return null;
        }

        public void UpdateView()
        {
        }
    }
}
