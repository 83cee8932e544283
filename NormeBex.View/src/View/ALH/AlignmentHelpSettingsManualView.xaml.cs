/*
 * Manual tab of the alignment help. It binds a view model taken from the container and opens the
 * adjustment page with the view model's current angle.
 */
using System;
using Zalvaren.App.Core.Ioc;
using NormeBex.View.ViewModel.ALH;
using Xamarin.Forms;

namespace NormeBex.View.View.ALH
{
    public partial class AlignmentHelpSettingsManualView : ContentPage
    {
        public AlignmentHelpSettingsManualViewModel ViewModel { get; set; }

        public AlignmentHelpSettingsManualView()
        {
            InitializeComponent();

            ViewModel = Ioc.Current.GetInstance<AlignmentHelpSettingsManualViewModel>();
            BindingContext = ViewModel;
        }

        private void TakeAngleButton_OnClicked(object sender, EventArgs e)
        {
            // The cast turns CurrentAngle into the double that the adjustment page expects, and
            // unlike the camera tab no sign check is made.
            Navigation.PushAsync(new AlignmentHelpAdjustmentView((double)ViewModel.CurrentAngle));
        }
    }
}
