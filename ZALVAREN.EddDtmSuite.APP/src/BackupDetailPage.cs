/*
 * Builds and runs a detail page for one stored backup. The constructor lays out a custom
 * navigation bar and a list of read-only rows showing the backup's ID, date, user, serial number,
 * device type, tag and description. It also adds two tappable action rows that hand restore and
 * delete to the view model's commands. The view model is both the binding context and the source
 * of every shown value, and it gets a back-reference to the page before any layout is built. The
 * page subscribes to the main navigation's PagePopped event when constructed and unsubscribes when
 * a BackupDetailPage is popped, then closes the view model and re-enables sleep mode. Device reads
 * and resume notifications are forwarded to the view model; the other page-interface members have
 * empty bodies.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.ZalvarenControls;
using Zalvaren.App.View.Core.Styles;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Full-screen page that hides the platform navigation bar and draws its own, implementing
    /// IPageView and ISplitViewController so it can be driven like other pages, though most of
    /// those members do nothing here.
    /// </summary>
    public class BackupDetailPage : ZalvarenContentPage, INotifyPropertyChanged, IPageView, ISplitViewController
    {
        /// <summary>
        /// Supplies every displayed value and both action commands; it is also the page's
        /// BindingContext, so the CanDelete bindings below resolve against it.
        /// </summary>
        private readonly BackupDetailViewModel _viewModel;
        /// <summary>
        /// Shared static device model, used here only for its Dictionary, which turns text keys
        /// into the strings shown on labels and headers.
        /// </summary>
        private readonly DeviceDataModel _deviceModel;
        /// <summary>
        /// Custom bar built in the constructor and placed in the content layout directly below the
        /// top inset spacer.
        /// </summary>
        private NavigationBarView _navigationBar;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public BackupDetailPage(BackupDetailViewModel viewModel)
        {
            // The view model receives a reference back to this page before any control exists, so
            // its commands can reach the page.
            _viewModel = viewModel;
            _viewModel.ParentPage = this;
            _deviceModel = DeviceDataModel.DeviceModel;
            BackgroundColor = ZalvarenColors.TopBarBackgroundColor;
            // Set before the controls are created; children added to the layouts inherit this
            // context, which is what the CanDelete bindings bind against.
            BindingContext = _viewModel;

            // This subscription keeps the page referenced by the navigation service until
            // OnPagePopped removes it.
            Ioc.Current.GetInstance<IMainNavigation>().PagePopped += OnPagePopped;
             // The native bar is hidden because _navigationBar takes its place at the top of the
             // content.
             NavigationPage.SetHasNavigationBar(this, false);
            // The title comes from the dictionary, and the second text is null on Android and a
            // dictionary string on other platforms. The back action pops the root navigation stack
            // with animation, and the last callback asks ServiceRecordingManager to stop, passing
            // this page.
            _navigationBar = new NavigationBarView(_deviceModel.Dictionary.Text("userone_sId_190910_160058"),
                                                   Device.RuntimePlatform == Device.Android ? null:_deviceModel.Dictionary.Text("5349"),
                                                                              async () => await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync(true),
                                                                              null,
                                                                              null,
                                                                              () => ServiceRecordingManager.RequestStopAsync(this))
            {
                Margin = new Thickness(0, -6)
            };
            _navigationBar.HeightRequest = AppConstants.NavigationBarHeight;
            _navigationBar.IsBackNavEnabled = true;

            // One factory creates every field row, header and separator line on this page.
            var uiManager = new UiElementFactory();
            // Holds the read-only backup fields, with a separator line after every field except
            // the last.
            var deviceLayout = new StackLayout();
            deviceLayout.BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;
            deviceLayout.Margin = new Thickness { Top = 5 };
            deviceLayout.Spacing = 1;
            // CurrentValue reads the view model property once, here, while the page is being
            // built, so the row gets whatever value the view model holds at that moment.
            deviceLayout.Children.Add(uiManager.CreateElement(new UiElementDynamicValue
                                                              {
                                                                  Label = _deviceModel.Dictionary.Text("2801"),
                                                                  CurrentValue = _viewModel.BackupId,
                                                              }));
            deviceLayout.Children.Add(uiManager.CreateSeparatorLine());
            deviceLayout.Children.Add(uiManager.CreateElement(new UiElementDynamicValue
                                                              {
                                                                  Label = _deviceModel.Dictionary.Text("userone_vdsID_130221_171628"),
                                                                  CurrentValue = _viewModel.BackupDate,
                                                              }));
            deviceLayout.Children.Add(uiManager.CreateSeparatorLine());
            deviceLayout.Children.Add(uiManager.CreateElement(new UiElementDynamicValue
                                                              {
                                                                  Label = _deviceModel.Dictionary.Text("userone_vdsID_130221_171612"),
                                                                  CurrentValue = _viewModel.CreationUser,
                                                              }));
            deviceLayout.Children.Add(uiManager.CreateSeparatorLine());
            deviceLayout.Children.Add(uiManager.CreateElement(new UiElementDynamicValue
                                                              {
                                                                  Label = _deviceModel.Dictionary.Text("1099"),
                                                                  CurrentValue = _viewModel.BackupSerialnumber
                                                              }));
            deviceLayout.Children.Add(uiManager.CreateSeparatorLine());
            deviceLayout.Children.Add(uiManager.CreateElement(new UiElementDynamicValue
                                                              {
                                                                  Label = _deviceModel.Dictionary.Text("28"),
                                                                  CurrentValue = _viewModel.BackupDeviceType
                                                              }));
            deviceLayout.Children.Add(uiManager.CreateSeparatorLine());
            deviceLayout.Children.Add(uiManager.CreateElement(new UiElementDynamicValue
                                                              {
                                                                  Label = _deviceModel.Dictionary.Text("userthree_sId_235"),
                                                                  CurrentValue = _viewModel.BackupDeviceTag
                                                              }));
            deviceLayout.Children.Add(uiManager.CreateSeparatorLine());
            // Description is the last field, so no separator line follows it.
            deviceLayout.Children.Add(uiManager.CreateElement(new UiElementDynamicValue
                                                              {
                                                                  Label = _deviceModel.Dictionary.Text("1570"),
                                                                  CurrentValue = _viewModel.BackupDescription
                                                              }));

            // Refresh glyph drawn from the icon font at size 25, the same size as the delete glyph
            // below.
            var refreshIcon = new Label
                              {
                                  HeightRequest = 25,
                                  WidthRequest = 25,
                                  FontSize = 25,
                                  Text = JalvaVioIcon.Refresh,
                                  TextColor = ZalvarenColors.ActionButtonColor,
                                  Style = ZalvarenImageStyles.GlyphStyle
                              };
            var restoreLabel = new Label
                               {
                                   Text = _deviceModel.Dictionary.Text("userone_sId_190910_155847"),
                                   TextColor = ZalvarenColors.ActionButtonColor,
                                   VerticalOptions = LayoutOptions.Center
                               };
            var refreshLayout = new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    BackgroundColor = ZalvarenColors.CellBackgroundColor,
                                    Padding = new Thickness(10),
                                    Children = {refreshIcon, restoreLabel}
                                };
            // The recognizer sits on the whole cell, so tapping either the icon or the text runs
            // RestoreBackupCommand.
            refreshLayout.GestureRecognizers.Add(new TapGestureRecognizer
                                                 {
                                                     Command = _viewModel.RestoreBackupCommand
                                                 });
            var deleteIcon = new Label
                             {
                                 HeightRequest = 25,
                                 WidthRequest = 25,
                                 FontSize = 25,
                                 Text = JalvaVioIcon.Trashcan,
                                 TextColor = ZalvarenColors.TextRedColor,
                                 Style = ZalvarenImageStyles.GlyphStyle
                             };
            // The icon, the label and the row each bind IsEnabled to CanDelete, so all three
            // follow the view model's flag together whenever it raises a change.
            deleteIcon.SetBinding(VisualElement.IsEnabledProperty, nameof(BackupDetailViewModel.CanDelete));
            var deleteLabel = new Label 
                             {
                                 Text = _deviceModel.Dictionary.Text("usertwo_sId_200318_121728"),
                                 TextColor = ZalvarenColors.TextRedColor,
                                 VerticalOptions = LayoutOptions.Center
                             };
            deleteLabel.SetBinding(VisualElement.IsEnabledProperty, nameof(BackupDetailViewModel.CanDelete));
            var deleteLayout = new StackLayout
                               {
                                   Orientation = StackOrientation.Horizontal,
                                   BackgroundColor = ZalvarenColors.CellBackgroundColor,
                                   Padding = new Thickness(10),
                                   Children = {deleteIcon, deleteLabel}
                               };
            deleteLayout.SetBinding(VisualElement.IsEnabledProperty, nameof(BackupDetailViewModel.CanDelete));
            // Tapping anywhere in the row runs DeleteBackupCommand, the same way the restore row
            // runs its command.
            deleteLayout.GestureRecognizers.Add(new TapGestureRecognizer
                                                {
                                                    Command = _viewModel.DeleteBackupCommand
                                                });


            // Groups the restore and delete rows with one separator between them, using the same
            // background, top margin and spacing as deviceLayout.
            var backupLayout = new StackLayout
                               {
                                   BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                                   Margin = new Thickness { Top = 5 },
                                   Spacing = 1,
                                   Children =
                                   {
                                       refreshLayout,
                                       uiManager.CreateSeparatorLine(),
                                       deleteLayout
                                   }
                               };

            // Vertical order is top inset spacer, navigation bar, scrolling body, bottom inset
            // spacer. Only the ScrollView scrolls, so the bar and both spacers stay put while the
            // rows move. The body is an info header, the field rows, a second info header and the
            // action rows.
            var contentLayout = new StackLayout
                                {
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                                    Children =
                                    {
                                        new BoxView
                                        {
                                            // Fills the AeraInsetTop height in the bar's colour;
                                            // the bottom spacer does the same with
                                            // AeraInsetBottom.
                                            BackgroundColor = ZalvarenColors.TopBarBackgroundColor,
                                            HeightRequest = AppConstants.AeraInsetTop,
                                        },
                                        _navigationBar,
                                        new ScrollView
                                        {
                                            VerticalOptions = LayoutOptions.FillAndExpand,
                                            Content = new StackLayout
                                                      {
                                                          VerticalOptions = LayoutOptions.FillAndExpand,
                                                          Spacing = 1,
                                                          Children =
                                                          {
                                                              uiManager.CreateElement(new UiElementInfo
                                                                                      {
                                                                                          Label = _deviceModel.Dictionary.Text("usertwo_sId_200318_122202")
                                                                                      }),
                                                              deviceLayout,
                                                              uiManager.CreateElement(new UiElementInfo
                                                                                      {
                                                                                          Label = _deviceModel.Dictionary.Text("3313")
                                                                                      }),
                                                              backupLayout,
                                                          }
                                                      }
                                        },
                                        new BoxView
                                        {
                                            BackgroundColor = ZalvarenColors.TopBarBackgroundColor,
                                            HeightRequest = AppConstants.AeraInsetBottom,
                                            Margin = new Thickness { Top = -6 }
                                        }
                                    }
                                };
            // The page's content is a ViewStack, and the whole layout built above becomes its
            // first view.
            _viewStack = new ViewStack
                         {
                             BackgroundColor = ZalvarenColors.DefaultBackgroundColor
                         };
            Content = _viewStack;
            // Content is assigned before Initialize, so the stack is already attached to the page
            // when it receives contentLayout.
            _viewStack.Initialize(contentLayout);

        }

        /// <summary>
        /// Handler for the navigation service's PagePopped event, which passes whichever page was
        /// popped.
        /// </summary>
        private void OnPagePopped(Page obj)
        {
            // The event fires for pops of any page; only a popped BackupDetailPage runs the
            // cleanup, and any other page is ignored.
            if (obj is BackupDetailPage)
            {
                // Unsubscribing first drops the navigation service's reference to this page, and
                // later pops no longer reach this handler.
                Ioc.Current.GetInstance<IMainNavigation>().PagePopped -= OnPagePopped;
                _viewModel.ClosePage();
                EnableSleepMode(true);
                // Calls the base implementation directly and skips this class's override, so
                // EnableSleepMode is not run a second time on this path.
                base.OnDisappearing();
            }
        }

        /// <summary>
        /// Runs each time the page disappears, not only when it is popped, and passes true to
        /// EnableSleepMode every time before the base behaviour.
        /// </summary>
        protected override void OnDisappearing()
        {
            EnableSleepMode(true);
            base.OnDisappearing();
        }

        #region IPageView

        /// <summary>
        /// Has no body; all the building happens in the constructor.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Runs the view model's device read through Task.Run, away from the calling thread, and
        /// completes when that work completes; an exception it throws surfaces at this await.
        /// </summary>
        public async Task ReadDataFromDevice()
        {
            await Task.Run(() => _viewModel.ReadDataFromDevice());
        }

        /// <summary>
        /// Has no body, and neither do ShowUnlockDialog, Refresh and PrepareToRelease; calling them
        /// has no effect on this page.
        /// </summary>
        public void StartCommunication()
        {
        }
        
        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
        }

        public void Refresh()
        {
        }

        public void PrepareToRelease()
        {
        }

        #endregion

        #region ISplitViewController

        /// <inheritdoc />
        public void OnCancel()
        {

        }

        #endregion

        /// <inheritdoc />
        public void OnResume()
        {
            // Forwards the resume notification to the view model; the page itself does no work on
            // resume.
            _viewModel?.OnResume();
        }
    }
}
