/*
 * Lets the user attach photos and videos by choosing, from an action sheet, whether to capture or
 * pick media through the MediaPicker from Xamarin.Essentials. Each result is read fully into
 * memory as a MediaPickerResult and added to the observable Files collection unless a file of the
 * same name is already there. Changes to Files drive HasAttachments and AttachmentCount, which
 * raise notifications through SetProperty so the control's own markup, with BindingContext set to
 * the control itself, can update. ShowDetailsCommand pushes MediaPickerDetailPage with the same
 * collection onto the nearest ancestor page's navigation. Both commands find that page by walking
 * the Parent chain.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.ViewModelBase;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.View.Core.ZalvarenControls.Form
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MediaPickerControl : StackLayout, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds one attachment's full bytes and file name; both are set once in the constructor.
        /// </summary>
        public sealed class MediaPickerResult
        {
            public MediaPickerResult(byte[] bytes, string fileName)
            {
                FileContent = bytes;
                FileName = fileName;
            }

            public string FileName { get; }

            /// <summary>
            /// Each read builds a new ImageSource whose factory opens a fresh MemoryStream over
            /// FileContent, so the image can be loaded again without reusing a consumed stream.
            /// </summary>
            public ImageSource ImageSource => ImageSource.FromStream(() => new MemoryStream(FileContent));

            public byte[] FileContent { get; }


        }

        private readonly ILocalizationManager _localizationManager;
        /// <summary>
        /// Get-only, so the collection instance stays the same one whose CollectionChanged handler
        /// the constructor attaches.
        /// </summary>
        public ObservableCollection<MediaPickerResult> Files { get; } = new ObservableCollection<MediaPickerResult>();

        public MediaPickerControl()
        {
            InitializeComponent();

            // Resolved from the IoC container during construction, so ILocalizationManager must be
            // registered before this control is created.
            _localizationManager = Ioc.Current.GetInstance<ILocalizationManager>();
            NavigationPage.SetBackButtonTitle(this, _localizationManager.GetRessource("5349"));

            // Makes the markup bind to this control's own commands and properties, replacing any
            // binding context inherited from a parent.
            BindingContext = this;

            // Keeps the summary in step with the collection: adding the first file gives
            // HasAttachments true and AttachmentCount "1", and clearing gives false and "0".
            Files.CollectionChanged += (sender, args) =>
            {
                HasAttachments = Files.Any();
                AttachmentCount = Files.Count.ToString();
            };
        }

        private string _attachmentCount;
        public string AttachmentCount
        {
            get => _attachmentCount;
            set => SetProperty(ref _attachmentCount, value);
        }

        private string _attachmentDescription;
        public string AttachmentDescription
        {
            get => _attachmentDescription;
            set => SetProperty(ref _attachmentDescription, value);
        }

        private bool _hasAttachments;
        public bool HasAttachments
        {
            get => _hasAttachments;
            set => SetProperty(ref _hasAttachments, value);
        }

        /// <summary>
        /// Each read of these properties returns a new Command wrapping the handler.
        /// </summary>
        public ICommand PickMediaCommand => new Command(OnPickMedia);
        public ICommand ShowDetailsCommand => new Command(OnShowDetails);

        /// <summary>
        /// Hides the inherited event; OnPropertyChanged below raises both.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Recurses up the Parent chain and returns the first Page; e.g. an entry in a Grid in a
        /// ContentPage yields the ContentPage. Returns null when no ancestor is a Page, such as
        /// before the control is placed on a page.
        /// </summary>
        internal static Page GetParentPage(Element view)
        {
            if (view.Parent != null)
            {
                if (view.Parent is Page)
                {
                    return view.Parent as Page;
                }
                else
                {
                    return GetParentPage(view.Parent);
                }
            }
            return null;
        }

        private async void OnShowDetails()
        {
            var parentPage = GetParentPage(this);
            await parentPage.Navigation.PushAsync(new MediaPickerDetailPage(Files));
        }

        private async void OnPickMedia()
        {
            var parentPage = GetParentPage(this);
            if (parentPage != null)
            {
                try
                {
                    // Shows a title, a cancel button, no destruction button and four choices; the
                    // returned button text is compared with the same localized strings below, so a
                    // cancel matches no branch.
                    string action = await parentPage.DisplayActionSheet(_localizationManager.GetRessource("UserD_sId_171018_102"), _localizationManager.GetRessource("12"), null, _localizationManager.GetRessource("userA_sId_210108_083336"), _localizationManager.GetRessource("UserC_sId_220706_163533"), _localizationManager.GetRessource("userA_sId_210108_083224"), _localizationManager.GetRessource("UserC_sId_220706_163606"));
                    if (action == _localizationManager.GetRessource("userA_sId_210108_083336"))
                    {
                        // A null result means the user backed out, and nothing is added; each
                        // branch below follows the same pattern with a different MediaPicker call.
                        var file = await MediaPicker.CapturePhotoAsync();

                        if (file != null)
                        {
                            Stream fileData = await file.OpenReadAsync();
                            // The whole file is copied into memory before it is added to Files.
                            var result = new MediaPickerResult(ReadBytes(fileData), file.FileName);
                            AddFile(result);
                        }
                    }
                    else if (action == _localizationManager.GetRessource("userA_sId_210108_083224"))
                    {
                        var file = await MediaPicker.PickPhotoAsync();

                        if (file != null)
                        {
                            Stream fileData = await file.OpenReadAsync();
                            var result = new MediaPickerResult(ReadBytes(fileData), file.FileName);
                            AddFile(result);
                        }
                    }
                    else if (action == _localizationManager.GetRessource("UserC_sId_220706_163533"))
                    {
                        var file = await MediaPicker.CaptureVideoAsync();

                        if (file != null)
                        {
                            Stream fileData = await file.OpenReadAsync();
                            var result = new MediaPickerResult(ReadBytes(fileData), file.FileName);
                            AddFile(result);
                        }
                    }
                    else if (action == _localizationManager.GetRessource("UserC_sId_220706_163606"))
                    {
                        var file = await MediaPicker.PickVideoAsync();

                        if (file != null)
                        {
                            Stream fileData = await file.OpenReadAsync();
                            var result = new MediaPickerResult(ReadBytes(fileData), file.FileName);
                            AddFile(result);
                        }
                    }
                }
                catch (FeatureNotSupportedException)
                {
                    // Missing device support and denied permissions each get an alert on the
                    // parent page; any other exception is only written to the console.
                    await parentPage.DisplayAlert(_localizationManager.GetRessource("userB_sId_120110_075833"), _localizationManager.GetRessource("UserC_sId_230308_095900"), _localizationManager.GetRessource("5")).ConfigureAwait(false);
                }
                catch (PermissionException)
                {
                    await parentPage.DisplayAlert(_localizationManager.GetRessource("UserC_sId_180427_153427"), _localizationManager.GetRessource("userc_sId_230309_081749"), _localizationManager.GetRessource("5")).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("CapturePhotoAsync THREW: " + ex.Message);
                }
            }
        }

        private void AddFile(MediaPickerResult result)
        {
            // Duplicates are judged by file name with case-sensitive ordinal comparison: picking
            // "IMG_1.jpg" twice keeps one entry, while "img_1.jpg" would be added separately.
            if (result != null && !Files.Any(x => x.FileName.Equals(result.FileName)))
            {
                Files.Add(result);
            }
        }

        private static byte[] ReadBytes(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Copies from the stream's current position to its end.
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Returns false without any notification when the value is unchanged, as judged by the
        /// static Equals, which also handles nulls. Otherwise stores the value, notifies, and
        /// through reflection also notifies each name listed in DependentPropertiesAttribute on
        /// that property, skipping its own name so it is not raised twice.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            OnPropertyChanged(propertyName);

            var runtimeProperty = GetType().GetRuntimeProperty(propertyName);

            // A name that is not a runtime property has already been notified, so the method still
            // reports a change.
            if (runtimeProperty == null) return true;

            foreach (var attribute in runtimeProperty.GetCustomAttributes(false).OfType<DependentPropertiesAttribute>())
            {
                if (attribute.Properties == null)
                {
                    continue;
                }

                foreach (var property in attribute.Properties)
                {
                    if (property == propertyName)
                    {
                        continue;
                    }

                    OnPropertyChanged(property);
                }
            }

            return true;
        }

        /// <summary>
        /// Raises the BindableObject notification first, then the hiding event, so both the
        /// Xamarin.Forms binding system and subscribers of the new event hear of each change.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
