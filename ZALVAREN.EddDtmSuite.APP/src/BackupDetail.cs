/*
 * Binds a backup-detail page to the given view model and routes taps on the delete and restore
 * elements to its commands; on leaving, it calls the view model's ClosePage and
 * EnableSleepMode(true).
 */
using ZALVAREN.EddDtmSuite.APP.Model;

using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public partial class BackupDetail : ZalvarenContentPage
    {


        public BackupDetail(BackupDetailViewModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
            // Gives the view model a reference back to this page.
            vm.ParentPage = this;

            deleteCommand.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.DeleteBackupCommand });
            restoreCommand.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.RestoreBackupCommand });
        }

        protected override void OnDisappearing()
        {
            (BindingContext as BackupDetailViewModel).ClosePage();
            EnableSleepMode(true);
            base.OnDisappearing();
        }
    }
}
