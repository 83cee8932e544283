/*
 * A Xamarin.Forms page that runs a step-by-step wizard. The constructor builds a view model from
 * the serial number data, binds its WizardPages list to a paged view, and wires the view model's
 * right and left commands to move that view's Position. Moving forward asks the view model for the
 * next index, and a negative result finishes the wizard instead. On iOS, spacer heights come from
 * the safe-area insets each time the page appears.
 */
using System;
using System.Collections.Generic;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.SerialNumberSearch.View.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProofTestAssistantPage : ContentPage
    {
        #region Private Fields
        /// <summary>
        /// Created once in the constructor and shared by both commands, the button line and the
        /// binding context.
        /// </summary>
        private ProofTestAssistantViewModel _viewModel;
        #endregion

        #region Constructor

        public ProofTestAssistantPage(string serialNumber, SerialNumberInfoSwing serialNumberInfo, List< SerialNumberFeatureInformation > serialNumberFeatureInfo, Action backAction)
        {
            InitializeComponent();

            ILocalizationManager localizationManager = Ioc.Current.GetInstance<ILocalizationManager>();

            string pageTitle = string.Empty;
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                pageTitle = localizationManager.GetRessource("jdoe_sId_201118_133434");
            }
            else
            {
                pageTitle = localizationManager.GetRessource("msmith_sId_121217_085702");
            }

            // Hides the platform bar, so the page's own NavigationBar control shows the title and
            // back action.
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationBar.Initialize(pageTitle, localizationManager.GetRessource("12"), backAction, null, null, null);

            _viewModel = new ProofTestAssistantViewModel(this, serialNumber, serialNumberInfo, serialNumberFeatureInfo);
            WizardPages.ItemsSource = _viewModel.WizardPages;

            _viewModel.RightCommand = new Command(async() =>
            { 
                // The current step is looked up by the view's Position, so WizardPages must
                // already hold its items.
                int newPosition = _viewModel.GetWizardPage(WizardNavigationDirection.Forward, _viewModel.WizardPages[WizardPages.Position]);

                // A negative index means there is no further step, for example -1 ends the wizard
                // instead of moving.
                if (newPosition >= 0 )
                {
                    WizardPages.Position = newPosition;
                }
                else
                {
                    await _viewModel.FinishWizardAsync();
                }
            });

            _viewModel.LeftCommand = new Command(() =>
            {
                // The backward result is assigned directly, so GetWizardPage must return an index
                // within WizardPages here.
                WizardPages.Position = _viewModel.GetWizardPage(WizardNavigationDirection.Backward, _viewModel.WizardPages[WizardPages.Position]);
            });

            WizardButtonsLine.Initialize(_viewModel);

            BindingContext = _viewModel;
        }

        #endregion

        #region Public Methods

        protected override void OnAppearing()
        {
            /// Fixing the Height of iOS Navigation-Bar, there is a margin on top of the View
            if (Device.RuntimePlatform == Device.iOS)
            {
                var safeAreaInsets = PlatformSpecificHelper.GetIOSSafeAreaInsets(this);
                // The top and bottom spacers take the inset sizes so content sits inside the safe
                // area.
                TopSpace.HeightRequest = safeAreaInsets.Top;
                BottomSpace.HeightRequest = safeAreaInsets.Bottom;
            }

            base.OnAppearing();
        }

        #endregion
    }
}
