using System.Windows.Input;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A page of its own for an assistant started from a page that has no room to show it: it
    /// holds the <see cref="AssistantPage"/> in a view stack that also shows the assistant's popups.
    /// The page that started it stays the assistant's controller and closes it.
    /// </summary>
    public class AssistantContainerPage : ZalvarenContentPage
    {
        private readonly ToolbarItem _cancelItem;

        public AssistantContainerPage(ISplitViewController parent, string assistantName, string popupTitle)
        {
            NavigationPage.SetHasBackButton(this, false);
            BackgroundColor = ZalvarenColors.TopBarBackgroundColor;
            Title = popupTitle;

            var dataModel = DeviceDataModel.DeviceModel;
            var assistant = ActionManager.Create(assistantName, parent as IMessageBox, 0, string.Empty, null) as AssistantManager;
            if (assistant != null)
            {
                assistant.UploadTitle = popupTitle;
            }

            AssistantPage = new AssistantPage(parent);
            AssistantPage.Initialize(assistant, _isLandscape, dataModel);
            AssistantPage.OnConnectionStateChanged(dataModel.IsConnected);

            _cancelItem = new ToolbarItem();
            ToolbarItems.Add(_cancelItem);

            _viewStack = new ViewStack { BackgroundColor = ZalvarenColors.TopBarBackgroundColor };
            Content = _viewStack;
            _viewStack.Initialize(AssistantPage);
        }

        /// <summary>The assistant shown by this page.</summary>
        public AssistantPage AssistantPage { get; }

        public string CancelAssistantText
        {
            get => _cancelItem.Text;
            set => _cancelItem.Text = value;
        }

        public ICommand CancelAssistantCommand
        {
            get => _cancelItem.Command;
            set => _cancelItem.Command = value;
        }
    }
}
