/*
 * Builds a Modbus register diagnose screen as a three-row grid: a selection element made from the
 * view model's selection list, a button bound to its read command, and a table added later. The
 * view model receives callbacks to show info messages and to rebuild the table, so it decides when
 * the table appears. Device reads run on a background task, and the other lifecycle members do
 * nothing.
 */
using Zalvaren.App.View.Core.Styles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvaren.App.View.Core;
using ZALVAREN.EddDtmSuite.APP.Model;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    class MessageListTableItem
    {
        public int MbNo { get; set; }
        public bool IsActive { get; set; }
        public string EnergySchema { get; set; }
        public string Text { get; set; }
    }
    public class ModbusRegisterDiagnoseView : ContentView, IPageView
    {
        private ModbusRegisterDiagnoseViewModel vm = null;
        private GridTable table = null;
        private Grid grid = null;
        public ModbusRegisterDiagnoseView(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            // The model must be a ModbusRegisterDiagnoseViewModel; otherwise vm is null and the
            // next line throws.
            vm = model as ModbusRegisterDiagnoseViewModel;
            // The controller is cast to IMessageBox each time a message is shown, so it must also
            // implement that interface.
            vm.InfoMessage = (t, m) => (parametrizationViewController as IMessageBox).InfoMessage(t, m);
            vm.Initialize(parametrizationViewController);

            BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;

            UiElementFactory factory = new UiElementFactory();

            var button = new Button()
            {
                BindingContext = vm,
                Text = vm.UpdateButtonText,
            };

            button.SetBinding(Button.CommandProperty, nameof(vm.ReadCommand), mode: BindingMode.Default);

            vm.UpdateTable = UpdateTable;

            grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            grid.Children.Add(factory.CreateElement(vm.GetSelectionList()), 0, 0);
            grid.Children.Add(button, 0, 1);

            Content = grid;
        }
        private void UpdateTable()
        {
            // The table is always the last child added to the grid, so removing the last child
            // drops the previous table before a new one takes row 2.
            if (table != null)
                grid.Children.Remove(grid.Children.Last());
            // Clearing the handler detaches the discarded table from selection callbacks.
            if (table != null)
                table.SelectionChanged = null;

            table = new GridTable(Device.Idiom == TargetIdiom.Desktop, true)
            {
                Padding = 4,
                ShowSelection = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeaderBackground = AppConstants.LightGrayBackgroundColor,
            };

            table.Initialize(vm.TableHeaders, null, vm);

            grid.Children.Add(table, 0, 2);
        }
        public void Initialize()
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
        public async Task ReadDataFromDevice()
        {
            // Task.Run moves the view model's read off the calling thread, and the returned task
            // completes when that read finishes.
            await Task.Run(() => vm.ReadDataFromDevice());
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
