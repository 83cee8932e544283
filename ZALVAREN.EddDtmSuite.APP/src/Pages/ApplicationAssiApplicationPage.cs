/*
 * Shows a Xamarin.Forms view whose layout is rebuilt whenever the view model raises
 * CreateViewForUiElements. The constructor casts the model and controller, initializes the view
 * model with the controller and installs the rebuild handler. Initialize then routes the view
 * model's info messages to the controller's message box and asks the view model to set up its UI
 * elements. Device reads run the view model's read on a thread-pool task.
 */
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    public class ApplicationAssiApplicationPage : ContentView, IPageView
    {
        private ApplicationAssiApplicationViewModel _viewModel;
        private IMessageBox _messagebox;
        private StackLayout _container;
        public ApplicationAssiApplicationPage(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            VerticalOptions = LayoutOptions.FillAndExpand;
            // The model must be an ApplicationAssiApplicationViewModel; otherwise the cast yields
            // null and the Initialize call on the next line throws.
            _viewModel = model as ApplicationAssiApplicationViewModel;
            _viewModel.Initialize(parametrizationViewController);
            // The controller should also implement IMessageBox; otherwise this stays null and any
            // info message forwarded in Initialize throws.
            _messagebox = parametrizationViewController as IMessageBox;
            _container = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };


            UiElementFactory uiFactory = new UiElementFactory();

            // Clearing first makes each raise replace the children rather than append a second
            // copy.
            _viewModel.CreateViewForUiElements += () =>
            {
                _container.Children.Clear();
                _container.Children.Add(new BoxView { HeightRequest = 1, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = ZalvarenColors.DefaultBackgroundColor, Margin = new Thickness(4, 10, 4, 0) });
                _container.Children.Add(uiFactory.CreateElement(_viewModel.UieApp, null));
                _container.Children.Add(new BoxView { HeightRequest = 1, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = ZalvarenColors.DefaultBackgroundColor, Margin = new Thickness(4, 0, 4, 10) });

                Label appInfoLabel = new Label { Text = _viewModel.AppInfoLabel, Margin = 4, FontSize = AppConstants.ParameterValueFontSize, TextColor = ZalvarenColors.TextGreyColor, BindingContext = _viewModel };
                appInfoLabel.SetBinding(IsVisibleProperty, "HasAppInfo");
                _container.Children.Add(appInfoLabel);
                GridListView glv = new GridListView { Padding = 4, BindingContext = _viewModel};
                glv.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                glv.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                glv.SetBinding(GridListView.ItemSourceProperty, "AppInfoList");

                // The Text binding below replaces this initial AppInfoLabel text with
                // ConflictNoteText.
                Label conflictNoteLabel = new Label { Text = _viewModel.AppInfoLabel, Margin = new Thickness(4, 8, 4, 4), FontSize = AppConstants.ParameterValueFontSize, TextColor = ZalvarenColors.TextGreyColor, BindingContext = _viewModel };
                conflictNoteLabel.SetBinding(IsVisibleProperty, "IsConflictNoteVisible");
                conflictNoteLabel.SetBinding(Label.TextProperty, "ConflictNoteText");
                _container.Children.Add(conflictNoteLabel);

                Label noteLabel = new Label { Text = _viewModel.AppInfoLabel, Margin = new Thickness(4, 8, 4, 4), FontSize = AppConstants.ParameterValueFontSize, TextColor = ZalvarenColors.TextGreyColor , BindingContext = _viewModel};
                noteLabel.SetBinding(IsVisibleProperty, "IsNoteVisible");
                noteLabel.SetBinding(Label.TextProperty, "NoteText");                
                _container.Children.Add(noteLabel);
                // The grid is built earlier but added last, so it sits below the note labels,
                // giving the order separator, element, separator, info label, conflict note, note,
                // grid.
                _container.Children.Add(glv);
            };


            Content = _container;
        }

        public void Initialize()
        {
            // The lambda reads _messagebox only when a message is shown.
            _viewModel.InfoMessage = (t, m) => _messagebox.InfoMessage(t, m);
            _viewModel.InitializeUiElements();
        }

        /// <summary>
        /// These lifecycle members do nothing for this page.
        /// </summary>
        public void OnCancel()
        {
        }

        public void OnResume()
        {
        }

        public void PrepareToRelease()
        {
        }

        public async System.Threading.Tasks.Task ReadDataFromDevice()
        {
            // Task.Run keeps the read off the calling thread, and awaiting it lets the caller see
            // completion and any exception.
            await System.Threading.Tasks.Task.Run(() => _viewModel.ReadDataFromDevice());
        }

        public void Refresh()
        {
        }

        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
        }

        public void StartCommunication()
        {
        }
    }
}
