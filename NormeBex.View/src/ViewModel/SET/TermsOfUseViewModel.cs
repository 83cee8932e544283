using System.Threading.Tasks;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.ViewModelBase;

namespace NormeBex.View.ViewModel.SET
{
    /// <summary>
    /// The terms of use PDF of the app's language, as a local file for the PDF view.
    /// </summary>
    public class TermsOfUseViewModel : ViewModelBase
    {
        private string _termsOfUseUri;

        public TermsOfUseViewModel()
        {
            LoadAsync().ConfigureAwait(false);
        }

        public string TermsOfUseUri
        {
            get => _termsOfUseUri;
            set => SetProperty(ref _termsOfUseUri, value);
        }

        private async Task LoadAsync()
        {
            TermsOfUseUri = await Ioc.Current.GetInstance<IAppConfiguration>().GetTermsOfUseFileUriAsync().ConfigureAwait(false);
        }
    }
}
