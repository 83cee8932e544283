/*
 * Drives an echo curve page: the constructor restores display settings, decides from the device
 * context whether the device is P3 or not, and picks the Y unit from whether it is a flex device.
 * Refresh builds a P2 or P3 upload request from the settings and runs it through the device
 * communication synchronously. It then posts the result to the main thread, where it is stored on
 * the data model and passed to EchoCurveUpdate subscribers. ShowStoredCurve replays that stored
 * curve later. IsCancelled stops posted updates from taking effect, and CurveUploadIsRunning
 * narrows which progress reports reach the view while an upload runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZALVAREN.APP.ServiceInterface;
using static ZALVAREN.APP.ServiceInterface.EchoCurve;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using JalvaVio.App.View.Core;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    public class EchoCurvePageViewModel : INotifyPropertyChanged, IPageViewModel
    {
        private DeviceDataModel dm = null;
        private IPageInfo navigationItem = null;

        /// <summary>
        /// Set once in the constructor from the context platform; Refresh uses it to choose between
        /// the P2 and P3 request types.
        /// </summary>
        private bool isP3Device = false;

        /// <summary>
        /// True only while the synchronous StartEchoUpload call in RefreshP2 or RefreshP3 runs;
        /// OnProgress reads it to filter progress.
        /// </summary>
        public bool CurveUploadIsRunning { get; private set; }

        public Action<string, string> InfoMessage { get; set; }
        public Action<ProgressInformation> ProgressCallback { get; set; }
        public Action TreeUpdateRequired { get; set; }
        public Action<bool> DeviceLockedCallback { get; set; }
        public Action<bool> ServiceRecordingToggledCallback { get; set; }
        public Action ParameterUpdateCallback { get; set; }
        public event Action<object> EchoCurveUpdate;
        public string DistanceUnit { get; set; }
        public Action UnzoomRequested { get; set; }
        public bool IsFlex { get; set; }
        public bool IsFmcw { get; set; }
        public string YUnit { get; set; }
        /// <summary>
        /// Derived from the settings, so it changes without a setter; the constructor's handler
        /// raises PropertyChanged for it when automatic refresh is toggled.
        /// </summary>
        public bool IsRefreshVisible
        {
            get { return !SettingsVm.IsAutomaticEchoCurveRefreshActive; }
        }
        public bool IsExecutedInWizzard { get; set; }
        public string PageName { get; set; }
        public string PageId { get; set; }
        public bool HasPageItems { get { return true; } }

        /// <summary>
        /// Plain field container for display and zoom state; the constructor hands
        /// dm.StoredEchoCurveSettings to RestoreSettings through an as cast, so a stored object of
        /// any other type arrives as null.
        /// </summary>
        public class Settings
        {
            public bool IsExtendedRangeVisible;
            public bool IsFocusRangeVisible;
            public bool IsLegendVisible;
            public bool IsAutomaticEchoCurveRefreshActive;
            public EchoCurvesSelection Selection;
            public bool IsFullResolution;

            public double ZoomScaleX;
            public double ZoomScaleY;
            public double OffsetX;
            public double OffsetY;

            public double OffsetY2;
            public double ZoomScaleY2;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void SendPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(property));
        }
        public bool IsCancelled { get; set; }

        internal EchoCurveSettingsViewModel SettingsVm { get; private set; }
        public bool HeaderAndImageCreatedByParentView { get { return false; } }
        public Page SelectedPage { get; private set; }

        public EchoCurvePageViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem)
        {
            dm = deviceDataModel;
            this.navigationItem = navigationItem;

            // Routes the data model's progress reports through OnProgress; Continue assigns the
            // same hook again.
            dm.ProgressCallback = OnProgress;

            PageName = dm.Dictionary.Text("2807");

            PageId = navigationItem.Id;
            DistanceUnit = "";

            // If this is null, ReadDataFromDevice returns without reading anything.
            this.SelectedPage = deviceDataModel.Pages.getPageByName(navigationItem.Id);

            SettingsVm = new EchoCurveSettingsViewModel(dm);
            // The notification is posted to the main thread rather than raised directly inside the
            // settings event.
            SettingsVm.IsAutomaticEchoCurveRefreshActiveChanged += (bool active) =>
            {
                JalvaVio.App.View.Core.ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    SendPropertyChanged("IsRefreshVisible");
                });
            };

            SettingsVm.RestoreSettings(dm.StoredEchoCurveSettings as EchoCurvePageViewModel.Settings);

            // Exact string comparison, so any other platform value, including a different casing,
            // takes the non-P3 path.
            isP3Device = dm.Context.Plattform == "P3";

            if (isP3Device)
            {
                IsFlex = P3Functions.IsFlex(dm.Context.DeviceTypeId);
                IsFmcw = P3Functions.IsFmcw(dm.Context.DeviceTypeId);
            }
            else
            {
                // On this path only IsFlex is derived, from the sub-device measuring type; IsFmcw
                // keeps its default of false.
                ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(dm.Context.DeviceTypeId);
                IsFlex = (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.FlexRadar);
            }


            // Flex devices plot in volts, all others in decibels; for example, a P3 device that
            // P3Functions reports as flex gets "V".
            if (IsFlex)
                YUnit = "V";
            else
                YUnit = "dB";

        }

        /// <summary>
        /// Clears the cancel flag so posted curve updates apply again, and re-attaches the progress
        /// hook to the data model.
        /// </summary>
        public void Continue()
        {
            IsCancelled = false;
            dm.ProgressCallback = OnProgress;
        }

        /// <summary>
        /// With no view callback, progress is dropped. During an upload only reports whose Source
        /// is "EchoCurveLoader" are forwarded, so a report from any other source in that window is
        /// discarded. Outside an upload, everything is forwarded.
        /// </summary>
        internal void OnProgress(ProgressInformation info)
        {
            if (ProgressCallback == null)
                return;

            if (CurveUploadIsRunning)
            {
                if (info.Source == "EchoCurveLoader")
                {
                    ProgressCallback(info);
                }
            }
            else
                ProgressCallback(info);
        }

        /// <summary>
        /// Requires a connection and a resolved page; it reads the names of all variables the page
        /// uses in one call.
        /// </summary>
        public void ReadDataFromDevice(bool readInitialParameters = false)
        {
            if (!dm.IsConnected)
                return;

            List<string> parameters = null;
            if (SelectedPage == null)
                return;

            {
                parameters = SelectedPage.UsedVariables.Select(u => u.Name).ToList();
            }

            bool success = dm.ReadDeviceParameter(parameters);

            if (!success && !IsCancelled)
            {
            }

            // Initial parameters are read only when the caller asks for them and no cancel
            // happened during the first read.
            if (readInitialParameters && !IsCancelled)
            {
                success = dm.ReadInitialDeviceParameter();
                if (!success && !IsCancelled)
                {
                }
            }
        }
        /// <summary>
        /// Both branches send StartEchoUpload and differ only in the request type built.
        /// </summary>
        internal void Refresh()
        {
            if (isP3Device)
            {
                RefreshP3();
            }
            else
            {
                RefreshP2();
            }

        }
        private void RefreshP2()
        {
            EchoCurveRequestP2 rq = new EchoCurveRequestP2();

            EchoCurvesSelection selection = SettingsVm.GetSelection();
            // The DistanceUnit bit is always added to the user's selection, because the posted
            // update reads DistanceUnit from the returned diagram.
            selection |= EchoCurvesSelection.DistanceUnit;

            // Full resolution in the settings selects the high X resolution; otherwise the low one
            // is used.
            rq = new EchoCurveRequestP2()
            {
                Curves = selection,
                XResolution = SettingsVm.IsFullResolution ? EchoCurveTypes.Resolution.Xhigh : EchoCurveTypes.Resolution.Xlow,
            };

            // Set before the blocking call and cleared after it, so progress filtering covers
            // exactly the upload.
            CurveUploadIsRunning = true;
            bool success = dm.VvoCommunication.ExecuteMethod(
                    "StartEchoUpload",
                    dm.Context,
                    dm.DevData,
                    rq,
                    dm.TransactionList
                      );

            // Nothing is posted unless data came back and someone subscribed. IsCancelled is
            // checked when the posted work runs, not now, so a cancel in between keeps the
            // previous stored curve.
            if (rq.Data != null && EchoCurveUpdate != null)
            {
                JalvaVio.App.View.Core.ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    if (!IsCancelled)
                    {
                        dm.StoredEchoCurve = rq;
                        this.DistanceUnit = ((EchoDiagram)rq.Data).DistanceUnit;
                        EchoCurveUpdate(rq);
                    }
                });
            }
            else
            { }
            // Cleared right after posting, so the posted update may run after the flag is already
            // false.
            CurveUploadIsRunning = false;
        }

        /// <summary>
        /// Replays the last curve stored by a refresh without talking to the device; if nothing or
        /// some other type is stored, no update is posted.
        /// </summary>
        internal void ShowStoredCurve()
        {
            if (dm.StoredEchoCurve is EchoCurveRequestP3)
            {
                JalvaVio.App.View.Core.ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    EchoCurveRequestP3 curveRequest = dm.StoredEchoCurve as EchoCurveRequestP3;
                    if (!IsCancelled)
                    {
                        this.DistanceUnit = ((EchoDiagram)curveRequest.Data).DistanceUnit;
                        EchoCurveUpdate(curveRequest);
                    }
                });
            }
            if (dm.StoredEchoCurve is EchoCurveRequestP2)
            {
                JalvaVio.App.View.Core.ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    EchoCurveRequestP2 curveRequest = dm.StoredEchoCurve as EchoCurveRequestP2;
                    if (!IsCancelled)
                    {
                        this.DistanceUnit = ((EchoDiagram)curveRequest.Data).DistanceUnit;
                        EchoCurveUpdate(curveRequest);
                    }
                });
            }
        }
        /// <summary>
        /// Same sequence as RefreshP2, using the P3 request type.
        /// </summary>
        private void RefreshP3()
        {
            EchoCurvesSelection selection = SettingsVm.GetSelection();
            selection |= EchoCurvesSelection.DistanceUnit;

            EchoCurveRequestP3 rq = new EchoCurveRequestP3()
            {
                Curves = selection,
                XResolution = SettingsVm.IsFullResolution ? EchoCurveTypes.Resolution.Xhigh : EchoCurveTypes.Resolution.Xlow,
            };
            CurveUploadIsRunning = true;

            bool success = dm.VvoCommunication.ExecuteMethod(
                "StartEchoUpload",
                dm.Context,
                dm.DevData,
                rq,
                dm.TransactionList
                );

            if (rq.Data != null && EchoCurveUpdate != null)
            {
                JalvaVio.App.View.Core.ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    if (!IsCancelled)
                    {
                        dm.StoredEchoCurve = rq;
                        this.DistanceUnit = ((EchoDiagram)rq.Data).DistanceUnit;
                        EchoCurveUpdate(rq);
                    }
                });
            }
            else
            {
            }
            CurveUploadIsRunning = false;
        }

        /// <summary>
        /// This page contributes no items to an assistant summary.
        /// </summary>
        public AssistantSummaryItem[] GetAssistantSummary()
        {
            return null;
        }


        /// <summary>
        /// Does nothing; curve data reaches the view through EchoCurveUpdate instead.
        /// </summary>
        public void UpdateView()
        {
        }
    }
}
