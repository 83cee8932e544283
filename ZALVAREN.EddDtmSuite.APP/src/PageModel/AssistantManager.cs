using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CyraRen;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using Zalvaren.App.View.Core.Helpers;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Runs a generic wizard of the device description: it starts at the wizard's "StartPage",
    /// hands each wizard page's page model to the <see cref="AssistantPage"/> through
    /// <see cref="OnShowPage"/>, writes the values a page changed when the user leaves it forward,
    /// follows the page's next-page links and finishes after a page without one. A wizard
    /// page's "PrePageAction" runs once the page has read its values, its "PostPageAction" when the
    /// user leaves it forward; the data a page hands on goes to the pages after it.
    /// </summary>
    public class AssistantManager : ActionManager, IWizardButtonsViewModel
    {
        private readonly GenericWizard _wizard;
        private readonly Stack<GenericWizardPage> _history = new Stack<GenericWizardPage>();
        private GenericWizardPage _currentPage;
        private IPageViewModel _currentModel;
        private object _wizardData;
        private ISplitViewController _parent;
        private bool _rightIsActive = true;
        private int _bulletListItemsCount = 1;

        public AssistantManager(GenericWizard wizard)
        {
            _wizard = wizard;
            ProgressInfo = new ProgressViewModel();
            LeftCommand = new Command(OnBack);
            RightCommand = new Command(async () => await OnNextAsync());
        }

        /// <summary>Shows a page model; the flag asks for the upload progress popup, the action runs after the page's read.</summary>
        public Action<IPageViewModel, bool, Action> OnShowPage { get; set; }

        public Action OnClosePage { get; set; }

        public Action<string> SetTitle { get; set; }

        /// <summary>Ends the assistant; true asks the caller to update its navigation.</summary>
        public Action<bool> OnFinish { get; set; }

        public Action<string, string> OnMessage { get; set; }

        public ProgressViewModel ProgressInfo { get; }

        /// <summary>Title of the progress popup shown while a page reads from the device.</summary>
        public string UploadTitle { get; set; }

        public bool IsPageCommunicationRunning { get; set; }

        public string Title => _wizard == null ? string.Empty : dm?.Dictionary?.Text(_wizard.Description) ?? _wizard.Name;

        public int BulletListItemsCount => _bulletListItemsCount;

        public int BulletListPassedItems => _history.Count;

        #region IWizardButtonsViewModel

        public bool RightImageIsVisible => true;

        public bool LeftImageIsVisible => true;

        public string RightLabel => dm?.Dictionary?.Text("6186");

        public string LeftLabel => dm?.Dictionary?.Text("5349");

        public ICommand RightCommand { get; }

        public ICommand LeftCommand { get; }

        public bool RightIsActive => _rightIsActive;

        public bool LeftIsActive => true;

        public ImageSource GetLeftImageSource() => DtmPicturesLib.GetImage("Misc.ArrowLeftDark.png");

        public ImageSource GetRightImageSource() => DtmPicturesLib.GetImage("Misc.ArrowRightDark.png");

        #endregion

        public void Initialize(DeviceDataModel dataModel, ISplitViewController parent)
        {
            dm = dataModel;
            _parent = parent;
            _bulletListItemsCount = Math.Max(1, _wizard.CalculateMaxWizardSteps());
        }

        public void ShowFirstPage()
        {
            var startPage = (_wizard.PropertyList.GetItemByName("StartPage") as ElementPropertyConst)?.ConstValue;
            var firstPage = _wizard.Items.GetItemByName(startPage) ?? _wizard.Items.Cast<GenericWizardPage>().FirstOrDefault();
            if (firstPage == null)
            {
                OnFinish?.Invoke(false);
                return;
            }

            _history.Clear();
            _wizardData = null;
            ShowPage(firstPage);
        }

        /// <summary>
        /// Enables the forward button when the shown page's inputs hold values; the page's
        /// ValidatePage, which takes its values over, runs only as the page is left forward.
        /// </summary>
        public void CheckCanGoForward()
        {
            _rightIsActive = !(_currentModel is GenericPageViewModel page) || page.InputsHoldValues();
            SendPropertyChanged(nameof(RightIsActive));
        }

        public string GetPageUploadTitle() => UploadTitle;

        /// <summary>
        /// A page that is still talking to the device has to be stopped before the assistant closes.
        /// </summary>
        public bool IsCancelActionRequired() => IsPageCommunicationRunning;

        public void CancelAction()
        {
            dm?.CancelCommunication();
            IsPageCommunicationRunning = false;
        }

        /// <summary>
        /// Leaves the shown page; going forward writes the values the page changed (its inputs only
        /// change the device data while the assistant runs). The out value tells whether writing
        /// failed, so the page should stay.
        /// </summary>
        public void OnPageLeaving(bool forward, out bool stay)
        {
            stay = false;
            if (_currentModel == null)
            {
                return;
            }

            if (forward)
            {
                stay = !dm.WriteChangedDeviceParameter(false);
            }

            if (forward && !stay)
            {
                // What the page's action changes (e.g. the adjustment of a fading-out range) is written too.
                stay = !RunPageAction(_currentPage, "PostPageAction") || !dm.WriteChangedDeviceParameter(false);
            }

            if (!stay)
            {
                _currentModel.IsCancelled = true;
                OnClosePage?.Invoke();
            }
        }

        /// <summary>
        /// Goes back one page; on the first page the assistant ends.
        /// </summary>
        public void OnBack()
        {
            if (_history.Count == 0)
            {
                OnPageLeaving(false, out _);
                OnFinish?.Invoke(false);
                return;
            }

            OnPageLeaving(false, out _);
            ShowPage(_history.Pop(), false);
        }

        public override void Cancel()
        {
            base.Cancel();
            if (_currentModel != null)
            {
                _currentModel.IsCancelled = true;
            }
            dm?.CancelCommunication();
        }

        public override PopupViewFactory.PopupViewType GetView(DeviceDataModel dataModel)
        {
            dm = dataModel;
            return PopupViewFactory.PopupViewType.progress;
        }

        /// <summary>
        /// An assistant is shown by its controller and not run as a popup action.
        /// </summary>
        public override Task Run()
        {
            IsFinished = true;
            return Task.CompletedTask;
        }

        private async Task OnNextAsync()
        {
            if (_currentPage == null || !_rightIsActive)
            {
                return;
            }

            // A page takes its values over when it is left forward, and refuses values it can't take.
            if (_currentModel is IWizardPageViewModel wizardPage && !wizardPage.ValidatePage())
            {
                return;
            }

            bool stay = false;
            await Task.Run(() => OnPageLeaving(true, out stay));
            if (stay)
            {
                OnMessage?.Invoke(Title, dm.Dictionary.Text("usere_sId_248"));
                return;
            }

            var next = _currentPage.NextWizardPages.Cast<NextWizardPage>()
                .Select(link => _wizard.Items.GetItemByName(link.Page))
                .FirstOrDefault(page => page != null && page != _currentPage);

            if (next == null)
            {
                OnFinish?.Invoke(true);
                return;
            }

            _wizardData = (_currentModel as IWizardPageViewModel)?.WizardData ?? _wizardData;

            _history.Push(_currentPage);
            ShowPage(next);
        }

        private void ShowPage(GenericWizardPage wizardPage, bool uploadProgressViewRequired = true)
        {
            _currentPage = wizardPage;
            var pageInfo = new PageInfo { Id = wizardPage.Page, BlockIndex = BlockIndex, BlockNo = BlockIndex };
            _currentModel = GenericPageViewModel.CreatePageViewModel(dm, pageInfo);
            _currentModel.IsExecutedInWizzard = true;
            _currentModel.InfoMessage = (title, message) => OnMessage?.Invoke(title, message);
            (_currentModel as IWizardPageViewModel)?.Initialize(_wizardData);
            _rightIsActive = true;

            SetTitle?.Invoke(Title);
            SendPropertyChanged(nameof(BulletListPassedItems));
            OnShowPage?.Invoke(_currentModel, uploadProgressViewRequired, () =>
            {
                // A page whose preparation failed can't be left forward.
                if (!RunPageAction(wizardPage, "PrePageAction"))
                {
                    _rightIsActive = false;
                    SendPropertyChanged(nameof(RightIsActive));
                    OnMessage?.Invoke(Title, dm.Dictionary.Text("usere_sId_248"));
                }
                else if (wizardPage.PropertyList.GetItemByName("PrePageAction") != null)
                {
                    // The page shows what its preparation set, after the values it read.
                    _currentModel.UpdateView();
                }
            });
        }

        /// <summary>
        /// Runs the device method a wizard page names under the property; true when it has none.
        /// A function of the device communication gets the wizard's data: a code the page took as
        /// text as it is (the lock functions parse it), other data in slot 1 of its data container,
        /// slot 0 taking the id of its message.
        /// </summary>
        private bool RunPageAction(GenericWizardPage wizardPage, string propertyName)
        {
            var action = wizardPage.PropertyList.GetItemByName(propertyName);
            var data = (_currentModel as IWizardPageViewModel)?.WizardData ?? _wizardData;
            if (action is ElementPropertyMethod method && dm.VvoCommunication.MethodExists(method.Function))
                return dm.ExecuteCommunicationFunction(method.Function, data is string ? data : new object[] { null, data }, BlockIndex);
            return action == null || Convert.ToBoolean(DeviceDataModel.ResolveAttributeValue(action, true, dm.CreateDtmMethodArgument(BlockIndex)));
        }
    }
}
