/*
 * Builds the backup and restore screen in code and switches it between its own popups and a pushed
 * backup assistant. The constructor lays out the navigation bar, a start-backup row, a
 * developer-only export button, a search filter and a pull-to-refresh backup list, all bound to
 * one view model that is also the page's binding context. Each time the page appears it asks the
 * view model to initialize, and the list's refresh spinner is stopped through a callback that the
 * view model holds. While an assistant container page is open, popup calls go to it instead of to
 * this page, and closing the assistant or cancelling it clears that reference.
 */
using System;
using System.Threading.Tasks;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.Converters;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages.BackupAndRestore
{
    public class BackupAndRestorePage : ZalvarenContentPage
    {
        public string ProgressInformationTitle { get; set; }

        BackupAndRestoreViewModel _viewModel;

        DeviceDataModel _deviceModel;
        IMainNavigation _mainNavigation;

        NavigationBarView _navigationBar;

        AssistantContainerPage _assistantContainerPage = null;
        AssistantPage _assistantView = null;

        /// <summary>
        /// The order matters: the view model exists and is set as binding context before the views
        /// are created, so every binding below is resolved against it through the inherited
        /// context.
        /// </summary>
        public BackupAndRestorePage()
        {
            _viewModel = new BackupAndRestoreViewModel { ParentPage = this };
            _deviceModel = DeviceDataModel.DeviceModel;
            _mainNavigation = Ioc.Current.GetInstance<IMainNavigation>();

            BackgroundColor = ZalvarenColors.DefaultBackgroundColor;
            BindingContext = _viewModel;

            // The handler removes itself once a page of this type is popped, so the navigation
            // service keeps no reference to this page through the event after that.
            Ioc.Current.GetInstance<IMainNavigation>().PagePopped += OnPagePopped;

            NullOrEmptyToIsVisibleConverter nullOrEmptyToIsVisibleConverter = new NullOrEmptyToIsVisibleConverter();

            NavigationPage.SetHasNavigationBar(this, false);

            // On Android the back-label text is null and only the other platforms get a text;
            // tapping back pops the root navigation stack with animation, and the extra action
            // asks the service recording manager to stop.
            _navigationBar = new NavigationBarView(
                _deviceModel.Dictionary.Text("jdoe_sId_200318_122501"),
                Device.RuntimePlatform == Device.Android ? null : _deviceModel.Dictionary.Text("5349"), // Back
                async () =>
                {
                    await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync(true);
                },
                null,
                null,
                async () => await ServiceRecordingManager.RequestStopAsync(this),
                false,
                double.NaN)
            {
                Margin = new Thickness(0, -6)
            };
            _navigationBar.HeightRequest = AppConstants.NavigationBarHeight;
            _navigationBar.IsBackNavEnabled = true;

            var createBackupView = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = ZalvarenColors.CellBackgroundColor,
                Padding = 10,
                Children =
                {
                    new Label
                    {
                        // The colour and IsEnabled of both labels are read once from
                        // CanCreateBackup while the page is built. Only the row's own IsEnabled
                        // follows later changes, through the binding just after the row.
                        HeightRequest = 25,
                        WidthRequest = 25,
                        Text = JalvaVioIcon.Play,
                        TextColor = _viewModel.CanCreateBackup
                            ? ZalvarenColors.ActionButtonColor
                            : ZalvarenColors.TextLightGreyColor,
                        FontSize = 25,
                        IsEnabled = _viewModel.CanCreateBackup,
                        Style = ZalvarenImageStyles.GlyphStyle
                    },

                    new Label
                    {
                        Text =  _deviceModel.Dictionary.Text("asmith_sId_190709_160002"), // Start backup
                        TextColor = _viewModel.CanCreateBackup
                            ? ZalvarenColors.ActionButtonColor
                            : ZalvarenColors.TextLightGreyColor,
                        IsEnabled = _viewModel.CanCreateBackup,
                        VerticalOptions = LayoutOptions.Center
                    },
                }
            };
            createBackupView.SetBinding(IsEnabledProperty, nameof(_viewModel.CanCreateBackup));
            createBackupView.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // Start the Backup-Assistent
                    if (_viewModel.CanCreateBackup)
                    {
                        await ShowAssistantAsync("StartBackupAssistent", _deviceModel.Dictionary.Text("5400"));
                    }
                })
            });


            // The button is shown or hidden only by the IsDev value when the page is built. Its
            // command comes from the view model's export command through a binding.
            Button startBackupBtn = new Button()
            {
                Text = "Export DB",
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(20, 5),
                IsVisible = _viewModel.IsDev
            };
            startBackupBtn.SetBinding(Button.CommandProperty, nameof(_viewModel.ExportDbCommand));

            FilterBar filterBar = new FilterBar
            {
                Placeholder = _deviceModel.Dictionary.Text("jdoe_sId_230526_152828"), // Search by Serial No
                BackgroundColor = ZalvarenColors.CellBackgroundColor,
                Margin = new Thickness(-10)
            };
            // The path string FilterText is resolved against the inherited binding context, which
            // is the view model, and not against the filter bar itself.
            filterBar.SetBinding(SearchBar.TextProperty, nameof(FilterBar.FilterText));

            ActivityIndicator _loadBackupsIndicator = new ActivityIndicator()
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness() { Top = 16 }
            };
            // Visibility and spinning both follow IsLoadingBackups, so the indicator only runs
            // while it can be seen.
            _loadBackupsIndicator.SetBinding(ActivityIndicator.IsVisibleProperty, nameof(_viewModel.IsLoadingBackups));
            _loadBackupsIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(_viewModel.IsLoadingBackups));

            StackLayout busyIndicatorView = new StackLayout()
            {
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    _loadBackupsIndicator
                }
            };
            // The 50-unit container is hidden together with its indicator, so no empty gap stays
            // above the list when nothing is loading.
            busyIndicatorView.SetBinding(ActivityIndicator.IsVisibleProperty, nameof(_viewModel.IsLoadingBackups));

            Label listingDataText = new Label
            {
                Text = _deviceModel.Dictionary.Text("jdoe_sId_200318_103201"),
                Margin = new Thickness() { Top = 15 },
                Style = ZalvarenLabelStyles.TableCellDetailStyle
            };
            // One converter instance is shared by the info text, the separator and the list, so
            // these three views change visibility together whenever BackupItems changes.
            listingDataText.SetBinding(IsVisibleProperty, nameof(_viewModel.BackupItems),
                converter: nullOrEmptyToIsVisibleConverter);

            BoxView _separator = new BoxView()
            {
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = _viewModel.BackupItems != null,
            };
            _separator.SetBinding(IsVisibleProperty, nameof(_viewModel.BackupItems),
                converter: nullOrEmptyToIsVisibleConverter);


            // Backuplist
            ListView backupList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                BindingContext = _viewModel,
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RefreshCommand = _viewModel.RefreshBackupListCommand,
                IsPullToRefreshEnabled = true
            };
            // With SelectionMode None no row stays selected, but ItemTapped still fires; an item
            // that is not a BackupItem reaches the view model as null.
            backupList.ItemTapped += (_, e) =>
            {
                _viewModel.OnItemSelected(e.Item as BackupItem);
            };

            backupList.SetBinding(ListView.ItemsSourceProperty,
                nameof(_viewModel.BackupItems));

            backupList.SetBinding(IsVisibleProperty, nameof(_viewModel.BackupItems),
                converter: nullOrEmptyToIsVisibleConverter);

            // Each row is a grid with a 30-unit icon column, a star-sized text column that takes
            // the remaining width and a 15-unit disclosure-arrow column.
            backupList.ItemTemplate = new DataTemplate(() =>
            {
                Label _icon = new Label
                {
                    HeightRequest = 25,
                    WidthRequest = 25,
                    FontSize = 25,
                    TextColor = ZalvarenColors.TextGreyColor,
                    Style = ZalvarenImageStyles.GlyphStyle
                };
                // The glyph is derived from the item's StorageState by the converter, so each
                // row's icon follows the state of its own backup.
                _icon.SetBinding(Label.TextProperty, nameof(BackupItem.StorageState),

                    converter: new StorageStateToGlyphConverter());


                Label _date = new Label
                {
                    Style = ZalvarenLabelStyles.TableCellBoldStyle
                };
                _date.SetBinding(Label.TextProperty, nameof(BackupItem.BackupDate));

                Label _name = new Label
                {
                    Style = ZalvarenLabelStyles.TableCellDetailStyle
                };
                _name.SetBinding(Label.TextProperty, nameof(BackupItem.Name));

                TruncLabel _description = new TruncLabel
                {
                    Style = ZalvarenLabelStyles.TableCellDetailStyle,
                    FontAttributes = FontAttributes.Italic
                };
                _description.SetBinding(Label.TextProperty, nameof(BackupItem.Description));

                StackLayout textView = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10, 0, 0, 0),
                    Spacing = 0,
                    Children =
                    {
                        _date,
                        _name,
                        _description
                    }
                };

                Grid _grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition() {Width = new GridLength(30)},
                        new ColumnDefinition() {Width = GridLength.Star},
                        new ColumnDefinition() {Width = new GridLength(15)}
                    },
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = 10
                };
                _grid.Children.Add(_icon, 0, 0);
                _grid.Children.Add(textView, 1, 0);
                _grid.Children.Add(new Image()
                {
                    Style = ZalvarenImageStyles.DisclosureIndicatorStyle
                }, 2, 0);

                return new ViewCell
                {
                    View = _grid
                };
            });

            // The list's IsRefreshing is not bound, so after a pull-to-refresh the spinner only
            // stops when the view model calls this callback.
            _viewModel.RefreshFinished = () => { backupList.IsRefreshing = false; };

            // The view stack becomes the page content first, and it is filled only at the end of
            // the constructor, once the whole layout tree is built.
            _viewStack = new ViewStack { BackgroundColor = ZalvarenColors.DefaultBackgroundColor };
            Content = _viewStack;
            var pageLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 10,
                BackgroundColor = ZalvarenColors.CellBackgroundColor,
                Children =
                {
                    new Label()
                    {
                        Text = _deviceModel.Dictionary.Text("asmith_sId_200302_171808"), // Backup
                        Margin = new Thickness() { Bottom = 10 },
                        Style = ZalvarenLabelStyles.TableCellDetailStyle
                    },
                    filterBar,
                    busyIndicatorView,
                    listingDataText,
                    _separator,
                    backupList
                }
            };


            StackLayout stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new BoxView
                    {
                        // The top and bottom boxes fill the screen insets above the navigation bar
                        // and below the content using the top-bar colour.
                        BackgroundColor = ZalvarenColors.TopBarBackgroundColor,
                        HeightRequest = AppConstants.AeraInsetTop
                    },
                    _navigationBar,
                    new Label()
                    {
                        Text = _deviceModel.Dictionary.Text("jdoe_sId_200318_111010"), // Description
                        Padding = new Thickness(10, 15, 10, 5),
                        Style = ZalvarenLabelStyles.TableCellDetailStyle
                    },
                    createBackupView,
                    startBackupBtn,

                    new Label()
                    {
                        Text = _deviceModel.Dictionary.Text("jdoe_sId_200318_111410"), // Result
                        Padding = new Thickness(10, 15, 10, 5),
                        Style = ZalvarenLabelStyles.TableCellDetailStyle
                    },
                    pageLayout
                }
            };
            // The bottom inset box is appended after the main layout; its negative top margin
            // pulls it 6 units up over the content above it.
            stackLayout.Children.Add(new BoxView()
            {
                BackgroundColor = ZalvarenColors.TopBarBackgroundColor,
                HeightRequest = AppConstants.AeraInsetBottom,
                Margin = new Thickness { Top = -6 }
            });
            _viewStack.Initialize(stackLayout);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The orientation is recorded from the current size each time the page appears: for
            // example, a width of 800 and a height of 480 gives landscape.
            _isLandscape = Width > Height;

            // Initialize runs on every appearance, including when the page shows again after a
            // pushed assistant is popped.
            _viewModel.Initialize();
        }

        protected override void OnDisappearing()
        {
            // Sleep mode is enabled again before the base handler runs whenever the page
            // disappears.
            EnableSleepMode(true);
            base.OnDisappearing();
        }

        void OnPagePopped(Page obj)
        {
            if (obj is BackupAndRestorePage)
            {
                Ioc.Current.GetInstance<IMainNavigation>().PagePopped -= OnPagePopped;
            }
        }

        public override async Task ShowAssistantAsync(string assistantName, string popupTitle = null)
        {
            // Without a connected device the call returns at once and no assistant is pushed, so
            // tapping the start-backup row then has no visible effect.
            if (!_deviceModel.IsConnected)
            {
                return;
            }

            // Ongoing device communication is cancelled before the assistant is created, so the
            // assistant does not start while an earlier exchange is still running.
            _deviceModel.CancelCommunication();
            // The cancel command pops the container and clears the reference, so later popups are
            // shown on this page again. The inner assistant page reference is kept.
            _assistantContainerPage = new AssistantContainerPage(this, assistantName, popupTitle)
            {
                CancelAssistantText = _deviceModel.Dictionary.Text("12"),
                CancelAssistantCommand = new Command(async () =>
                {
                    await _mainNavigation.RootNavigation.PopAsync();
                    _assistantContainerPage = null;
                })
            };
            // The inner assistant page is kept so that CloseAssistant can cancel it and prepare it
            // for release later.
            _assistantView = _assistantContainerPage.AssistantPage;

            await _mainNavigation.RootNavigation.PushAsync(_assistantContainerPage);
        }

        public override async Task ShowPopup(object bindingContext, PopupViewFactory.PopupViewType popupType)
        {
            // Popups go to the open assistant while the container page exists, so they appear
            // above the pushed assistant and not on this page, which is underneath it. The
            // reference is cleared in CloseAssistant and by the cancel command, so while it is set
            // every popup goes to the container page.
            if (_assistantContainerPage == null)
            {
                await base.ShowPopup(bindingContext, popupType);
            }
            else
            {
                await _assistantContainerPage.ShowPopup(bindingContext, popupType);
            }
        }

        /// <summary>
        /// Closing follows the same routing as ShowPopup, so a popup opened on the assistant
        /// container is also closed there.
        /// </summary>
        public override async Task ClosePopup()
        {
            if (_assistantContainerPage == null)
            {
                await base.ClosePopup();
            }
            else
            {
                await _assistantContainerPage.ClosePopup();
            }
        }

        public override void CloseAssistant()
        {
            // Teardown order: the assistant is cancelled first, then device communication is
            // stopped, and only then is the assistant prepared for release. The guard skips all
            // three when no assistant was ever shown.
            if (_assistantView != null)
            {
                _assistantView.Cancel();
                _deviceModel.CancelCommunication();
                _assistantView.PrepareToRelease();
            }

            // The method is synchronous, so the pop is started and the container reference is
            // cleared right after, without waiting for the pop to finish.
            Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync(true);
            _assistantContainerPage = null;
        }
    }
}
