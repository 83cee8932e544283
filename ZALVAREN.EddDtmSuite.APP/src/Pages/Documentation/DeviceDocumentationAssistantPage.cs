/*
 * Builds a one-step wizard page where the user types a comment bound to the view model's "Comment"
 * property, then creates sensor documentation when the right wizard button is pressed. The
 * constructor connects the view model's left command to the caller's back action and its right
 * command to FinishWizard. It then makes the view model the binding context and hands the finished
 * layout to a view stack that can also show popups. FinishWizard shows a progress popup, runs the
 * documentation creation off the main thread with sleep mode disabled, dismisses the popup, and
 * finishes the wizard only if creation reported success.
 */
using System;
using System.Threading.Tasks;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages.Documentation
{
	public class DeviceDocumentationAssistantPage : ZalvarenContentPage
	{
		ILocalizationManager _localizer;
		NavigationBarView _navigationBar;
		DeviceDocumentationAssistantViewModel _viewModel;

		public DeviceDocumentationAssistantPage(Action backAction)
		{
			BackgroundColor = ZalvarenColors.TopBarBackgroundColor;

			_localizer = Ioc.Current.GetInstance<ILocalizationManager>();

			var comment = new ZalvarenCommentField { InitialHeight = 64, MaxHeight = 150 };
			// The path resolves against BindingContext, which is set to the view model further
			// down; Xamarin.Forms re-evaluates bindings when the context changes, so binding this
			// early is fine.
			comment.SetBinding(ZalvarenCommentField.TextProperty, "Comment");

			_viewModel = new DeviceDocumentationAssistantViewModel(this)
			{
				RightCommand = new Command(() => FinishWizard()),
				LeftCommand = new Command(backAction)
			};
			NavigationPage.SetHasNavigationBar(this, false);

			// The final callback, run from the navigation bar, asks ServiceRecordingManager to
			// stop, passing this page.
			_navigationBar = new NavigationBarView(_localizer.GetRessource("userA_sId_120206_104452"), _localizer.GetRessource("12"), backAction, null, null, 
				async () => await ServiceRecordingManager.RequestStopAsync(this), false) { Margin = new Thickness(0, -6) };
			_navigationBar.HeightRequest = AppConstants.NavigationBarHeight;
			_navigationBar.IsBackNavEnabled = true;

			//content
			var content = new ScrollView()
			{
				Content = new StackLayout
				{
					BackgroundColor = ZalvarenColors.CellBackgroundColor,
					Orientation = StackOrientation.Vertical,
					Children = {
						new BoxView { BackgroundColor = ZalvarenColors.LightGrayColor, HeightRequest = 1, HorizontalOptions = LayoutOptions.FillAndExpand },
						new StackLayout
						{
							Orientation = StackOrientation.Vertical,
							Padding = new Thickness(10, 5),
							Children = { new Label { Text = _localizer.GetRessource("userB_sId_210326_125917"), Style = ZalvarenLabelStyles.WizardBodyStyle }, comment, }
						}}
				}
			};

			var navigationButtons = new WizardButtons(_viewModel);

			// The Star row gives the scrolling content all remaining height and the Auto row sizes
			// to the buttons, so the buttons stay at the bottom while the content scrolls.
			var mainColumnStack = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, RowDefinitions = { new RowDefinition { Height = GridLength.Star }, new RowDefinition { Height = GridLength.Auto }, } };
			mainColumnStack.Children.Add(content, 0, 0);
			mainColumnStack.Children.Add(navigationButtons, 0, 1);

			var layout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					new BoxView { BackgroundColor = ZalvarenColors.TopBarBackgroundColor, HeightRequest = AppConstants.AeraInsetTop },
					_navigationBar,
					mainColumnStack,
					new BoxView { BackgroundColor = ZalvarenColors.TopBarBackgroundColor, HeightRequest = AppConstants.AeraInsetBottom, Margin = new Thickness { Top = -6 } },
				}
			};

			BindingContext = _viewModel;
			
			_viewStack = new ViewStack { BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor };
			this.Content = _viewStack;
			// The view stack, not the layout, becomes the page content so that FinishWizard can
			// show its progress popup over the layout.
			_viewStack.Initialize(layout);
		}
		private void FinishWizard()
		{
			// The popup calls and UI updates below must run on the main thread; the lambda is
			// async so the awaits inside do not block it.
			ThreadHelper.BeginInvokeOnMainThread(async () =>
			{
				bool success = false;

				// The popup is sized from the view stack's current width and height and shows
				// progress from the view model's ProgressInfo.
				await _viewStack.ShowPopupAtCenter(new PopupViewFactory().
					CreatePopupView(PopupViewFactory.PopupViewType.CancelableProgress, _viewModel.ProgressInfo, _viewStack.Width, _viewStack.Height));

				EnableSleepMode(false);
				// Task.Run keeps the main thread free to redraw the popup; the result comes back
				// through the captured success variable, read only after the await.
				await Task.Run(async () => { success = await _viewModel.CreateSensorDocumentationAsync(); });
				EnableSleepMode(true);

				await _viewStack.DismissPopup();

				// On failure the popup is closed and the page stays open with the comment still
				// entered.
				if (success)
				{
					await _viewModel.FinishWizardAsync();
				}
			});
		}
	}
}
