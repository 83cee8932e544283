/*
 * Wizard page view that shows device information from the proof test assistant view model it is
 * given, and builds one option view for each serial-number matching option that view model holds.
 */
using System;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Zalvaren.App.View.Core.Helpers;
using JalvaVio.App.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.SerialNumberSearch.View.View.ProofTestAssistantPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceInformationWizardPage : ContentView, IProofTestWizardAdditionalActions
    {
        private readonly ProofTestAssistantViewModel _viewModel;
        public Action OnAppearing { get; set; }

        public DeviceInformationWizardPage(ProofTestAssistantViewModel viewModel)
        {
            // Must run first, because it creates the named elements RootGrid and
            // SerialNumbersMatchingOptions used below.
            InitializeComponent();
            _viewModel = viewModel;
            this.RootGrid.BindingContext = _viewModel;
            // The options are read only once, at construction.
            foreach (var o in _viewModel.SerialNumbersMatchingOptions)
            {
                SerialNumbersMatchingOptions.Children.Add(OptionViewFactory.CreateOption(o));
            }
        }
       
    }
}
