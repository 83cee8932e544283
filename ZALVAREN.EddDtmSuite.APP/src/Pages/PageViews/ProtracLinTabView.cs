/*
 * Lays out a ProTrac linearisation view model as a fixed-size curve, a red status label bound to
 * CorrelationStatusText, a grid table of points and an add button wired to the view model's
 * AddCommand. The view model's Updated callback reloads the table from its headers, unit headers
 * and points and then redraws the curve, so both change only when the view model signals. Reading
 * runs the view model's read on a worker thread; the other page calls do nothing.
 */
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using Xamarin.Forms;
using Zalvaren.App.View.Core.Styles;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the linearisation table of a ProTrac device: its curve on top, the correlation state
    /// of the curve, the table of its points (inactive points without the active sign), and the
    /// button that adds a point.
    /// </summary>
    public class ProtracLinTabView : ContentView, IPageView
    {
        readonly ProtracLintabViewModel _viewModel;
        readonly LinTabControlDraw _curve;
        readonly GridTable _table;

        public ProtracLinTabView(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 0, 0, 4);
            BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;

            _viewModel = model as ProtracLintabViewModel;
            _viewModel.Initialize(parametrizationViewController);
            // The status label binds by property name against this context.
            BindingContext = _viewModel;

            _curve = new LinTabControlDraw(_viewModel.CurveModel) { HeightRequest = 200, WidthRequest = 200 };
            var status = new Label { FontSize = AppConstants.ParameterValueFontSize, TextColor = Color.Red };
            status.SetBinding(Label.TextProperty, nameof(ProtracLintabViewModel.CorrelationStatusText));
            // The tablet layout is chosen from the device idiom, and ShowSelection false leaves
            // tapped rows unhighlighted.
            _table = new GridTable(Device.Idiom == TargetIdiom.Tablet, true) { VerticalOptions = LayoutOptions.CenterAndExpand, HeaderBackground = AppConstants.LightGrayBackgroundColor, ShowSelection = false };
            var addButton = new Label { Text = JalvaVioIcon.TableRowAdd, Style = ZalvarenImageStyles.GlyphTableActionStyle };
            addButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.AddCommand });

            // The table and the curve are rebuilt together, so both show the same points.
            _viewModel.Updated = () =>
            {
                _table.Initialize(_viewModel.TableHeaders, _viewModel.TableUnitHeaders, _viewModel.Points);
                _curve.Update();
            };
            Content = new StackLayout { Spacing = 0, Children = { _curve, status, _table, addButton } };
        }

        public void Initialize()
        {
        }

        public async Task ReadDataFromDevice()
        {
            // The await ends once the read finishes; any table change comes from the Updated
            // callback, not from here.
            await Task.Run(() => _viewModel.ReadDataFromDevice());
        }

        public void StartCommunication()
        {
        }

        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
        }

        public void Refresh()
        {
        }

        public void OnCancel()
        {
        }

        public void OnResume()
        {
        }

        public void PrepareToRelease()
        {
        }
    }
}
