/*
 * Builds a Xamarin.Forms view for a tank linearization table, stacked in one grid column: a header
 * label, a curve drawing, the table, an optional live sensor value and a row of add, edit and
 * delete glyphs tied to view model commands. The view model drives the content through the
 * UpdateTable callback set in the constructor, which swaps in a freshly built GridTable and
 * redraws the curve. A tap on a table cell goes to the view model first, and the curve's selected
 * point is then mirrored back into the table. Lifecycle calls forward start, stop and resume to
 * the view model.
 */
using System.Linq;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.Repository.Proxy;
using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Diese Seite zeigt das Grid das der Tankvermessung mit den Enden 
    /// und Inhalten der IST-Liste .
    /// </summary>
    public class LinAssistentTankTablePage : ContentView, IPageView
    {
        #region private Fields

        private LinAssistentTankTableViewModelBase vm;

        private Grid grid;

        private GridTable table;
        private SensorLinTable data;

        private LinTabControlViewModel vmCurve;
        private LinTabControlDraw linTabControl;

        private Label del;

        private Label edit;

        /// <summary>
        /// Grid row that receives the table: row 0 holds the header, row 1 the curve, row 3 the
        /// sensor value (only with cyclic communication) and row 4 the buttons.
        /// </summary>
        private int tableRowNo = 2;

        #endregion

        #region constructor

        public LinAssistentTankTablePage(IPageViewModel model, ISplitViewController parametrizationViewController) : base()
        {
            // The model must be a LinAssistentTankTableViewModelBase, because the following lines
            // use vm without a null check.
            vm = model as LinAssistentTankTableViewModelBase;
            Padding = new Thickness(5);
            grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // The extra auto row is only needed when cyclic communication is on, because only then
            // is the sensor value label placed in row 3.
            if (vm.CyclicCommunication)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.2, GridUnitType.Star) });

            // Each glyph label has the view model as its binding context, so its IsVisible follows
            // the matching AddIsVisible, DelIsVisible or EditIsVisible property, and a tap runs
            // the matching command.
            var add = new Label{Text=JalvaVioIcon.TableRowAdd, BindingContext= vm, Style= ZalvarenImageStyles.GlyphTableActionStyle };
            add.GestureRecognizers.Add(new TapGestureRecognizer { Command = vm.AddCommand });
            add.SetBinding(VisualElement.IsVisibleProperty, "AddIsVisible");
            del = new Label { Text = JalvaVioIcon.TableRowDelete, BindingContext=vm, Style = ZalvarenImageStyles.GlyphTableActionStyle };
            del.GestureRecognizers.Add(new TapGestureRecognizer { Command = vm.DelCommand });
            del.SetBinding(VisualElement.IsVisibleProperty, "DelIsVisible");

            edit = new Label { Text = JalvaVioIcon.TableRowEdit, BindingContext = vm, Style = ZalvarenImageStyles.GlyphTableActionStyle };
            edit.GestureRecognizers.Add(new TapGestureRecognizer { Command = vm.EditCommand });
            edit.SetBinding(VisualElement.IsVisibleProperty, "EditIsVisible");

            var buttonRow = new StackLayout() { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.End, Spacing = 10 };
            buttonRow.Children.Add(add);
            buttonRow.Children.Add(edit);
            buttonRow.Children.Add(del);
            // InfoMessage is assigned before Initialize, so it is already set if the view model
            // uses it during initialization; the controller must also implement IMessageBox for
            // the cast to succeed.
            vm.InfoMessage = (t, m) => (parametrizationViewController as IMessageBox).InfoMessage(t, m);
            vm.Initialize(parametrizationViewController);

            vmCurve = vm.CurveModel;

            linTabControl = new LinTabControlDraw(vmCurve) { HeightRequest=200,WidthRequest=200};
            grid.Children.Add(new Label { Text = vm.Header, TextColor = AppConstants.DisabledForegroundColor, FontSize = AppConstants.ParameterValueFontSize }, 0, 0);
            grid.Children.Add(linTabControl, 0, 1);
            if (vm.CyclicCommunication)
            {
                var sensorValueLabel = new Label { BindingContext = vm, VerticalTextAlignment=TextAlignment.Center };
                sensorValueLabel.SetBinding(Label.TextProperty, "SensorValue");
                grid.Children.Add(new StackLayout { Children = { sensorValueLabel }, VerticalOptions= LayoutOptions.CenterAndExpand},0, 3);
            }
            grid.Children.Add(buttonRow, 0, 4);
            Content = grid;
            // The callback is assigned last, after the grid has been made the content, so an
            // update always finds the grid and the curve control ready.
            vm.UpdateTable = (d) => {
                UpdateTable(d); 
            };
        }
		#endregion

		/// <summary>
		/// The old table's SelectionChanged is cleared before it is replaced, so a discarded table
		/// no longer calls OnSelectionChanged. The data is kept in a field for GetContentView,
		/// which the new table uses as its cell factory.
		/// </summary>
		private void CreateTable(SensorLinTable data)
        {
            this.data = data;
            if (table != null)
                table.SelectionChanged = null;
            table = new GridTable(Device.Idiom == TargetIdiom.Tablet,true,GetContentView) { SmallFirstColumn = false, VerticalOptions = LayoutOptions.CenterAndExpand, HeaderBackground = AppConstants.LightGrayBackgroundColor };
            table.Initialize(vm.TableHeaders, vm.TableUnitHeaders, data);
            table.SelectionChanged = OnSelectionChanged;
        }

        #region TableView Content
        /// <summary>
        /// Cell factory for the table: a row whose item has IsBlankOutRange set gets
        /// vm.BlankOutRangeColor as its background. Null data, or no item for the row, falls back
        /// to the normal page background.
        /// </summary>
        private View GetContentView(string text, int colNo, int rowNo)
        {
            var isBlankOutRange = false;
            if(data!=null)
            {
                var item = data.GetItem(rowNo);
                if (item != null)
                    isBlankOutRange = item.IsBlankOutRange;
            }

            return new TableText { Text = text, BackgroundColor = isBlankOutRange ? ZalvarenColors.FromHex(vm.BlankOutRangeColor) : ZalvarenColors.ParametrizationPageBackgroundColor };
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Übernimmt die ausgewählte Zeile und aktualisiert die Kurve
        /// </summary>
        /// <param name="row">Zeilennummer</param>
        /// <param name="col">Spaltennummer</param>
        private void OnSelectionChanged(int row, int col)
        {
            // The view model takes the row first. Its curve model's SelectedPoint, if set, is then
            // pushed back so the table's highlight matches the curve.
            vm.OnSelectionChanged(row);
            if (vm.CurveModel.SelectedPoint.HasValue)
                table.UpdateSelection(vm.CurveModel.SelectedPoint.Value);
            UpdateGraph(data);
        }

        /// <summary>
        /// Aktualisiert die Daten in der Tabelle
        /// </summary>
        private void UpdateTable(SensorLinTable data)
        {
            View previousTable = null;
            if (grid != null)
            {
                // Only the first GridTable child is removed before the new table is added at
                // tableRowNo, so one table stays in the grid.
                previousTable = (from t in grid.Children where t is GridTable select t).FirstOrDefault();
                if (previousTable != null)
                    grid.Children.Remove(previousTable);
            }
            CreateTable(data);
            grid.Children.Add(table, 0, tableRowNo);

            UpdateGraph(data);
            // The selection is restored after the rebuild, because the newly created table starts
            // without the previous highlight.
            if (vm.CurveModel.SelectedPoint.HasValue)
                table.UpdateSelection(vm.CurveModel.SelectedPoint.Value);
        }

        /// <summary>
        /// Aktualisiert die Graph in Seite
        /// </summary>
        private void UpdateGraph(SensorLinTable data)
        {
            // Redraws the curve from the curve view model it was built with.
            linTabControl.Update();
        }
        #endregion

        #region IPageView
        public void Initialize()
        {

        }

        public void OnCancel()
        {

        }

        public void OnResume()
        {
            // vm comes from an as-cast, so it is checked before use here.
            if (vm != null)
                vm.OnResume();
        }

        public void PrepareToRelease()
        {
            // Stops the view model's communication before the page is released.
            vm.StopCommunication();
        }

        public System.Threading.Tasks.Task ReadDataFromDevice()
        {
            return System.Threading.Tasks.Task.Run(() =>
            {

            });
        }

        public void Refresh()
        {

        }

        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
        }

        public void StartCommunication()
        {
            // Starts the view model's communication.
            vm.StartCommunication();
        }
        #endregion
    }
}
