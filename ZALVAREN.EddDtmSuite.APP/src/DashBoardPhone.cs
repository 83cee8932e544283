/*
 * Builds the phone layout of a device dashboard: a navigation bar, a progress bar, a device header
 * with picture, type and serial number, a measured-value bar and a menu of four entries. Almost
 * every control binds to the view model inherited from the base class, so values, colors and
 * visibility change through bindings rather than through code here. The measured-value bar takes
 * one of two layouts depending on _isPlicsmobile. One is a three-column grid with fixed value
 * slots. The other is a two-column grid whose left list the view model fills later through the
 * CreatePlicsmobileList callback set at the end of the constructor. The finished layout becomes
 * the root of a ViewStack, which is the page content.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class DashBoardPhone : DashBoardBase
    {
        /// <summary>
        /// Horizontal inset used as the left margin of both section header labels and as the
        /// horizontal padding of the list grid.
        /// </summary>
        private const int _leftMargin = 6;
        /// <summary>
        /// Top and bottom margins shared by both section header labels, so the two headers keep the
        /// same spacing.
        /// </summary>
        private const int _headerTopMargin = 16;
        private const int _headerBottomMargin = 5;
        private const int _mvalLabelFontSize = 14;
        /// <summary>
        /// Font size of the first measured value only; the second and third values use a style
        /// instead.
        /// </summary>
        private const int _bigMvalFontSize = 26;
        /// <summary>
        /// A static constructor runs once for the type before any instance is built, so
        /// _mvLabelColor is set before the instance constructor reads it for lastSwitchOnOffText.
        /// </summary>
        static DashBoardPhone()
        {
            _mvLabelColor = ZalvarenColors.DisabledForegroundColor;
        }

        /// <summary>
        /// The base constructor runs before this body. The body reads _viewModel, _deviceModel,
        /// _progressInfo and _isPlicsmobile without assigning them, so they must be ready when the
        /// base constructor returns.
        /// </summary>
        public DashBoardPhone(VvoDevice device, Action<ZALVAREN.APP.ServiceInterface.IDiagnosis> startDiagnosticView)
            : base(device, startDiagnosticView)
        {
            // One recognizer per measured-value slot is shared by that slot's name label and value
            // label, so tapping either label runs the same switch command.
            var tgr1 = new TapGestureRecognizer { Command = _viewModel.Mv1SwitchCommand };
            var tgr2 = new TapGestureRecognizer { Command = _viewModel.Mv2SwitchCommand };
            var tgr3 = new TapGestureRecognizer { Command = _viewModel.Mv3SwitchCommand };
            // The bar binds to _progressInfo rather than to the view model. It is 5 units high and
            // is hidden whenever ProgressInformationProgressIsVisible is false.
            var progress = new CustomProgressBar { HeightRequest = 5, BarColor = ZalvarenColors.ProgressForeColor, BackgroundColor = ZalvarenColors.ProgressBackgroundColor, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = _progressInfo }; ;
            progress.SetBinding(CustomProgressBar.ProgressProperty, "ProgressInformationProgressValue");
            progress.SetBinding(IsVisibleProperty, "ProgressInformationProgressIsVisible");

            // The title text is passed only on platforms other than Android; on Android it is
            // null. The close callback posts to the main thread before awaiting ClosePageAsync,
            // and the last callback asks ServiceRecordingManager to stop recording for this page.
            _navigationBar = new NavigationBarView(device.DeviceTag, Device.RuntimePlatform == Device.Android ? null : _deviceModel.Dictionary.Text("5349"), () =>
            {
                ThreadHelper.BeginInvokeOnMainThread(async () =>
                {
                    await ClosePageAsync();
                });
            }, null, null, async () => { await ServiceRecordingManager.RequestStopAsync(this); });
            // Setting both the requested and the minimum height keeps the bar at
            // AppConstants.NavigationBarHeight even when the page layout is short of space.
            _navigationBar.HeightRequest = AppConstants.NavigationBarHeight;
            _navigationBar.MinimumHeightRequest = AppConstants.NavigationBarHeight;
            _navigationBar.IsBackNavEnabled = true;

            var dtmPicture = new Image { BindingContext = _viewModel, HeightRequest = 70, WidthRequest = 54, Margin = new Thickness(18, 0) };
            // DtmId is turned into an image source by _imageConverter, one way only, so the
            // picture follows the view model but never writes back.
            dtmPicture.SetBinding(Image.SourceProperty, "DtmId", BindingMode.OneWay, _imageConverter);

            var deviceType = new Label { BindingContext = _viewModel, Style = ZalvarenLabelStyles.TableCellBoldStyle };
            deviceType.SetBinding(Label.TextProperty, "DeviceName");

            var deviceSerialnumber = new Label { BindingContext = _viewModel, Style = ZalvarenLabelStyles.TableCellBoldStyle };
            deviceSerialnumber.SetBinding(Label.TextProperty, "DeviceSerialnumber");

            var statusLabel = new Label { BindingContext = _viewModel, HorizontalOptions = LayoutOptions.Center, Style = ZalvarenLabelStyles.DescriptionMicroStyle, HorizontalTextAlignment = TextAlignment.Center };
            statusLabel.SetBinding(Label.TextProperty, "StatusText");

            var statusIcon = new Image { BindingContext = _viewModel, HeightRequest = 50, WidthRequest = 50 };
            // NamurIcon goes through _statusIconConverter, and a tap on the icon runs
            // StatusInfoCommand.
            statusIcon.SetBinding(Image.SourceProperty, "NamurIcon", BindingMode.OneWay, _statusIconConverter);
            statusIcon.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.StatusInfoCommand });

            var mValueName1 = new Label { BindingContext = _viewModel, Margin = new Thickness(0, 0, 0, 4), Style = ZalvarenLabelStyles.DescriptionMicroStyle, HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.TailTruncation };
            mValueName1.SetBinding(Label.TextProperty, "MValueName1");
            mValueName1.GestureRecognizers.Add(tgr1);
            // Only the first value also binds its text color, to MValue1Color; the other two
            // values keep their style color.
            var mValue1 = new Label { BindingContext = _viewModel, FontSize = _bigMvalFontSize, FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.TailTruncation };
            mValue1.SetBinding(Label.TextProperty, "MValue1");
            mValue1.SetBinding(Label.TextColorProperty, "MValue1Color");
            mValue1.GestureRecognizers.Add(tgr1);

            var mValueName2 = new Label { BindingContext = _viewModel, Margin = new Thickness(0, 0, 0, 6), Style = ZalvarenLabelStyles.DescriptionMicroStyle, HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.TailTruncation };
            mValueName2.SetBinding(Label.TextProperty, "MValueName2");
            mValueName2.GestureRecognizers.Add(tgr2);
            var mValue2 = new Label { BindingContext = _viewModel, Style = ZalvarenLabelStyles.DescriptionBoldStyle, HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.TailTruncation };
            mValue2.SetBinding(Label.TextProperty, "MValue2");
            mValue2.GestureRecognizers.Add(tgr2);

            var mValueName3 = new Label { BindingContext = _viewModel, Margin = new Thickness(0, 0, 0, 4), Style = ZalvarenLabelStyles.DescriptionMicroStyle, HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.TailTruncation };
            mValueName3.SetBinding(Label.TextProperty, "MValueName3");
            mValueName3.GestureRecognizers.Add(tgr3);
            var mValue3 = new Label { BindingContext = _viewModel, Style = ZalvarenLabelStyles.DescriptionBoldStyle, HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.TailTruncation };
            mValue3.SetBinding(Label.TextProperty, "MValue3");
            mValue3.GestureRecognizers.Add(tgr3);

            // Unlike the labels above, this text is set once from the dictionary and has no
            // binding. It wraps by word so that long text grows in height instead of being cut
            // off.
            var lastSwitchOnOffText = new Label { Padding = new Thickness(10, 10, 0, 10), FontSize = 14 };
            lastSwitchOnOffText.TextColor = _mvLabelColor;
            lastSwitchOnOffText.HorizontalTextAlignment = TextAlignment.Start;
            lastSwitchOnOffText.LineBreakMode = LineBreakMode.WordWrap;
            lastSwitchOnOffText.Text = _deviceModel.Dictionary.Text("userA_sId_180328_100756");

            // Shows a running activity indicator for as long as IsLoadingMv is true and collapses
            // when it turns false.
            var loadingMvContainer = new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = ZalvarenColors.CellBackgroundColor, BindingContext = _viewModel };
            loadingMvContainer.Content = new ActivityIndicator { IsRunning = true, HeightRequest = 32, WidthRequest = 32 };
            loadingMvContainer.SetBinding(IsVisibleProperty, "IsLoadingMv");

            var mvBar = new Grid { Padding = new Thickness(0, 10, 0, 0), BackgroundColor = ZalvarenColors.CellBackgroundColor };

            // Layout with a list. Star widths 70 and 30 give the left column seven tenths of the
            // width left after column spacing. The left stack holds the loading indicator, the
            // list grid and the switch text; the right stack holds the status.
            if (_isPlicsmobile)
            {
                mvBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star) });
                mvBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });

                _pmobMvList = new Grid { BackgroundColor = ZalvarenColors.CellBackgroundColor, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(_leftMargin, 4) };
                mvBar.Children.Add(new StackLayout { BackgroundColor = ZalvarenColors.CellBackgroundColor, Spacing = 0, Padding = new Thickness(0, 10, 0, 0), Children = { loadingMvContainer, _pmobMvList, lastSwitchOnOffText } }, 0, 0);
                // The 66-wide BoxView has the same color as the cell background, so it only sets a
                // minimum width for the status column.
                mvBar.Children.Add(new StackLayout { Margin = new Thickness(6, 6, 0, 0), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, Spacing = 0, Children = { new BoxView { WidthRequest = 66, HeightRequest = 1, Color = ZalvarenColors.CellBackgroundColor }, statusIcon, statusLabel } }, 1, 0);
            }
            else
            {
                // Three rows: a fixed 10-unit gap, a star row for the values, and an auto row
                // sized to the switch text. Row 0 is left empty as spacing.
                mvBar.RowDefinitions.Add(new RowDefinition { Height = 10 });
                mvBar.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                mvBar.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                // Star widths 40, 30 and 30 split the width left after column spacing in that
                // ratio, so the large first value gets four tenths of it.
                mvBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                mvBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
                mvBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });

                mvBar.Children.Add(new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Center, Spacing = 0, Children = { mValue1, loadingMvContainer, mValueName1 } }, 0, 1);
                mvBar.Children.Add(new StackLayout { HorizontalOptions = LayoutOptions.Center, Spacing = 0, Children = { mValue2, mValueName2, mValue3, mValueName3 } }, 1, 1);
                mvBar.Children.Add(new StackLayout { Margin = new Thickness(0, 6, 0, 0), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, Spacing = 0, Children = { statusIcon, statusLabel } }, 2, 1);

                mvBar.Children.Add(lastSwitchOnOffText, 0, 2);
                // Spanning two columns lets the text run under the first and second value columns,
                // but not under the status column.
                lastSwitchOnOffText.SetValue(Grid.ColumnSpanProperty, 2);
            }

            // set menuentries
            _menuEntry[(int)MenuSelection.Setup] = new ZalvarenMenuEntry(JalvaVioIcon.Setup, ZalvarenColors.DashboardSetupColor, _deviceModel.Dictionary.Text("userB_sId_20"), _deviceModel.Dictionary.Text("userA_sId_180328_100933"), _viewModel.ParameterCommand, true);
            _menuEntry[(int)MenuSelection.Diagnostic] = new ZalvarenMenuEntry(JalvaVioIcon.Diagnosis, ZalvarenColors.DashboardDiagnosticsColor, _deviceModel.Dictionary.Text("100"), _deviceModel.Dictionary.Text("userA_sId_180328_101008"), _viewModel.DiagnoseCommand, _viewModel.IsDiagnoseAvailable);
            _menuEntry[(int)MenuSelection.BackupAndRestore] = new ZalvarenMenuEntry(JalvaVioIcon.BackupAndRestore, ZalvarenColors.DashboardBackupAndRestoreColor, _deviceModel.Dictionary.Text("userC_sId_200318_122501"), _deviceModel.Dictionary.Text("userC_sId_200318_122643"), _viewModel.BackupCommand, _viewModel.IsBackupAndRestoreAvailable);
            _menuEntry[(int)MenuSelection.Report] = new ZalvarenMenuEntry(JalvaVioIcon.Report, ZalvarenColors.DashboardReportsAndDocumentationColor, _deviceModel.Dictionary.Text("userC_sId_210602_142126"), _deviceModel.Dictionary.Text("userC_sId_210602_151226"), _viewModel.ReportsAndDocumentationCommand, _viewModel.IsReportsAndDocumentationAvailable);

            // The navigation bar and the progress bar stay fixed at the top, and everything else
            // scrolls. The scrolled part holds a header, the device row, a 2-unit gap, the
            // measured-value bar, a second header and the menu. The menu reads the same _menuEntry
            // slots filled above, so those assignments must come first.
            var content = new StackLayout { BackgroundColor = ZalvarenColors.DefaultBackgroundColor, Padding = 0, Spacing = 0, Children = { _navigationBar, progress, 
				new ScrollView 
					{
						Content = new StackLayout { BackgroundColor = ZalvarenColors.DefaultBackgroundColor, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Children = {
							new Label { Text = _deviceModel.Dictionary.Text("sId_1"), Style = ZalvarenLabelStyles.TableCellDetailStyle, Margin = new Thickness(_leftMargin, _headerTopMargin, 0, _headerBottomMargin) },
							new StackLayout { Padding = new Thickness(6, 10), Orientation = StackOrientation.Horizontal, BackgroundColor = ZalvarenColors.CellBackgroundColor, Spacing = 0, Children = {dtmPicture, new StackLayout { Padding = new Thickness(10, 10), Spacing = 0, Children = { new VLabel{ Text = _deviceModel.Dictionary.Text("28"), Margin = new Thickness(0, 8, 0, 0), Style = ZalvarenLabelStyles.TableCellDetailStyle, TextColor = ZalvarenColors.TextLightGreyColor }, deviceType,
                            new VLabel{ Text = _deviceModel.Dictionary.Text("1099"), Margin = new Thickness(0, 8, 0, 0), Style = ZalvarenLabelStyles.TableCellDetailStyle, TextColor = ZalvarenColors.TextLightGreyColor }, deviceSerialnumber } } } },
							new BoxView { HeightRequest = 2},
							mvBar,
							new Label { Text = _deviceModel.Dictionary.Text("userD_sId_180410_112123"),  Style = ZalvarenLabelStyles.TableCellDetailStyle, Margin = new Thickness(_leftMargin, _headerTopMargin, 0, _headerBottomMargin) },
							new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 2, Children = { _menuEntry[(int)MenuSelection.Setup], _menuEntry[(int)MenuSelection.Diagnostic], _menuEntry[(int)MenuSelection.BackupAndRestore], _menuEntry[(int)MenuSelection.Report] } }
						}}
					}
				}
			};

            // The stack is set as the page content and then initialized with the built layout as
            // its first view.
            _viewStack = new ViewStack { BackgroundColor = ZalvarenColors.TopBarBackgroundColor };

            Content = _viewStack;
            _viewStack.Initialize(content);

            // Called by the view model with a list of items. It clears the list grid first, so a
            // repeated call replaces the rows instead of adding to them. Each item fills row i:
            // column 0 holds label over tag, and column 1 holds value over name. For example,
            // three items give rows 0 to 2 and six stacks in all.
            _viewModel.CreatePlicsmobileList = (lst) =>
            {
                int i = 0;
                _pmobMvList.Children.Clear();
                foreach (var plicsmobileMv in lst)
                {
                    // One recognizer per item is shared by its four labels, so a tap anywhere on
                    // the row runs that item's MvSwitchCommand.
                    var tgr = new TapGestureRecognizer { Command = plicsmobileMv.MvSwitchCommand };
                    var label = new Label { BindingContext = plicsmobileMv, Style = ZalvarenLabelStyles.TableCellDetailStyle };
                    label.SetBinding(Label.TextProperty, "MLabel");
                    label.GestureRecognizers.Add(tgr);
                    var tag = new Label { BindingContext = plicsmobileMv, Style = ZalvarenLabelStyles.TableCellDetailStyle };
                    tag.SetBinding(Label.TextProperty, "Tag");
                    tag.GestureRecognizers.Add(tgr);

                    _pmobMvList.Children.Add(new StackLayout { Padding = new Thickness(0, 4), Spacing = 0, Children = { label, tag } }, 0, i);

                    var mvName = new Label { BindingContext = plicsmobileMv, Style = ZalvarenLabelStyles.TableCellDetailStyle, HorizontalTextAlignment = TextAlignment.Center };
                    mvName.SetBinding(Label.TextProperty, "MValueName");
                    mvName.GestureRecognizers.Add(tgr);
                    var mvValue = new Label { BindingContext = plicsmobileMv, Style = ZalvarenLabelStyles.TableCellDetailStyle, HorizontalTextAlignment = TextAlignment.Center };
                    mvValue.SetBinding(Label.TextProperty, "MValue");
                    mvValue.GestureRecognizers.Add(tgr);

                    _pmobMvList.Children.Add(new StackLayout { Padding = new Thickness(0, 4), Spacing = 0, Children = { mvValue, mvName } }, 1, i);
                    // The row counter advances only after both cells are added, which keeps an
                    // item's two stacks in the same row.
                    i++;
                }
            };
        }
    }
}
