/*
 * Drives the Swing proof test wizard. WizardPages fixes the order of ten pages, and GetWizardPage
 * moves through them, skipping the sequence page that was not chosen. On arrival at a page it runs
 * that page's OnAppearing hook, then re-checks the buttons. The answer fields start out null; the
 * option rows and cycling answer commands fill them, and each change reruns UpdateWizardButtons,
 * which enables the next button once IsPageAnswered accepts the current page. The result page
 * derives the overall result from AllAnswersPassed unless the user has set it. Document downloads
 * go through a SerialNumberDetailViewModel, and photos go to the cache folder, where they can be
 * rotated in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.SerialNumberSearch.View.View.ProofTestAssistantPages;
using Zalvaren.App.View.Core.Helpers;
using ProtectionMode = Zalvaren.App.SerialNumberSearch.View.ViewModel.OperatingMode;

namespace Zalvaren.App.SerialNumberSearch.View.ViewModel
{
    /// <summary>
    /// State of the proof test assistant: its pages in order, the answers given on them and the
    /// result they lead to. A yes/no row cycles its answer on each tap (yes, no, yes, ...); the
    /// next button is active once the current page is answered.
    /// </summary>
    public class ProofTestAssistantViewModel : ViewModelBase, IWizardButtonsViewModel, ISerialNumberDetailViewModel
    {
        /// <summary>
        /// Serve as option Ids in TestTypeList and as the stored _testType.
        /// UseDeviceSuppliesCurrentThreeStages compares _testType against TestTypeSil.
        /// </summary>
        private const string TestTypeSil = "SIL";
        private const string TestTypeWhg = "WHG";
        /// <summary>
        /// Stored in _testSequence on selection. IsPageInUse and AllAnswersPassed compare against
        /// them to pick sequence page one or two.
        /// </summary>
        private const string TestSequence1 = "1";
        private const string TestSequence2 = "2";

        /// <summary>
        /// DensityRangeChoiceCommand steps through these in order and wraps back to the first after
        /// the last.
        /// </summary>
        private static readonly string[] DensityRanges = { "> 0.7 g/cm³", "> 0.5 g/cm³" };

        private readonly ILocalizationManager _localizer;
        /// <summary>
        /// The detail page's view model. It performs the downloads and owns IsDownloading, which
        /// this class only forwards.
        /// </summary>
        private readonly SerialNumberDetailViewModel _documents;
        private readonly TestSequencePage _testSequencePage;
        private readonly TestSequenceType1 _testSequenceType1;
        private readonly TestSequenceType2 _testSequenceType2;

        private ContentView _currentPage;
        private bool _rightIsActive;
        private bool _leftIsActive;
        private bool _leftImageIsVisible;
        private ProtectionMode _operatingMode;
        private int _densityRangeIndex;
        private string _deviceTag;
        private string _testType;
        private string _testSequence;
        /// <summary>
        /// In these answer fields, null means not yet answered. IsPageAnswered requires HasValue,
        /// and AllAnswersPassed counts null as a failed check.
        /// </summary>
        private bool? _connectionCableAndDeviceUndamaged;
        private bool? _sealsUndamaged;
        private bool? _outputSignalAfterRestartCorrespondsToLevel;
        private bool? _deviceSuppliesCurrentThreeStages;
        private bool? _outputSignalChangesState;
        private bool? _proofTestSuccessful;
        /// <summary>
        /// Set by the first tap on the result answer. From then on the result page no longer
        /// overwrites _proofTestSuccessful with the derived result.
        /// </summary>
        private bool _proofTestSuccessfulChosen;
        private string _proofTestLocation;
        private string _userName;
        private string _remarks;
        /// <summary>
        /// Null until a photo has been taken. The label and the rotation both read this path.
        /// </summary>
        private string _measuringPointPhotoPath;
        private ImageSource _measuringPointPhoto;
        private bool _isRotatingPhoto;

        public ProofTestAssistantViewModel(ContentPage parentPage, string serialNumber, SerialNumberInfoSwing serialNumberInfo,
                                           List<SerialNumberFeatureInformation> serialNumberFeatureInfo)
        {
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            ParentPage = parentPage;
            SerialNumber = serialNumber;
            DeviceToTest = serialNumberInfo;
            FlatDocuments = serialNumberInfo.FlatDocuments;
            _deviceTag = serialNumberInfo.Tag;

            // The documents of the information page download as on the detail page.
            _documents = Ioc.Current.GetInstance<SerialNumberDetailViewModel>().Init(serialNumber, serialNumberInfo, serialNumberFeatureInfo);
            // Relays the download flag by name, so views bound to IsDownloading here update when
            // the detail view model changes it.
            _documents.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(IsDownloading))
                {
                    OnPropertyChanged(nameof(IsDownloading));
                }
            };

            LeftLabel = _localizer.GetRessource("5349");
            RightLabel = _localizer.GetRessource("6186");

            // Picking either option only re-checks the buttons. The device information page counts
            // as answered only while the "yes" option is selected.
            SerialNumbersMatchingOptions = CreateOptions(id => UpdateWizardButtons(), ("yes", "2", true), ("no", "3", true));
            // Only the tests the device is approved for can be chosen; the first of them is preset.
            TestTypeList = CreateOptions(id => TestType = id, (TestTypeSil, "sId_46", DeviceToTest.IsSil), (TestTypeWhg, "6179", DeviceToTest.IsWhg));
            // If the device is approved for neither test, nothing is preset. _testType stays null
            // and the next button stays inactive on the test type page.
            var preset = TestTypeList.FirstOrDefault(o => o.IsEnabled);
            // This runs before WizardPages and _currentPage exist. UpdateWizardButtons copes with
            // that, and its result is recomputed at the end of the constructor.
            preset?.SelectCommand.Execute(null);
            // The sequence choice only stores the id. IsPageInUse reads it when the wizard next
            // moves.
            TestSequenceList = CreateOptions(id => _testSequence = id, (TestSequence1, "smitha_sId_201216_091859", true), (TestSequence2, "doej_sId_201216_092326", true));

            OperatingModeChoiceCommand = new Command(() =>
            {
                // Overfill becomes dry run, and any other mode becomes overfill. Both views of the
                // mode are refreshed, and the settings page can become answered.
                _operatingMode = _operatingMode == ProtectionMode.OverfillingProtection ? ProtectionMode.DryRunProtection : ProtectionMode.OverfillingProtection;
                OnPropertyChanged(nameof(OperatingMode));
                UpdateWizardButtons();
            });
            DensityRangeChoiceCommand = new Command(() =>
            {
                // With two ranges the index alternates 0, 1, 0, and so on.
                _densityRangeIndex = (_densityRangeIndex + 1) % DensityRanges.Length;
                OnPropertyChanged(nameof(DensityRange));
            });
            // Stores the prompt's text. A cancelled prompt keeps the current tag, because
            // AskTextAsync then returns it.
            DeviceTagInputCommand = new Command(async () => DeviceTag = await AskTextAsync("userc_sId_151127_105324", DeviceTag));
            ConnectionCableAndDeviceUndamagedCommand = AnswerCommand(() => _connectionCableAndDeviceUndamaged, v => _connectionCableAndDeviceUndamaged = v, nameof(ConnectionCableAndDeviceUndamaged));
            SealsUndamagedCommand = AnswerCommand(() => _sealsUndamaged, v => _sealsUndamaged = v, nameof(SealsUndamaged));
            OutputSignalAfterRestartCorrespondsToLevelCommand = AnswerCommand(() => _outputSignalAfterRestartCorrespondsToLevel, v => _outputSignalAfterRestartCorrespondsToLevel = v,
                                                                              nameof(OutputSignalAfterRestartCorrespondsToLevel));
            DeviceSuppliesCurrentThreeStagesCommand = AnswerCommand(() => _deviceSuppliesCurrentThreeStages, v => _deviceSuppliesCurrentThreeStages = v, nameof(DeviceSuppliesCurrentThreeStages));
            OutputSignalChangesStateCommand = AnswerCommand(() => _outputSignalChangesState, v => _outputSignalChangesState = v, nameof(OutputSignalChangesState));
            ProofTestSuccessfulCommand = AnswerCommand(() => _proofTestSuccessful, v =>
            {
                _proofTestSuccessful = v;
                // Marks the result as the user's own choice, so the result page stops deriving it.
                _proofTestSuccessfulChosen = true;
            }, nameof(ProofTestSuccessful));
            ProofTestLocationCommand = new Command(async () => ProofTestLocation = await AskTextAsync("dev_sId_201218_102403", ProofTestLocation));
            UserNameCommand = new Command(async () => UserName = await AskTextAsync("dev_sId_201218_104254", UserName));
            MeasuringPointPhotoCommand = new Command(async () => await TakeMeasuringPointPhotoAsync());
            RotatePhotoCommand = new Command(async () => await RotateMeasuringPointPhotoAsync());

            _testSequencePage = new TestSequencePage(this);
            _testSequenceType1 = new TestSequenceType1(this);
            _testSequenceType2 = new TestSequenceType2(this);
            var resultPage = new ResultPage(this);

            // The sequence choice is built when its page is shown.
            _testSequencePage.OnAppearing = _testSequencePage.SetTestSequenceChoice;
            // These properties depend on _testType, but the TestType setter raises only
            // InformationTestType. They are refreshed here so the page shows the current test
            // type.
            _testSequenceType1.OnAppearing = () =>
            {
                OnPropertyChanged(nameof(UseDeviceSuppliesCurrentThreeStages));
                OnPropertyChanged(nameof(UseOutputSignalAfterRestartCorrespondsToLevel));
                OnPropertyChanged(nameof(TestSequence1Information));
            };
            // The operation text depends on the operating mode, which may have changed since the
            // page was last shown.
            _testSequenceType2.OnAppearing = () => OnPropertyChanged(nameof(TestSequenceOperationText));
            // Unless the user has set it, the result follows the answers given.
            resultPage.OnAppearing = () =>
            {
                if (!_proofTestSuccessfulChosen)
                {
                    // For example, all checks yes gives true, while one no or one unanswered check
                    // gives false.
                    _proofTestSuccessful = AllAnswersPassed;
                    OnPropertyChanged(nameof(ProofTestSuccessful));
                }
            };

            // The order here is the wizard's order. GetWizardPage steps by index through it and
            // skips only the two sequence type pages.
            WizardPages = new List<ContentView>
            {
                new DeviceInformationWizardPage(this),
                new DeviceSettingsWizardPage(this),
                new SecurityAdviceWizardPage(this),
                new TestTypeWizardPage(this),
                new InformationWizardPage(this),
                new VisualInspectionPage(this),
                _testSequencePage,
                _testSequenceType1,
                _testSequenceType2,
                resultPage
            };

            _currentPage = WizardPages[0];
            // On the first page the back button is off, and next stays off until "yes" is selected
            // in the serial number match.
            UpdateWizardButtons();
        }

        #region Wizard

        public ContentPage ParentPage { get; }

        public List<ContentView> WizardPages { get; }

        /// <summary>
        /// Index of the next page in the given direction, skipping the test sequence page that was
        /// not chosen; -1 going forward from the last page, 0 going back from the first.
        /// </summary>
        public int GetWizardPage(WizardNavigationDirection direction, ContentView currentPage)
        {
            var step = direction == WizardNavigationDirection.Forward ? 1 : -1;
            var index = WizardPages.IndexOf(currentPage) + step;
            // Only the two sequence type pages can be skipped. With sequence 2 chosen, going
            // forward from the sequence page at index 6 passes index 7 and lands on 8. If no
            // sequence is chosen, both are skipped and index 9 follows.
            while (index >= 0 && index < WizardPages.Count && !IsPageInUse(WizardPages[index]))
            {
                index += step;
            }

            // Going forward past the last page returns -1 and leaves _currentPage as it was.
            if (index >= WizardPages.Count)
            {
                return -1;
            }

            // Going back from the first page gives -1, which is clamped to 0, so the first page is
            // shown again.
            index = Math.Max(index, 0);
            _currentPage = WizardPages[index];
            (_currentPage as IProofTestWizardAdditionalActions)?.OnAppearing?.Invoke();
            UpdateWizardButtons();
            return index;
        }

        /// <summary>
        /// Closes the assistant.
        /// </summary>
        public async Task FinishWizardAsync()
        {
            await ParentPage.Navigation.PopAsync();
        }

        private bool IsPageInUse(ContentView page)
        {
            // Each sequence type page is used only when its sequence is the chosen one.
            if (page == _testSequenceType1)
            {
                return _testSequence == TestSequence1;
            }

            if (page == _testSequenceType2)
            {
                return _testSequence == TestSequence2;
            }

            return true;
        }

        private bool IsPageAnswered(ContentView page)
        {
            switch (page)
            {
                case DeviceInformationWizardPage _:
                    return SerialNumbersMatchingOptions.Any(o => o.Id == "yes" && o.IsSelected);
                case DeviceSettingsWizardPage _:
                    return _operatingMode != ProtectionMode.Undefined;
                case TestTypeWizardPage _:
                    return _testType != null;
                case VisualInspectionPage _:
                    return _connectionCableAndDeviceUndamaged.HasValue && _sealsUndamaged.HasValue;
                case TestSequencePage _:
                    return _testSequence != null;
                case TestSequenceType1 _:
                    // Sequence 1 needs the restart check that belongs to the test type, the three
                    // current stages for SIL or the level match otherwise, as well as the output
                    // signal change.
                    return (UseDeviceSuppliesCurrentThreeStages ? _deviceSuppliesCurrentThreeStages : _outputSignalAfterRestartCorrespondsToLevel).HasValue
                           && _outputSignalChangesState.HasValue;
                case TestSequenceType2 _:
                    return _outputSignalChangesState.HasValue;
                default:
                    return true;
            }
        }

        private void UpdateWizardButtons()
        {
            // WizardPages is null while the constructor's preset selection runs, so the index then
            // counts as 0.
            var index = WizardPages?.IndexOf(_currentPage) ?? 0;
            LeftIsActive = index > 0;
            LeftImageIsVisible = index > 0;
            // Before any page exists, next counts as active. Afterwards it follows whether the
            // current page is answered, and pages with no case in IsPageAnswered always count as
            // answered.
            RightIsActive = _currentPage == null || IsPageAnswered(_currentPage);
        }

        #endregion

        #region Device information and settings

        public string SerialNumber { get; }

        public SerialNumberInfoSwing DeviceToTest { get; }

        public OptionData[] SerialNumbersMatchingOptions { get; }

        /// <summary>
        /// Null until a mode has been chosen with OperatingModeChoiceCommand.
        /// </summary>
        public string OperatingMode =>
            _operatingMode == ProtectionMode.OverfillingProtection ? _localizer.GetRessourceToDo("Overfill protection")
            : _operatingMode == ProtectionMode.DryRunProtection ? _localizer.GetRessourceToDo("Dry run protection")
            : null;

        public string DensityRange => DensityRanges[_densityRangeIndex];

        public string DeviceTag
        {
            set => SetProperty(ref _deviceTag, value);
            get => _deviceTag;
        }

        public ICommand OperatingModeChoiceCommand { get; }
        public ICommand DensityRangeChoiceCommand { get; }
        public ICommand DeviceTagInputCommand { get; }

        #endregion

        #region Test type and information

        public OptionData[] TestTypeList { get; }

        /// <summary>
        /// The label of the chosen test type.
        /// </summary>
        public string InformationTestType => TestTypeList?.FirstOrDefault(o => o.Id == _testType)?.LabelText;

        /// <summary>
        /// Has a setter only, used by the test type options. It refreshes the label shown on the
        /// information page.
        /// </summary>
        private string TestType
        {
            set
            {
                _testType = value;
                OnPropertyChanged(nameof(InformationTestType));
            }
        }

        public List<FlatDocument> FlatDocuments { get; }

        public FlatDocument SelectedFlatDocument { get; set; }

        /// <summary>
        /// Reads and writes go straight to the detail view model's flag. Its change notification
        /// arrives through the relay set up in the constructor.
        /// </summary>
        public bool IsDownloading
        {
            set => _documents.IsDownloading = value;
            get => _documents.IsDownloading;
        }

        public ICommand DownloadCancelCommand => _documents.DownloadCancelCommand;

        public Task DownloadDocumentAsync(string documentType, string documentName, string documentId, string serialNumber, int? productId,
                                          Action<string> filePath) =>
            _documents.DownloadDocumentAsync(documentType, documentName, documentId, serialNumber, productId, filePath);

        #endregion

        #region Visual inspection and test sequences

        public string ConnectionCableAndDeviceUndamaged => YesNo(_connectionCableAndDeviceUndamaged);
        public string SealsUndamaged => YesNo(_sealsUndamaged);

        public ICommand ConnectionCableAndDeviceUndamagedCommand { get; }
        public ICommand SealsUndamagedCommand { get; }

        public OptionData[] TestSequenceList { get; }

        /// <summary>
        /// The SIL test checks the three current stages after the restart, the WHG test that the
        /// output signal after the restart corresponds to the level.
        /// </summary>
        public bool UseDeviceSuppliesCurrentThreeStages => _testType == TestTypeSil;
        /// <summary>
        /// True for WHG and also while no test type is chosen.
        /// </summary>
        public bool UseOutputSignalAfterRestartCorrespondsToLevel => !UseDeviceSuppliesCurrentThreeStages;

        public string TestSequence1Information =>
            UseDeviceSuppliesCurrentThreeStages
                ? _localizer.GetRessourceToDo("Restart the device and watch the output current run through its three stages.")
                : _localizer.GetRessourceToDo("Restart the device and compare the output signal with the level.");

        public string TestSequenceOperationText =>
            _operatingMode == ProtectionMode.DryRunProtection
                ? _localizer.GetRessourceToDo("Lower the level below the switch point or take the sensor out of the medium.")
                : _localizer.GetRessourceToDo("Raise the level above the switch point or immerse the sensor in the medium.");

        public string OutputSignalAfterRestartCorrespondsToLevel => YesNo(_outputSignalAfterRestartCorrespondsToLevel);
        public string DeviceSuppliesCurrentThreeStages => YesNo(_deviceSuppliesCurrentThreeStages);
        public string OutputSignalChangesState => YesNo(_outputSignalChangesState);

        public ICommand OutputSignalAfterRestartCorrespondsToLevelCommand { get; }
        public ICommand DeviceSuppliesCurrentThreeStagesCommand { get; }
        public ICommand OutputSignalChangesStateCommand { get; }

        #endregion

        #region Result

        public string ProofTestSuccessful => YesNo(_proofTestSuccessful);

        /// <summary>
        /// True when every check of the chosen test sequence and of the visual inspection passed.
        /// </summary>
        private bool AllAnswersPassed
        {
            get
            {
                // The visual inspection and output signal change checks apply to every sequence.
                var answers = new List<bool?> { _connectionCableAndDeviceUndamaged, _sealsUndamaged, _outputSignalChangesState };
                if (_testSequence == TestSequence1)
                {
                    // Sequence 1 adds its restart check: the three current stages for SIL, the
                    // level match otherwise.
                    answers.Add(UseDeviceSuppliesCurrentThreeStages ? _deviceSuppliesCurrentThreeStages : _outputSignalAfterRestartCorrespondsToLevel);
                }

                // For example, sequence 2 with cable yes, seals yes and signal change yes gives
                // true. Under sequence 1 with SIL, the three stages answer must also be yes.
                return answers.All(a => a == true);
            }
        }

        public string ProofTestLocation
        {
            set => SetProperty(ref _proofTestLocation, value);
            get => _proofTestLocation;
        }

        public string UserName
        {
            set => SetProperty(ref _userName, value);
            get => _userName;
        }

        public string Remarks
        {
            set => SetProperty(ref _remarks, value);
            get => _remarks;
        }

        public ImageSource MeasuringPointPhoto
        {
            set => SetProperty(ref _measuringPointPhoto, value);
            get => _measuringPointPhoto;
        }

        public string MeasuringPointPhotoLabel =>
            _measuringPointPhotoPath == null ? _localizer.GetRessource("dev_sId_210107_135807") : Path.GetFileName(_measuringPointPhotoPath);

        public bool IsRotatingPhoto
        {
            set => SetProperty(ref _isRotatingPhoto, value);
            get => _isRotatingPhoto;
        }

        public ICommand ProofTestSuccessfulCommand { get; }
        public ICommand ProofTestLocationCommand { get; }
        public ICommand UserNameCommand { get; }
        public ICommand MeasuringPointPhotoCommand { get; }
        public ICommand RotatePhotoCommand { get; }

        /// <summary>
        /// Takes a photo, or picks one where there is no camera, and keeps a copy in the cache
        /// folder; a cancelled or failed photo leaves the current one.
        /// </summary>
        private async Task TakeMeasuringPointPhotoAsync()
        {
            try
            {
                // Devices without a camera fall back to the photo picker. A cancelled capture or
                // pick returns null and leaves the current photo.
                var photo = MediaPicker.IsCaptureSupported ? await MediaPicker.CapturePhotoAsync() : await MediaPicker.PickPhotoAsync();
                if (photo == null)
                {
                    return;
                }

                // The copy is named "ProofTest_" plus the photo's own file name. A later photo
                // with the same name replaces the file.
                var path = Path.Combine(FileSystem.CacheDirectory, "ProofTest_" + Path.GetFileName(photo.FileName));
                // The whole photo stream is copied and the file closed before it is shown, so the
                // display reads complete data.
                using (var source = await photo.OpenReadAsync())
                using (var target = File.Create(path))
                {
                    await source.CopyToAsync(target);
                }

                // The path is stored and the image and label are refreshed only after the copy has
                // succeeded.
                ShowMeasuringPointPhoto(path);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns the photo a quarter turn counterclockwise and stores it over the old file.
        /// </summary>
        private async Task RotateMeasuringPointPhotoAsync()
        {
            var path = _measuringPointPhotoPath;
            // Nothing to rotate before the first photo. A tap while a rotation runs is ignored, so
            // two rotations never write the file at the same time.
            if (path == null || IsRotatingPhoto)
            {
                return;
            }

            IsRotatingPhoto = true;
            // Decoding, drawing and encoding run off the UI thread. The image and label are
            // updated afterwards.
            await Task.Run(() =>
            {
                // The target swaps width and height. A 4000×3000 photo becomes 3000×4000.
                using (var source = SKBitmap.Decode(path))
                using (var rotated = new SKBitmap(source.Height, source.Width))
                {
                    using (var canvas = new SKCanvas(rotated))
                    {
                        // The move plus the -90° turn maps source point (x, y) to (y, width − x).
                        // Source top left lands at bottom left, and source top right lands at top
                        // left.
                        canvas.Translate(0, rotated.Height);
                        canvas.RotateDegrees(-90);
                        canvas.DrawBitmap(source, 0, 0);
                    }

                    // The result is re-encoded as JPEG at quality 100 and written over the
                    // original file, whatever its format was.
                    using (var image = SKImage.FromBitmap(rotated))
                    using (var data = image.Encode(SKEncodedImageFormat.Jpeg, 100))
                    using (var target = File.Create(path))
                    {
                        data.SaveTo(target);
                    }
                }
            });
            ShowMeasuringPointPhoto(path);
            IsRotatingPhoto = false;
        }

        private void ShowMeasuringPointPhoto(string path)
        {
            _measuringPointPhotoPath = path;
            // The stream factory reads the whole file into memory each time it runs. The image
            // therefore shows what is on disk, including after a rotation has overwritten it.
            MeasuringPointPhoto = ImageSource.FromStream(() => new MemoryStream(File.ReadAllBytes(path)));
            OnPropertyChanged(nameof(MeasuringPointPhotoLabel));
        }

        #endregion

        #region Wizard buttons

        public bool RightImageIsVisible => true;

        public bool LeftImageIsVisible
        {
            private set => SetProperty(ref _leftImageIsVisible, value);
            get => _leftImageIsVisible;
        }

        public string RightLabel { get; }

        public string LeftLabel { get; }

        public ICommand RightCommand { get; set; }

        public ICommand LeftCommand { get; set; }

        public bool RightIsActive
        {
            private set => SetProperty(ref _rightIsActive, value);
            get => _rightIsActive;
        }

        public bool LeftIsActive
        {
            private set => SetProperty(ref _leftIsActive, value);
            get => _leftIsActive;
        }

        /// <summary>
        /// WizardButtons draws glyphs, so no image source is given.
        /// </summary>
        public ImageSource GetLeftImageSource() => null;

        public ImageSource GetRightImageSource() => null;

        #endregion

        #region Helpers

        /// <summary>
        /// Unanswered stays null, so the row shows no text. Yes and no use the same label keys as
        /// the serial number match options.
        /// </summary>
        private string YesNo(bool? answer) =>
            answer == null ? null : _localizer.GetRessource(answer.Value ? "2" : "3");

        /// <summary>
        /// Cycles the answer: unanswered or no becomes yes, yes becomes no.
        /// </summary>
        private ICommand AnswerCommand(Func<bool?> get, Action<bool?> set, string propertyName)
        {
            // Besides cycling the answer, each tap refreshes the row's text and re-checks next,
            // since one answer can complete the page.
            return new Command(() =>
            {
                set(get() != true);
                OnPropertyChanged(propertyName);
                UpdateWizardButtons();
            });
        }

        /// <summary>
        /// One option a row, selected alone by its tap; disabled options can't be selected.
        /// </summary>
        private OptionData[] CreateOptions(Action<string> onSelect, params (string Id, string Label, bool IsEnabled)[] items)
        {
            // Labels are looked up once, when the options are built.
            var options = items.Select(i => new OptionData { Id = i.Id, LabelText = _localizer.GetRessource(i.Label), IsEnabled = i.IsEnabled }).ToArray();
            foreach (var option in options)
            {
                option.SelectCommand = new Command(() =>
                {
                    // A tap on a disabled option changes nothing and does not call onSelect.
                    if (!option.IsEnabled)
                    {
                        return;
                    }

                    foreach (var other in options)
                    {
                        // Every option in the row is updated and raises its change, so the
                        // previously selected one is cleared on screen.
                        other.IsSelected = other == option;
                        other.SendPropertyChanged(nameof(OptionData.IsSelected));
                    }

                    // The selection is already shown when onSelect runs. The buttons are
                    // re-checked after it, so they see its effect.
                    onSelect(option.Id);
                    UpdateWizardButtons();
                });
            }

            return options;
        }

        private async Task<string> AskTextAsync(string titleKey, string current)
        {
            // The prompt shows only a title and is prefilled with the current text, or an empty
            // string when there is none.
            var text = await ParentPage.DisplayPromptAsync(_localizer.GetRessource(titleKey), null, _localizer.GetRessource("5"), _localizer.GetRessource("12"),
                                                           initialValue: current ?? string.Empty);
            // A cancelled prompt returns null, so the current value is kept.
            return text ?? current;
        }

        #endregion
    }
}
