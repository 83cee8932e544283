/*
 * Hosts the linearisation screen: a two-row grid with the chart control above and, below it,
 * either a table of points or a label with the empty-table text. The page view model pushes new
 * data through its UpdateTable callback, which rebuilds row 1 and redraws the chart; selecting a
 * table row stores that row as the chart's SelectedPoint and redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
	public class LintabPage : ContentView, IPageView
	{
		LintabPageViewModel vm;
		Grid grid;
		GridTable table;
		SensorLinTable data;
		LinTabControlViewModel vmCurve;
		LinTabControlDraw linTabControl;

		public LintabPage() : base(){ }
		public LintabPage(IPageViewModel model, ISplitViewController parametrizationViewController)
		{
			grid = new Grid();
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			this.Content = grid;

			vm = model as LintabPageViewModel;
			// InfoMessage is routed to the controller, which must implement IMessageBox.
			vm.InfoMessage = (t, m) => (parametrizationViewController as IMessageBox).InfoMessage(t, m);
			vm.Initialize(parametrizationViewController);
			// The chart draws from this same curve model, so values the page view model writes to
			// it show on the next redraw.
			vmCurve = vm.CurveModel;
			linTabControl = new LinTabControlDraw(vmCurve)
			{
				HeightRequest = 200,
				WidthRequest = 200,
			};

			grid.Children.Add(linTabControl, 0, 0);

			vm.UpdateTable = (d, isEmpty) => { UpdateTable(d, isEmpty); };
		}

		void CreateTable(SensorLinTable data)
		{
			this.data = data;
			// Detaches the old table's selection handler before it is replaced.
			if (table != null) table.SelectionChanged = null;
			table = new GridTable(Device.Idiom == TargetIdiom.Phone, true, GetContentView)
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HeaderBackground = AppConstants.LightGrayBackgroundColor
			};
			table.Initialize(vm.TableHeaders, vm.TableUnitHeaders, data);
			table.SelectionChanged = OnSelectionChanged;
		}
		Xamarin.Forms.View GetContentView(string text, int colNo, int rowNo)
		{
			// Rows whose item is flagged as blank-out range get the BlankOutRangeColor background,
			// matching the bands in the chart; other rows, or a missing item, get the page
			// background.
			bool isBlankOut = false;
			if (data != null)
			{
				SensorLinTableItem item = data.GetItem(rowNo);
				if (item != null)
					isBlankOut = item.IsBlankOutRange;
			}
			return new TableText() { Text = text, BackgroundColor = (isBlankOut) ? ZalvarenColors.FromHex(vm.BlankOutRangeColor) : Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationPageBackgroundColor };

		}
		void OnSelectionChanged(int row, int col)
		{
			// The table row index is used directly as the index into the curve's RegressionCurve.
			vm.CurveModel.SelectedPoint = row;
			UpdateGraph(this.data);
		}
		void UpdateTable(SensorLinTable data, bool isEmpty)
		{
			// The row-1 view (the table or the empty-text label) is assumed to be the last child
			// added. The first call finds only the curve control in row 0 and removes nothing.
			if (grid.Children.Count > 1) grid.Children.Remove(grid.Children.Last());
			if(isEmpty)
			{
				Label label = new Label()
				{
					Text = vm.EmptyTableText,
					Margin = 10
				};
				grid.Children.Add(label, 0, 1);
			}
			else
			{
				CreateTable(data);
				grid.Children.Add(table, 0, 1);
			}
			UpdateGraph(data);
		}
		void UpdateGraph(SensorLinTable data)
		{
			linTabControl.Update();
		}


		#region IPageView
		public void Initialize()
		{
		}

		public void OnCancel()
		{
		}

		public void OnResume()
		{
			if(vm !=null) vm.OnResume();
		}

		public void PrepareToRelease()
		{
		}

		public async Task ReadDataFromDevice()
		{
			// Reading runs on a thread-pool thread.
			await Task.Run(()=>vm.ReadDataFromDevice());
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
		#endregion
	}
}
