/*
 * Builds a device documentation PDF and its companion service-recording files, then opens and
 * uploads them. CreateSensorDocumentationAsync reads documentation data from the connected device
 * model and may write a peak-indicator file and an echo-curve file beside the report in the cache
 * directory. It then stores a backup, generates the document and converts it to PDF.
 * FinishWizardAsync relies on the file paths and the _hasPeakIndicators/_hasEchoCurve flags left
 * by that run, so it must come after it. The cancel command on ProgressInfo drives the _cancel
 * token that the creation run checks between its long steps.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Generator;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Interfaces;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using static ZALVAREN.EddDtmSuite.APP.PictureGeneration.SensorDocumentation;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.View.Core.Helpers;
using JalvaVio.App.View.Core;
using Xamarin.Essentials;
using Xamarin.Forms;
using CyraRen;
using Robotics.Mobile.Core.Bluetooth.LE;

namespace ZALVAREN.EddDtmSuite.APP.Pages.Documentation
{
    public class DeviceDocumentationAssistantViewModel : ViewModelBase, IWizardButtonsViewModel
    {
        readonly ILocalizationManager _localizer;
        readonly IDocumentationService _documentationService;
        /// <summary>
        /// Set during CreateSensorDocumentationAsync and read by FinishWizardAsync to decide which
        /// extra files get uploaded.
        /// </summary>
        bool _hasPeakIndicators = false;
        bool _hasEchoCurve = false;
        DeviceDataModel _deviceModel;
        string _serialNumberAscii;
        private string _filePathReport;
        PeakIndicators _peakIndicators;
        private string _filePathPeakIndicators;
        private string _filePathEchoCurve;
        /// <summary>
        /// Shared by the viewer-close and upload callbacks in FinishWizardAsync, so that only the
        /// second callback to finish deletes the report.
        /// </summary>
        private bool _documentCanBeDeleted;
        bool _rightImageIsVisible = true;
        bool _leftImageIsVisible = true;
        private ProgressViewModel _progressInfo;
        /// <summary>
        /// Replaced with a new source at the start of each creation run, so it stays null until the
        /// first run.
        /// </summary>
        private CancellationTokenSource _cancel;
        private string _rightLabel;
        private string _leftLabel;
        private bool _rightIsActive;
        private bool _leftIsActive;

        public ZalvarenContentPage ParentPage { get; private set; }
        public string Comment { get; set; }


        public ProgressViewModel ProgressInfo => _progressInfo;


        /// <summary>
        /// Resolves its services from the container, binds to the current device model, and starts
        /// with both wizard buttons active and labelled.
        /// </summary>
        public DeviceDocumentationAssistantViewModel(ZalvarenContentPage parentPage)
        {
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            _documentationService = Ioc.Current.GetInstance<IDocumentationService>();
            _deviceModel = DeviceDataModel.DeviceModel;
            _peakIndicators = new PeakIndicators();

            _progressInfo = new ProgressViewModel
            {
                ProgressInformationTitle = _localizer.GetRessource("6103"),
                CancelText = _localizer.GetRessource("12"),
                CancelCommand = new Command(() =>
                {
                    // Null-conditional because Cancel can be pressed before any creation run; it
                    // cancels the token and the device model's communication together.
                    _cancel?.Cancel();
                    _deviceModel.CancelCommunication();
                })
            };

            ParentPage = parentPage;
            LeftLabel = _localizer.GetRessource("5349");
            RightLabel = _localizer.GetRessource("6186");
            LeftIsActive = true;
            RightIsActive = true;
        }

        /// <summary>
        /// Returns false only when cancellation is seen at one of its checkpoints; a failed device
        /// read shows an alert, writes no PDF and still returns true.
        /// </summary>
        public async Task<bool> CreateSensorDocumentationAsync()
        {

            var dm = DeviceDataModel.DeviceModel;
            var a = dm.CreateDtmMethodArgument();
            var now = DateTime.Now;
            // Timestamp used in the file name, so repeated runs give distinct names such as
            // <serial>_Documentation_<timestamp>.pdf.
            var dateFilepart = $"{now:yyyy-MM-dd_HH-mm-ss}";

            _cancel = new CancellationTokenSource();
            _progressInfo.ProgressInformationProgressValue = 0;

            bool ok = false;
            string errorInfo = "";
            // The two serial-number variants (flag true and false) are passed together to build a
            // name that is safe for a file.
            _serialNumberAscii = DtmMethodsBase.NormalizeForFileName(DeviceDataModel.GetSerialnumber(dm.DevData, true),
                DeviceDataModel.GetSerialnumber(dm.DevData, false));
            var reportFile = $"{_serialNumberAscii}_Documentation_{dateFilepart}.pdf";
            // The peak-indicator and echo-curve paths below are derived from this one, so all
            // three files share the folder and base name and differ only in extension.
            _filePathReport = Path.Combine(FileSystem.CacheDirectory, reportFile);

            // errorInfo is used only in the failure alert; progress reports go through OnProgress
            // to the UI thread.
            ok = dm.ReadDeviceDocumentationData(_cancel.Token, out errorInfo, OnProgress);
            if (_cancel.IsCancellationRequested)
            {
                return false;
            }

            if (ok)
            {
                DtmMethodsBase f = DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace);
                _hasPeakIndicators = false;
                // The out argument replaces the _peakIndicators created in the constructor, hence
                // the null check that follows.
                if (_deviceModel.InitializePeakIndicators(out _peakIndicators))
                {
                    if (_peakIndicators != null)
                    {
                        _hasPeakIndicators = _deviceModel.AddPeakIndicatorsAndComparisonEchoFromDeviceData(_peakIndicators);

                        // The file is written when device data added indicators or comparison echo
                        // curves exist, but FinishWizardAsync uploads it only when
                        // _hasPeakIndicators is true.
                        if (_hasPeakIndicators || _peakIndicators.ComparisonEchocurves?.Count > 0)
                        {
                            _filePathPeakIndicators = Path.Combine(Path.GetDirectoryName(_filePathReport),
                                Path.ChangeExtension(Path.GetFileName(_filePathReport),
                                    f.ServiceRecordingGetFileExtension(a,
                                        ServiceRecordingElement.PeakIndicatorsAndComparisonEcho)));
                            // A file left over from an earlier run under the same name is removed
                            // before serializing.
                            if (File.Exists(_filePathPeakIndicators))
                            {
                                File.Delete(_filePathPeakIndicators);
                            }
                            _peakIndicators.Serialize(_filePathPeakIndicators);
                        }
                    }
                }

                OnProgress(new ProgressInformation()
                {
                    Title = _localizer.GetRessource("AuthorA_sId_220609_153039")
                });

                // Blocks until the backup finishes; the backup is stored only if it was created,
                // and its result does not change ok.
                Task.Run(async () =>
                {
                    if (_deviceModel.CreateBackup(_cancel.Token, true))
                    {
                        await _deviceModel.StoreBackupAsync(BackupType.LatestReport);
                    }
                }).Wait();
                
                if (_cancel.IsCancellationRequested)
                {
                    return false;
                }

                _hasEchoCurve = false;
                // The echo curve is skipped on platform "P2" and whenever the device's
                // service-recording elements lack EchoCurveV2.
                if (dm.Context.Plattform != "P2")
                {
                    ServiceRecordingElement[] formats = f.ServiceRecordingGetElements(a);
                    if (formats.Contains(ServiceRecordingElement.EchoCurveV2))
                    {
                        OnProgress(new ProgressInformation()
                        {
                            Title = _localizer.GetRessource("ZZ_Generator_sId_20190305_132804_32")
                        });
                        var appEchoManager = new AppEchoManager();
                        _filePathEchoCurve = Path.Combine(Path.GetDirectoryName(_filePathReport),
                            Path.ChangeExtension(Path.GetFileName(_filePathReport),
                                f.ServiceRecordingGetFileExtension(a, ServiceRecordingElement.EchoCurveV2)));
                        if (File.Exists(_filePathEchoCurve))
                        {
                            File.Delete(_filePathEchoCurve);
                        }
                        // The call order matters: set the environment, create the echo file, take
                        // the request, upload, then fill in the items and close.
                        appEchoManager.SetEnv(dm.DevData, dm.Context, dm.Dictionary);
                        appEchoManager.CreatEcho(_filePathEchoCurve);
                        var requestData = appEchoManager.GetEchoCurveRequest();
                        var success = dm.VvoCommunication.EchoUpload(
                            dm.Context, dm.DevData, dm.TransactionList, requestData, (p) =>
                            {
                                dm.VvoCommunication.OnProgress?.Invoke(new ProgressInformation()
                                {
                                    Percent = p
                                });
                            }, true);

                        // Items are filled only after a successful upload with a request present;
                        // Close runs either way.
                        if (success && requestData != null)
                        {
                            appEchoManager.SetDataItems(requestData);
                        }

                        appEchoManager.Close();
                        // Set even if the upload failed, so the echo file is still uploaded in
                        // FinishWizardAsync.
                        _hasEchoCurve = true;
                    }
                }
            }

            if (_cancel.IsCancellationRequested)
            {
                return false;
            }

            // Runs whether or not the read succeeded, so a stale report with this name never
            // survives a run.
            if (File.Exists(_filePathReport))
            {
                File.Delete(_filePathReport);
            }

            if (ok)
            {
                var doc = new ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Documentation();

                // Fills the document from the device model's data, parameters, pages and event
                // lists, using PictureGenerator for images.
                doc.SetEnvironmentDeviceDocumentation(dm.DevData,
                    dm.ParameterList,
                    dm.TransactionList,
                    dm.Context,
                    dm.Dictionary,
                    dm.Pages,
                    dm.ParameterTree,
                    dm.Context.EventListLabels?.GetData() as EventListLabels,
                    dm.Context.EventListEnums?.GetData() as SelectionLists,
                    true,
                    PictureGenerator,
                    PrintSelection.Standard,
                    null,
                    null
                );
                doc.GenerateDocumentation(Comment);

                // Language is stamped after generation and before PDF conversion so that the PDF
                // carries it.
                SetDocuLanguage(doc.Document, dm.Dictionary.CurrentLanguage.ShortName);
                var converter = new PdfGenerator();
                var b = await converter.CreatePdfDocumentAsync(doc.Document, _filePathReport);
            }
            else
            {
                // The alert is posted to the main thread without awaiting it, and the method goes
                // on to return.
                ThreadHelper.BeginInvokeOnMainThread(async () =>
                {
                    await ParentPage.DisplayAlert(_localizer.GetRessource("AuthorB_sId_200715_085230"), _localizer.GetRessource("AuthorC_sId_210910_141357") + "(" + errorInfo + ")", _localizer.GetRessource("5"));
                });
            }

            return true;
        }

        /// <summary>
        /// Posts to the main thread because it is called from the device read and the backup task;
        /// Percent is scaled by 1/100 for the progress value.
        /// </summary>
        private void OnProgress(ProgressInformation obj)
        {
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                _progressInfo.ProgressInformationTitle = obj.Title;
                _progressInfo.ProgressInformationProgressValue = obj.Percent / 100;
            });
        }

        /// <summary>
        /// Updates the LanguageId entry in place, or adds it if missing, so at most one such entry
        /// results; for example, "de" is stored as "DE".
        /// </summary>
        public static void SetDocuLanguage(Navigation documentation, string shortName)
        {
            var dbLang = documentation.DeviceData.FirstOrDefault(i => i.Name == "LanguageId");
            if (dbLang == null)
            {
                documentation.DeviceData.Add(new ElementResult("LanguageId", "LanguageId", shortName.ToUpper()));
            }
            else
            {
                dbLang.Value = shortName.ToUpper();
            }
        }

        /// <summary>
        /// Reset first so that, of the viewer-close callback and the report upload callback, the
        /// first only sets the flag and the second deletes the report.
        /// </summary>
        public async Task FinishWizardAsync()
        {
            _documentCanBeDeleted = false;
            await Ioc.Current.GetInstance<IFileManager>().OpenPdfFileAsync(
                _filePathReport, Path.GetFileName(_filePathReport),
                _localizer.GetRessource("Kopf_sId_171018_229") + " " + _serialNumberAscii, () =>
                {
                    if (_documentCanBeDeleted)
                    {
                        File.Delete(_filePathReport);
                    }
                    else
                    {
                        _documentCanBeDeleted = true;
                    }
                });

            _documentationService.StartDataSystemUpload(Path.GetFileName(_filePathReport), _filePathReport, (t) =>
            {
                if (_documentCanBeDeleted)
                {
                    File.Delete(_filePathReport);
                }
                else
                {
                    _documentCanBeDeleted = true;
                }
            });

            // Each companion file is deleted right after its own upload callback, since nothing
            // else uses it.
            if (_hasPeakIndicators)
            {
                _documentationService.StartDataSystemUpload(Path.GetFileName(_filePathPeakIndicators),
                    _filePathPeakIndicators, (t) => { File.Delete(_filePathPeakIndicators); });
            }

            if (_hasEchoCurve)
            {
                _documentationService.StartDataSystemUpload(Path.GetFileName(_filePathEchoCurve),
                    _filePathEchoCurve, (t) => { File.Delete(_filePathEchoCurve); });
            }
        }

        /// <summary>
        /// The platform-specific arrow is used only for the default environment type; every other
        /// environment gets the iOS variant.
        /// </summary>
        public ImageSource GetLeftImageSource()
        {
            if (Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.EnvironmentType == default(EnvironmentType))
            {
                return DtmPicturesLib.GetImage(Device.RuntimePlatform == "iOS" ? "Misc.ArrowLeftDarkIos.png" : "Misc.ArrowLeftDark.png");
            }
            return DtmPicturesLib.GetImage("Misc.ArrowLeftDarkIos.png");
        }

        /// <summary>
        /// Same rule as the left image: the platform choice applies only to the default environment
        /// type.
        /// </summary>
        public ImageSource GetRightImageSource()
        {
            if (Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.EnvironmentType == default(EnvironmentType))
            {
                return DtmPicturesLib.GetImage(Device.RuntimePlatform == "iOS" ? "Misc.ArrowRightDarkIos.png" : "Misc.ArrowRightDark.png");
            }
            return DtmPicturesLib.GetImage("Misc.ArrowRightDarkIos.png");
        }

        /// <summary>
        /// SetProperty raises change notification so bound views update.
        /// </summary>
        public bool RightImageIsVisible
        {
            set => SetProperty(ref _rightImageIsVisible, value);
            get => _rightImageIsVisible;
        }

        /// <summary>
        /// A plain auto-property, so changes to it raise no notification.
        /// </summary>
        public bool RightButtonIsEnabled { get; set; }

        public bool LeftImageIsVisible
        {
            set => SetProperty(ref _leftImageIsVisible, value);
            get => _leftImageIsVisible;
        }

        public string RightLabel
        {
            set => SetProperty(ref _rightLabel, value);
            get => _rightLabel;
        }

        public string LeftLabel
        {
            set => SetProperty(ref _leftLabel, value);
            get => _leftLabel;
        }

        /// <summary>
        /// Not assigned in this class; callers must set these commands.
        /// </summary>
        public ICommand RightCommand { get; set; }
        public ICommand LeftCommand { get; set; }

        public bool RightIsActive
        {
            set => SetProperty(ref _rightIsActive, value);
            get => _rightIsActive;
        }

        public bool LeftIsActive
        {
            set => SetProperty(ref _leftIsActive, value);
            get => _leftIsActive;
        }
    }
}
