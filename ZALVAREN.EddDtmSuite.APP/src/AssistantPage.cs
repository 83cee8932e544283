/*
 * Runs a step-by-step assistant driven by an AssistantManager. Initialize builds a vertical stack
 * of navigation bar, progress strip, page description, a scroll area holding an image area above a
 * parameter area, a bullet row and wizard buttons, then hands the manager callbacks for showing
 * pages, closing, titles, finishing and messages. The manager drives content through OnShowPage,
 * which on the main thread does several things in turn: it releases the previous page view,
 * optionally builds a page image, creates and reads a new page view with progress shown, recolors
 * the bullets and starts communication. ShowProgress, HideProgress and AndroidBackButton use the
 * manager, so they need Initialize first.
 */
namespace ZALVAREN.EddDtmSuite.APP
{
    using Model;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using ZALVAREN.EddDtmSuite.APP.Model.Pages;
    using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using JalvaVio.App.View.Core;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Zalvaren.App.View.Core.ZalvarenControls;
    using Zalvaren.App.View.Core.Styles;

    /// <summary>
    /// Class of assistant page.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.StackLayout" />
    public class AssistantPage : StackLayout
    {
        /// <summary>
        /// Determines whether this instance is initialized.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Determines whether [is back navigation enabled].
        /// </summary>
        private bool _isBackNavigationEnabled;

        /// <summary>The assistant manager.</summary>
        private AssistantManager _assistantManager;

        /// <summary>The image view area.</summary>
        private ContentView _imageViewArea;

        /// <summary>The parameter view area.</summary>
        private ContentView _parameterViewArea;

        /// <summary>The scroll area.</summary>
        private ScrollView _scrollArea;

        /// <summary>The data page view.</summary>
        private IPageView _dataPageView;

        /// <summary>The parent.</summary>
        private ISplitViewController _parent;

        /// <summary>The page description.</summary>
        private ContentView _pageDescription;

        /// <summary>The page image.</summary>
        private View _pageImage;

        /// <summary>Indicates whether page show image.</summary>
        private bool _showImage;

        /// <summary>The image.</summary>
        private UiElementImage _uiImage;

        /// <summary>The bullet list.</summary>
        private Label[] _bulletList;

        /// <summary>
        /// True only after Initialize has run to its end; Initialize checks the backing field and
        /// returns at once on later calls.
        /// </summary>
        public bool IsInitialized => _isInitialized;

        /// <summary>
        /// Gets the navigation bar.
        /// </summary>
        /// <value>
        /// The navigation bar.
        /// </value>
        public NavigationBarView NavigationBar { get; private set; }

        /// <summary>
        /// Tree update is required action.
        /// </summary>
        public Action TreeUpdateRequired { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssistantPage"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public AssistantPage(ISplitViewController parent)
        {
            // Initialization waits for Initialize, while back navigation starts allowed; the back
            // action reads that flag before doing anything.
            this._isInitialized = false;
            this._isBackNavigationEnabled = true;
            this.Padding = 0.0;
            this.Spacing = 0.0;
            this.BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.HorizontalOptions = LayoutOptions.FillAndExpand;

            // The parent is used for popups, page view creation and closing the assistant;
            // PrepareToRelease sets it to null.
            this._parent = parent;
        }

        /// <summary>
        /// Initializes the specified assistant.
        /// </summary>
        /// <param name="assistant">The assistant.</param>
        /// <param name="isLandscape">if set to <c>true</c> device is in landscape mode.</param>
        /// <param name="dataModel">Data model.</param>
        public void Initialize(object assistant, bool isLandscape, DeviceDataModel dataModel)
        {
            // This guard keeps repeated calls from adding children and callbacks a second time.
            if (this._isInitialized == true)
            {
                // already initialized
                return;
            }

            // The as cast yields null for any other type, and the next line then throws
            // NullReferenceException, so callers must pass an AssistantManager.
            this._assistantManager = assistant as AssistantManager;
            // The manager is initialized before its Title, ProgressInfo and BulletListItemsCount
            // are read below.
            this._assistantManager.Initialize(dataModel, this._parent);

            // The back action is queued on the main thread. If the manager reports an action
            // needing cancellation, a progress popup is shown while CancelAction runs on a pool
            // thread and is then closed. OnPageLeaving then runs off the UI thread before the
            // parent closes the assistant.
            this.NavigationBar = new Zalvaren.App.View.Core.ZalvarenControls.NavigationBarView(" ", " ", new Action(() =>
                {
                    ThreadHelper.BeginInvokeOnMainThread(async () =>
                    {
                        if (!this._isBackNavigationEnabled)
                        {
                            return;
                        }

                        if (this._assistantManager.IsCancelActionRequired())
                        {
                            await this._parent.ShowPopup(this._assistantManager, PopupViewFactory.PopupViewType.progress);
                            await Task.Run(() => { this._assistantManager.CancelAction(); });
                            await this._parent.ClosePopup();
                        }

                        // This runs whether or not a cancel happened, and the out value is
                        // discarded.
                        await Task.Run(() => { this._assistantManager.OnPageLeaving(false, out _); });
                        this._parent.CloseAssistant();
                    });
                }), null, null, async () =>
                {
                    // Stop is requested with the parent only when it is a Xamarin.Forms Page;
                    // otherwise the as cast passes null.
                    await ServiceRecordingManager.RequestStopAsync(this._parent as Xamarin.Forms.Page);
                }, Xamarin.Forms.Device.Idiom == TargetIdiom.Tablet, double.NaN);
            // Both height and minimum height are set so the bar keeps a fixed height in the stack.
            this.NavigationBar.HeightRequest = AppConstants.NavigationBarHeight;
            this.NavigationBar.MinimumHeightRequest = AppConstants.NavigationBarHeight;
            // The title comes from the manager; the same dictionary text "12" is reused by the
            // SetTitle callback and as the progress popup CancelText.
            this.NavigationBar.SetTitle(this._assistantManager.Title, dataModel.Dictionary.Text("12"));
            this.NavigationBar.IsBackNavEnabled = true;
            this.NavigationBar.IsShareVisible = false;
            this.NavigationBar.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.Children.Add(this.NavigationBar);

            // The bar's BindingContext is the manager's ProgressInfo, so ShowProgress and
            // HideProgress toggle it only through the IsVisible binding.
            CustomProgressBar progressBar = new CustomProgressBar
            {
                HeightRequest = AppConstants.ProgressViewHeight,
                BackgroundColor = AppConstants.ProgressBackgroundColor,
                BarColor = AppConstants.ProgressForeColor,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BindingContext = this._assistantManager.ProgressInfo,
            };
            // nameof yields only the property names, which serve as binding paths relative to
            // ProgressInfo.
            progressBar.SetBinding(CustomProgressBar.ProgressProperty, nameof(_assistantManager.ProgressInfo.ProgressInformationProgressValue));
            progressBar.SetBinding(VisualElement.IsVisibleProperty, nameof(_assistantManager.ProgressInfo.ProgressInformationProgressIsVisible));
            // The wrapper has its own height and background, so the grey strip stays in place when
            // the bound bar is hidden.
            ContentView progressView = new ContentView
            {
                HeightRequest = AppConstants.ProgressViewHeight,
                MinimumHeightRequest = AppConstants.ProgressViewHeight,
                BackgroundColor = AppConstants.LightGrayBackgroundColor,
                Content = progressBar,
            };
            this.Children.Add(progressView);

            Label infoText = new Label
            {
                FontSize = 14,
                VerticalOptions = LayoutOptions.EndAndExpand,
                TextColor = AppConstants.DisabledForegroundColor,
            };
            // The binding path is set now, but its BindingContext is assigned only when a page
            // model with HeaderAndImageCreatedByParentView is shown.
            infoText.SetBinding(Label.TextProperty, nameof(PageViewModelBase.PageInfoText));
            this._pageDescription = new ContentView
            {
                Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 0.0, AppConstants.HorizontalParameterPagePadding, 4.0),
                MinimumHeightRequest = 50,
                BackgroundColor = AppConstants.LightGrayBackgroundColor,
                Content = infoText,
            };
            this.Children.Add(this._pageDescription);

            // The image area and parameter area share one scroll stack, so they scroll together.
            this._imageViewArea = new ContentView
            {
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                VerticalOptions = LayoutOptions.Start,
            };

            this._parameterViewArea = new ContentView
            {
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // Only tablets get the extra padding around parameters.
            if (Xamarin.Forms.Device.Idiom == TargetIdiom.Tablet)
            {
                this._parameterViewArea.Padding = new Thickness(30, 20);
            }

            this._scrollArea = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        this._imageViewArea,
                        this._parameterViewArea,
                    },
                },
            };
            this.Children.Add(this._scrollArea);

            // bind manager, so that the assistant always knows what should it show
            this._assistantManager.OnShowPage = (parameterPageModel, isUploadProgressViewRequired, prePageAction) =>
            {
                this._assistantManager.IsPageCommunicationRunning = true;
                ThreadHelper.BeginInvokeOnMainThread(async () =>
                {
                    // This is reset per page so an image from the previous page is hidden when the
                    // new page has none.
                    this._showImage = false;

                    // release the previous page
                    this._dataPageView?.PrepareToRelease();

                    // There are two cases. In the first, this page shows the description and
                    // image. In the second, the hosted view draws them itself and both areas are
                    // hidden.
                    if (parameterPageModel.HeaderAndImageCreatedByParentView)
                    {
                        // image and block name created at this level
                        this._pageDescription.IsVisible = true;
                        infoText.BindingContext = parameterPageModel;

                        // output diagram droped, only image
                        ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Page selectedPage = parameterPageModel.SelectedPage;

                        if (selectedPage != null)
                        {
                            // An image is shown when either PictureId or PictureGenerator has
                            // non-whitespace text; when both are null or blank there is no image.
                            this._showImage = !string.IsNullOrWhiteSpace(selectedPage.PictureId) || !string.IsNullOrWhiteSpace(selectedPage.PictureGenerator);
                            if (this._showImage)
                            {
                                this._uiImage = new UiElementImage
                                {
                                    Id = "image",
                                    StaticImageName = selectedPage.PictureId,
                                    PictureGeneratorName = selectedPage.PictureGenerator,
                                    AssistantMode = true,
                                    BlockIndex = parameterPageModel is IBlockPageViewModel ? (parameterPageModel as IBlockPageViewModel).PageBlockNo : this._assistantManager.BlockIndex,
                                };
                                // UpdateImage runs on the element before CreateElement builds its
                                // view.
                                this.UpdateImage();

                                this._pageImage = new UiElementFactory().CreateElement(this._uiImage, null);
                            }
                        }

                        // Hint: if GenericPageViewModel is used outside of the assistant as the top level
                        (parameterPageModel as GenericPageViewModel)?.HasImage(this._showImage);
                        if (this._showImage)
                        {
                            this._imageViewArea.Content = this._pageImage;
                            this._imageViewArea.IsVisible = true;
                        }
                        else
                        {
                            this._imageViewArea.IsVisible = false;
                        }

                        selectedPage = null;
                    }
                    else
                    {
                        // image and block name created by hosted view
                        this._imageViewArea.IsVisible = false;
                        this._pageDescription.IsVisible = false;
                    }

                    // new view
                    var pageView = UiElementFactory.CreatePageView(parameterPageModel, this._parent);
                    this._parameterViewArea.Content = pageView;
                    this._dataPageView = pageView as IPageView;
                    this._dataPageView?.Initialize();

                    // set callback
                    parameterPageModel.ParameterUpdateCallback = () =>
                    {
                        if (this._dataPageView != null)
                        {
                            this.UpdateImage();
                        }
                    };

                    // read data
                    if (isUploadProgressViewRequired)
                    {
                        // The title comes from the manager and falls back to dictionary text
                        // "5400" when it is null or empty.
                        string progressTitle = this._assistantManager.GetPageUploadTitle();
                        if (string.IsNullOrEmpty(progressTitle))
                        {
                            progressTitle = dataModel.Dictionary.Text("5400");
                        }

                        this._assistantManager.ProgressInfo.ProgressInformationTitle = progressTitle;
                        this._assistantManager.ProgressInfo.CancelText = dataModel.Dictionary.Text("12");
                        // The cancelable popup is awaited before reading begins, so it is visible
                        // during the read.
                        await this._parent.ShowPopup(this._assistantManager.ProgressInfo, PopupViewFactory.PopupViewType.CancelableProgress);
                    }

                    // The progress bar stays visible while the page reads data and prePageAction
                    // runs.
                    this.ShowProgress();
                    await this._dataPageView?.ReadDataFromDevice();
                    // prePageAction runs after the read completes and before the upload popup is
                    // closed.
                    prePageAction?.Invoke();
                    this.HideProgress();

                    if (isUploadProgressViewRequired)
                    {
                        await this._parent.ClosePopup();
                    }

                    // For wizard pages, the forward state is checked once now and again each time
                    // the page calls SetNextIsEnabled; the bool argument is ignored.
                    if (parameterPageModel is IWizardPageViewModelExtension pageModel)
                    {
                        // connect page state
                        this._assistantManager.CheckCanGoForward();
                        pageModel.SetNextIsEnabled = (bool _) => this._assistantManager.CheckCanGoForward();
                    }

                    // bullet list colors
                    for (int index = 0; index < this._bulletList.Length; index++)
                    {
                        // Only the bullet whose index equals BulletListPassedItems gets the
                        // company color, and all others stay grey. For example, with 4 bullets and
                        // 2 passed items, bullets 0, 1 and 3 are grey and bullet 2 is colored.
                        this._bulletList[index].TextColor = index == this._assistantManager.BulletListPassedItems ? ZalvarenColors.CompanyColor : AppConstants.LightGrayBackgroundColor;
                    }

                    // trigger data update after the page is shown -> "double binding"
                    await Task.Run(() =>
                    {
                        // Communication starts on a pool thread only after the page is on screen
                        // and its data has been read.
                        this._dataPageView?.StartCommunication();
                    });
                    this._assistantManager.IsPageCommunicationRunning = false;
                });
            };

            this._assistantManager.OnClosePage = () =>
            {
                // Closing a page cancels whatever the current view is doing.
                this._dataPageView.OnCancel();
            };

            this._assistantManager.SetTitle = (title) =>
            {
                // Title changes are queued on the main thread, so the manager may call this from
                // any thread.
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    this.NavigationBar.SetTitle(title, dataModel.Dictionary.Text("12"));
                });
            };

            this._assistantManager.OnFinish = (updateNavigation) =>
            {
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    // When requested, the tree update runs before the assistant closes.
                    if (updateNavigation) this.TreeUpdateRequired?.Invoke();

                    // navigate back to the previous page
                    this._parent.CloseAssistant();
                });
            };

            StackLayout bulletListItems = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Padding = 4,
                Spacing = 4,
            };
            // The bullet count is read once here, and later pages only recolor these labels;
            // OnShowPage relies on this array existing.
            this._bulletList = new Label[this._assistantManager.BulletListItemsCount];
            for (int index = 0; index < this._bulletList.Length; index++)
            {
                this._bulletList[index] = new Label { Text = "●", FontSize = 18, TextColor = AppConstants.LightGrayBackgroundColor, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, };
                bulletListItems.Children.Add(this._bulletList[index]);
            }

            this.Children.Add(bulletListItems);

            // The buttons receive the manager directly and act on it.
            WizardButtons buttonLayout = new WizardButtons(this._assistantManager);
            this.Children.Add(buttonLayout);

            // Messages are shown only when the parent implements IMessageBox; otherwise they are
            // dropped.
            this._assistantManager.OnMessage = (title, msg) => (this._parent as IMessageBox)?.InfoMessage(title, msg);
            // The first page is requested only after every callback and the bullet array are in
            // place, because OnShowPage uses them.
            this._assistantManager.ShowFirstPage();

            // The flag is set last, so an exception earlier leaves the page marked uninitialized.
            this._isInitialized = true;
        }

        /// <summary>
        /// Updates the image.
        /// </summary>
        private void UpdateImage()
        {
            if (!this._showImage && this._uiImage == null) return;
            this._uiImage.UpdateImage();
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        internal void Cancel()
        {
            // This acts only when a page view exists: the manager is cancelled first, then the
            // view is released.
            if (this._dataPageView != null)
            {
                this._assistantManager.Cancel();
                this._dataPageView.PrepareToRelease();
            }
        }

        /// <summary>
        /// Prepares to release.
        /// </summary>
        internal void PrepareToRelease()
        {
            // After this the page has no children and no parent controller.
            this._dataPageView?.PrepareToRelease();

            this.Children.Clear();
            this._parent = null;
        }

        /// <summary>
        /// Sets the connection change immediately.
        /// </summary>
        /// <param name="isConnected">if set to <c>true</c> [is connected].</param>
        internal void OnConnectionStateChanged(bool isConnected)
        {
            // The bar always reflects the new state. On disconnect the current view is cancelled,
            // while a reconnect only updates the bar.
            this.NavigationBar.SetConnectionState(isConnected);

            if (this._dataPageView != null)
            {
                if (!isConnected)
                {
                    this._dataPageView.OnCancel();
                }
            }
        }

        /// <summary>
        /// Called when the page is resumed.
        /// </summary>
        internal void OnResume()
        {
            this._dataPageView?.OnResume();
        }

        /// <summary>
        /// Reads the data from device.
        /// </summary>
        internal void ReadDataFromDevice()
        {
        }

        /// <summary>
        /// Shows the loading indicator.
        /// </summary>
        internal void ShowProgress()
        {
            // Because the progress bar's IsVisible is bound to this property, setting it shows the
            // bar.
            this._assistantManager.ProgressInfo.ProgressInformationProgressIsVisible = true;
        }

        /// <summary>
        /// Hides the loading indicator.
        /// </summary>
        internal void HideProgress()
        {
            this._assistantManager.ProgressInfo.ProgressInformationProgressIsVisible = false;
        }

        /// <summary>
        /// Android back button cliked.
        /// </summary>
        internal void AndroidBackButton()
        {
            // The hardware back button goes to the manager's OnBack rather than the navigation bar
            // action, so no cancel popup or CloseAssistant happens here.
            this._assistantManager.OnBack();
        }
    }
}
