/*
 * Builds a backup-and-restore page around a supplied view model, linking the model back to the
 * page and sending taps on the backup element to the model's backup command. On disappearing,
 * cleanup runs only when the last root navigation entry is this page type.
 */
using System.Linq;
using Zalvaren.App.Core.Ioc;
using ZALVAREN.EddDtmSuite.APP.Model;
using JalvaVio.App.Core.ServiceHelper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ZALVAREN.EddDtmSuite.APP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BackupAndRestore : ZalvarenContentPage
    {
        public BackupAndRestore(BackupAndRestoreViewModel vm)
        {
            this.InitializeComponent();
            vm.ParentPage = this;
            this.backupCommand.GestureRecognizers.Add(new TapGestureRecognizer { Command = vm.StartBackupCommand });
            this.BindingContext = vm;
        }

        protected override void OnDisappearing()
        {
            // Last throws if the root navigation stack is empty.
            var lastPage = Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.NavigationStack.Last();
            if (lastPage is BackupAndRestore)
            {
                ((BackupAndRestoreViewModel)this.BindingContext).ClosePage();
                // Runs only after the view model's ClosePage call.
                EnableSleepMode(true);
            }
            base.OnDisappearing();
        }
    }
}
