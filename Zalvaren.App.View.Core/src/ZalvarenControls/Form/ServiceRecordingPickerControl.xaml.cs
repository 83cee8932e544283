/*
 * A Xamarin.Forms layout that lets the user pick service recordings by tapping either of its two
 * lines, which pushes a selection page onto the nearest enclosing page's navigation stack. That
 * page gets the shared ServiceRecordings collection, the show flag, the initial filter and a
 * callback that, when run, recomputes HasAttachments and AttachmentCount from the collection. The
 * control is its own binding context and announces property changes through both the Forms base
 * notification and its own PropertyChanged event.
 */
using System.Runtime.CompilerServices;
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Zalvaren.App.Core;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.Repository.Proxy;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.Form
{
    public partial class ServiceRecordingPickerControl : StackLayout, INotifyPropertyChanged
    {
        #region Bindable properties

        /// <summary>
        /// Two-way bindable flag, false by default; its value is read at each tap and handed to the
        /// selection page.
        /// </summary>
        public static readonly BindableProperty ShowServiceRecordingProperty = BindableProperty.Create(nameof(ShowServiceRecording), typeof(bool), typeof(ServiceRecordingPickerControl), false, BindingMode.TwoWay);

        public bool ShowServiceRecording
        {
            get { return (bool)GetValue(ShowServiceRecordingProperty); }
            set { SetValue(ShowServiceRecordingProperty, value); }
        }

        /// <summary>
        /// Two-way bindable filter text, null by default; read at each tap and passed to the
        /// selection page.
        /// </summary>
        public static readonly BindableProperty InitialFilterProperty = BindableProperty.Create(nameof(InitialFilter), typeof(string), typeof(ServiceRecordingPickerControl), null, BindingMode.TwoWay);

        public string InitialFilter
        {
            get { return (string)GetValue(InitialFilterProperty); }
            set { SetValue(InitialFilterProperty, value); }
        }

        /// <summary>
        /// The same instance is given to the selection page, and the refresh callback counts this
        /// collection.
        /// </summary>
        public ObservableCollection<string> ServiceRecordings { get; } = new ObservableCollection<string>();

        #endregion

        public ServiceRecordingPickerControl()
        {
            InitializeComponent();
            // Resolved from the container here because the next line needs it.
            _localizationManager = Ioc.Current.GetInstance<ILocalizationManager>();
            NavigationPage.SetBackButtonTitle(this, _localizationManager.GetRessource("5349"));

            // Lets the XAML bindings resolve against this control's own properties, such as
            // AttachmentCount.
            BindingContext = this;

            //tap gestures
            FirstLine.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () => await OnPickServiceRecording())
            });

            SecondLine.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () => await OnPickServiceRecording())
            });
            

            // Set explicitly so this line keeps binding to the control even if the control's own
            // context is later replaced.
            SecondLine.BindingContext = this;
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
        private readonly ILocalizationManager _localizationManager;

        /// <summary>
        /// Walks up the Parent chain recursively, without checking the view itself, and returns the
        /// first Page found; for example, control → Grid → ContentPage returns the ContentPage. It
        /// returns null when the root is reached with no Page.
        /// </summary>
        internal static Page GetParentPage(Element view)
        {
            if (view.Parent is not null)
                return view.Parent is Page ? view.Parent as Page : GetParentPage(view.Parent);
            else 
                return null;
        }

        private async Task OnPickServiceRecording()
        {
            Page parentPage = GetParentPage(this);

            // A tap before the control is attached to a page does nothing.
            if (parentPage is not null)
            {
                await parentPage.Navigation.PushAsync(new ServiceRecordingsSelectionPage(ServiceRecordings, ShowServiceRecording,InitialFilter,() =>
                {
                    // For example, three recordings give HasAttachments true and AttachmentCount
                    // "3".
                    HasAttachments = ServiceRecordings.Any();
                    AttachmentCount = ServiceRecordings.Count.ToString();
                }));
            }
        }


        #region 

        /// <summary>
        /// Returns false without notifying when Object.Equals finds the values equal, which also
        /// handles nulls. Dependent properties are updated before the new value is stored.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] String propertyName = null)
        {
            if (Object.Equals(storage, value))
                return false;

            //special convention: if propertyName end with "IsValid" you may not need to update dependent properties
            if (!propertyName.EndsWith("IsValid"))
            {
                this.UpdateDependentProperties(propertyName);
            }

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Property changed event handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// raises the property changed event.
        /// </summary>
        /// <param name="propertyName">the changed property</param>
        protected override void OnPropertyChanged([CallerMemberName] String propertyName = null)
        {
            // Raises the base notification and then this class's own event, so listeners on either
            // one see the change.
            base.OnPropertyChanged(propertyName);
            // Copied to a local so the null check and the invoke use the same delegate.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
