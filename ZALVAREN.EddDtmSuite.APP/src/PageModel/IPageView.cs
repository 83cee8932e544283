using System.Threading.Tasks;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A view showing an <see cref="IPageViewModel"/>; the hosting page drives its life cycle.
    /// </summary>
    public interface IPageView
    {
        void Initialize();

        Task ReadDataFromDevice();

        void StartCommunication();

        void ShowUnlockDialog(bool isParameterEditRequest);

        void Refresh();

        void OnCancel();

        void OnResume();

        void PrepareToRelease();
    }
}
