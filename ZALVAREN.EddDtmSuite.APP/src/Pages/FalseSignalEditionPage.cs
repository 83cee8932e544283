/*
 * Shows an echo-curve graph above a table of echo entries, with add, edit and delete glyph buttons
 * under them, all driven by a FalseSignalEditionPageViewModel. The view model pushes graph data
 * through its EchoCurveUpdate event and table data through its UpdateTable callback. Each table
 * rebuild swaps the grid's table row and hides the edit and delete buttons until a row is
 * selected. When automatic refresh is on, StartCommunication and OnResume register OnAutoRefresh
 * with the device scheduler under the id "EchoCurve", and PrepareToRelease unregisters it.
 */
using Xamarin.Forms.Xaml;
using ZALVAREN.EddDtmSuite.APP.Model;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Concurrent;
using System;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;
using JalvaVio.App.View.Core;
using ZALVAREN.EddDtmSuite.APP.Pages;
using System.Linq;
using ZALVAREN.APP.ServiceInterface;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    public class FalseSignalEditionPage : ContentView, IPageView
    {
        StackLayout _container;
        FalseSignalEditionPageViewModel _viewModel;
        EchoCurveControlView _echoView;
        DeviceDataModel _deviceModel;
        IMessageBox _messagebox;
        GridTable _table;
        readonly int _idxTable;
        readonly Label _deleteActionButton;
        readonly Label _editActionButton;

        /// <summary>
        /// Closed state is taken from the view model's cancel flag; graph updates and auto refresh
        /// stop once it is set.
        /// </summary>
        private bool IsClosed => _viewModel.IsCancelled;

        public FalseSignalEditionPage(IPageViewModel model,
                                      ISplitViewController parametrizationViewController)
        {
            _messagebox = parametrizationViewController as IMessageBox;
            _deviceModel = DeviceDataModel.DeviceModel;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 0, 0, 4);
            BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;

            _container = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
            Content = _container;

            // The model passed in must be a FalseSignalEditionPageViewModel; any other type yields
            // null here and the next line throws.
            _viewModel = model as FalseSignalEditionPageViewModel;
            _viewModel.Initialize(parametrizationViewController);          
            BindingContext = _viewModel;
            
            _echoView = new EchoCurveControlView(_deviceModel)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            _echoView.Init(_viewModel.SettingsVm);
           
            // Graph updates arriving after the page has been cancelled are dropped before they
            // reach the echo view.
            _viewModel.EchoCurveUpdate += (rq) => { if (IsClosed) return; UpdateGraphic(rq); };
            // The view model calls this with fresh table data; UpdateTable rebuilds the table row
            // and resets the row buttons.
            _viewModel.UpdateTable = (data) => { UpdateTable(data); };

            // edit functionality
            var addButton = new Label { Text = JalvaVioIcon.TableRowAdd, Style = ZalvarenImageStyles.GlyphTableActionStyle };
            addButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.AddCommand});      
            addButton.SetBinding(VisualElement.IsVisibleProperty, "AddIsVisible");

            _deleteActionButton = new Label { Text = JalvaVioIcon.TableRowDelete, Style = ZalvarenImageStyles.GlyphTableActionStyle, IsVisible=false };
            _deleteActionButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.DelCommand });
            _deleteActionButton.SetBinding(VisualElement.IsVisibleProperty, "DelIsVisible");
            _editActionButton = new Label { Text = JalvaVioIcon.TableRowEdit, Style = ZalvarenImageStyles.GlyphTableActionStyle, IsVisible=false };
            _editActionButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.EditCommand });
            _editActionButton.SetBinding(VisualElement.IsVisibleProperty, "EditIsVisible");

            // grid contains echo curve and table below
            _grid = new Grid();
            // Row 1, with auto height, holds the table; row 0 takes the remaining space for the
            // graph, and row 2 holds the action buttons.
            _idxTable = 1;
            var _idxAction = 2;
            _grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        
        
            // first place a placeholder with a minimum height at top of grid
            var placeholderElement = new BoxView { HeightRequest = 300 };
            // The 300-high placeholder shares cell (0,0) with the echo view, so row 0 never
            // shrinks below that height.
            _grid.Children.Add(placeholderElement,0,0);
            _grid.Children.Add(_echoView,0,0);

            var actionButtons = new StackLayout {Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.End, Spacing=10};
            actionButtons.Children.Add(addButton);
            actionButtons.Children.Add(_editActionButton);
            actionButtons.Children.Add(_deleteActionButton);
            // add table later
            _grid.Children.Add(actionButtons,0,_idxAction);

            Content = _grid;
        }

        public bool OnAutoRefresh(CancellationTokenSource cancel)
        {          
            // While a curve upload runs, the job reports false at once, without refreshing.
            if (_viewModel.CurveUploadIsRunning) return false;
            _viewModel.Refresh();
            // store viewport of echo curve
            if (_echoView != null && _echoView.vm != null)
            {
                var set = new EchoCurvePageViewModel.Settings();
                _viewModel.SettingsVm?.GetSettings(set);
                set.ZoomScaleX = _echoView.vm.ZoomScaleX;
                set.ZoomScaleY = _echoView.vm.ZoomScaleY;
                set.ZoomScaleY2 = _echoView.vm.ZoomScaleY2;
                set.OffsetX = _echoView.vm.OffsetX;
                set.OffsetY = _echoView.vm.OffsetY;
                set.OffsetY2 = _echoView.vm.OffsetY2;
            }
            // Reports true only while the page is not cancelled and the device is still connected.
            return !IsClosed && DeviceDataModel.DeviceModel.IsConnected;
        }

        public void Initialize()
        {
            // Routes the view model's info messages to the controller passed to the constructor,
            // which must implement IMessageBox.
            _viewModel.InfoMessage = (t, m) => _messagebox.InfoMessage(t, m);
        }

        public async Task ReadDataFromDevice()
        {
            // The device read runs on a thread-pool thread, so the caller's thread is not blocked
            // while data is read.
            await Task.Run(()=> _viewModel.ReadDataFromDevice());
        }

        public void StartCommunication()
        {
            if (!IsClosed)
            {
                if (_viewModel.SettingsVm.IsAutomaticEchoCurveRefreshActive)
                {
                    // The job is registered only when automatic refresh is enabled in the settings
                    // view model; the stored curve is shown in either case.
                    _deviceModel.Scheduler.RegisterDynValReader(new CommunicationJob() { ExecuteJob = (c) => OnAutoRefresh(c), Id = "EchoCurve" });
                }
                _viewModel.ShowStoredCurve();
            }           
        }

        public void ShowUnlockDialog(bool isParameterEditRequest)
        {

        }

        public void Refresh()
        {

        }

        public void PrepareToRelease()
        {
            _echoView = null;
            // Dropping the echo view reference makes OnSizeAllocated skip its height check from
            // then on.
            _deviceModel.Scheduler.UnRegisterDynValReader(true);
        }

        public void OnCancel()
        {

        }

        public void OnResume()
        {
            if (_viewModel.SettingsVm.IsAutomaticEchoCurveRefreshActive)
            {
                _deviceModel.Scheduler.RegisterDynValReader(new CommunicationJob() { ExecuteJob = (c) => OnAutoRefresh(c), Id = "EchoCurve" });
            }
            _viewModel.OnResume();      
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Posted to the main thread; gives the echo view a minimum height of 250 whenever its
            // current height is below that.
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {               
                if (_echoView !=null && _echoView.Height < 250)
                {
                    _echoView.HeightRequest = 250;
                }
            });
        }

        private void UpdateGraphic(object rq)
        {
            if (_echoView.vm != null)
            {
                _echoView.vm.EchoCurveUpdate(rq);
            }
        }

        private void UpdateTable(PtEchoTable data)
        {           
            // Relies on the table being the grid's most recently added child, which holds because
            // the action buttons are added in the constructor and each table is added after them.
            if (_table != null) _grid.Children.Remove(_grid.Children.Last());
            CreateTable(data);
            _grid.Children.Add(_table, 0, _idxTable);
            _editActionButton.IsVisible = false;
            _deleteActionButton.IsVisible = false;
        }

        private void CreateTable(PtEchoTable data)
        {
            // Detaches the old table's selection callback so a replaced table can no longer change
            // the selected row.
            if (_table != null) _table.SelectionChanged = null;

            // create new table view
            _table = new GridTable(Device.Idiom == TargetIdiom.Tablet, true) { VerticalOptions = LayoutOptions.CenterAndExpand, HeaderBackground=AppConstants.LightGrayBackgroundColor };
            _table.Initialize(_viewModel.TableHeaders, _viewModel.TableUnitHeaders, data);
            _table.SelectionChanged = OnSelectionChanged;
        }

        void OnSelectionChanged(int row, int col)
        {
            // Only the row index is passed on; the tapped column is ignored. A selected row then
            // makes the edit and delete buttons visible.
            _viewModel.SelectedRowIndex = row;
            // show buttons
            _editActionButton.IsVisible = true;
            _deleteActionButton.IsVisible = true;
        }

        readonly Grid _grid;
    }
}
