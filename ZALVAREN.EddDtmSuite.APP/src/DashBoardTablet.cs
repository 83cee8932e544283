/*
 * Builds the tablet layout of a device dashboard page: a navigation bar, a thin progress bar, a
 * menu column on the left and an info column on the right with product data, measured values and a
 * status icon. The constructor creates every control and binds it to properties of the inherited
 * view model, progress object and device dictionary. Tap gestures are routed to view-model
 * commands. For one device kind, selected by the inherited _isPlicsmobile flag, the measured-value
 * area starts as an empty grid, and the view model fills it later through the delegate assigned at
 * the end of the constructor. The assembled layout becomes the first view of a ViewStack that
 * serves as the page content.
 */
using System;
using Zalvaren.App.View.Core.Styles;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model;
using Xamarin.Forms;
using Zalvaren.App.View.Core.ZalvarenControls;
using JalvaVio.App.View.Core;
using Zalvaren.App.View.Core;
using Device = Xamarin.Forms.Device;
using VvoDevice = ZALVAREN.EddDtmSuite.APP.Model.VvoDevice;
using static ZALVAREN.EddDtmSuite.APP.Model.AppConstants;
using System.Collections.Generic;
using JalvaVio.App.Core;
using File = System.IO.File;
using Grid = Xamarin.Forms.Grid;
using SkiaSharp;
using System.IO.Compression;
namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Adds only layout code to the inherited dashboard; fields such as _viewModel, _deviceModel,
    /// _menuEntry, _navigationBar and _pmobMvList are not declared here and come from the base
    /// type.
    /// </summary>
    public class DashBoardTablet : DashBoardBase
    {
        /// <summary>
        /// Sizes are in Xamarin.Forms device-independent units; the big pair is for the main value
        /// and the normal pair is for secondary values and list rows.
        /// </summary>
        private const int _leftMargin = 6;
        private const int _infoTextFontSize = 16;
        private const int _mvalFontSize = 28;
        private const int _mvalLabelFontSize = 14;
        private const int _bigMvalFontSize = 48;
        private const int _bigMvalLabelFontSize = 16;
        private const int _statusFontSize = 16;

        /// <summary>
        /// _mvTextColor and _mvLabelColor are assigned in a static constructor, so they are static
        /// fields shared by every instance. The static constructor runs before the first instance
        /// constructor, so the labels built below already read the tablet colours.
        /// </summary>
        static DashBoardTablet()
        {
            _mvTextColor = ZalvarenColors.DashboardMeasurementValueColor;
            _mvLabelColor = ZalvarenColors.TextGreyColor;
        }

        /// <summary>
        /// Every control below reads _viewModel, _deviceModel or _progressInfo, so these must be
        /// usable once base(device, startDiagnosticView) returns.
        /// </summary>
        public DashBoardTablet(VvoDevice device
                             , Action<IDiagnosis> startDiagnosticView)
        
            : base(device, startDiagnosticView)
        {
            // Three recognizers, one per measured-value slot; each one is attached to both the
            // value label and its name label, so tapping either runs the same command. Mapping:
            // mvSwitchTapRecognizer runs Mv1SwitchCommand on MValue1, mvFuncBlockTapRecognizer
            // runs Mv2SwitchCommand on MValue2, and mvSubIndTapRecognizer runs Mv3SwitchCommand on
            // MValue3.
            var mvSwitchTapRecognizer = new TapGestureRecognizer() {Command = _viewModel.Mv1SwitchCommand };
            var mvFuncBlockTapRecognizer = new TapGestureRecognizer() {Command = _viewModel.Mv2SwitchCommand };
            var mvSubIndTapRecognizer = new TapGestureRecognizer() {Command = _viewModel.Mv3SwitchCommand };
            // The bar takes its progress from _progressInfo, and its IsVisible is bound too, so
            // the 5-unit strip disappears whenever ProgressInformationProgressIsVisible is false.
            var progressBar = new CustomProgressBar
            {
                HeightRequest = 5,
                BarColor = ZalvarenColors.ProgressForeColor,
                BackgroundColor = ZalvarenColors.ProgressBackgroundColor,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BindingContext = _progressInfo,
            }; progressBar.SetBinding(CustomProgressBar.ProgressProperty, nameof(_progressInfo.ProgressInformationProgressValue));
            progressBar.SetBinding(IsVisibleProperty, nameof(_progressInfo.ProgressInformationProgressIsVisible));
            // The second argument is null on Android and a dictionary text on every other
            // platform. The back action is dispatched onto the main thread before awaiting
            // ClosePageAsync. The service recording action awaits RequestStopAsync with this page
            // as its argument.
            _navigationBar = new NavigationBarView( device.DeviceTag,
                                        (Xamarin.Forms.Device.RuntimePlatform == Device.Android) ? null : _deviceModel.Dictionary.Text("5349"),
                                        () => ThreadHelper.BeginInvokeOnMainThread(async () =>
                                        {
                                            await ClosePageAsync();
                                        }), serviceRecordingAction: async () =>
                                                                                                {
                                                                                                    await ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording.ServiceRecordingManager.RequestStopAsync(this);
                                                                                                })
            {
                // Setting both the requested and the minimum height keeps the bar from shrinking
                // when the stack layout runs short of space.
                HeightRequest = NavigationBarHeight,
                MinimumHeightRequest = NavigationBarHeight,
                IsBackNavEnabled = true
            };
            // The image source is derived one-way from DtmId through _imageConverter, so the
            // picture changes whenever the device type id changes.
            var productImage = new Image
                               {
                                   BindingContext = _viewModel,
                                   HeightRequest = 90,
                                   WidthRequest = 70,
                                   Margin = new Thickness(24,0)
                               };
            productImage.SetBinding(Image.SourceProperty, nameof(_viewModel.DtmId),BindingMode.OneWay, _imageConverter);

            // Name and serial number are bound labels, while their captions further down are
            // static dictionary texts.
            var deviceName = new Label
            {
                BindingContext = _viewModel,
                Style =  ZalvarenLabelStyles.TableCellBoldStyle
            };
            deviceName.SetBinding(Label.TextProperty, nameof(_viewModel.DeviceName));
            
            var deviceSerialnumber = new Label
            {
                BindingContext = _viewModel,
                Style =  ZalvarenLabelStyles.TableCellBoldStyle  
            };
            deviceSerialnumber.SetBinding(Label.TextProperty, nameof(_viewModel.DeviceSerialnumber));
            
            // Centred status text shown under the status icon in the right-hand status cell.
            var statusText = new Label
            {
                BindingContext = _viewModel,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = _infoTextFontSize,
                TextColor = _mvLabelColor,
                HorizontalTextAlignment = TextAlignment.Center
            };
            statusText.SetBinding(Label.TextProperty, nameof(_viewModel.StatusText));

            // The icon comes from NamurIcon through _statusIconConverter, and tapping it runs
            // StatusInfoCommand.
            var statusIconNamur = new Image
            {
                BindingContext = _viewModel,
                HeightRequest = 52,
                WidthRequest = 52,
                VerticalOptions = LayoutOptions.Center,
            };
            statusIconNamur.SetBinding(Image.SourceProperty, nameof(_viewModel.NamurIcon), BindingMode.OneWay, _statusIconConverter);
            statusIconNamur.GestureRecognizers.Add(new TapGestureRecognizer { Command = _viewModel.StatusInfoCommand });

            // Caption for the first measured value; it uses the same tap recognizer as the value
            // itself.
            var mvFuncBlockLabel = new Label
            {
                BindingContext = _viewModel,
                Margin = new Thickness(0,0,0,4),
                TextColor = _mvLabelColor,
                FontSize = _infoTextFontSize,
                HorizontalTextAlignment = TextAlignment.Center
            };
            mvFuncBlockLabel.SetBinding(Label.TextProperty, nameof(_viewModel.MValueName1));
            mvFuncBlockLabel.GestureRecognizers.Add(mvSwitchTapRecognizer);

            // TextColor here is only the starting colour, because the MValue1Color binding below
            // overrides it once the binding is applied.
            var mvFuncBlock = new Label
            {
                BindingContext = _viewModel,
                FontSize = _bigMvalFontSize,
                TextColor = _mvTextColor,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };
            mvFuncBlock.SetBinding(Label.TextProperty, nameof(_viewModel.MValue1));
            mvFuncBlock.SetBinding(Label.TextColorProperty, nameof(_viewModel.MValue1Color));
            mvFuncBlock.GestureRecognizers.Add(mvSwitchTapRecognizer);

            // Caption and value for the second measured value; its value colour is fixed rather
            // than bound.
            var mvSubIndexLabel = new Label
            {
                BindingContext = _viewModel,
                Margin = new Thickness(0,0,0,4),
                TextColor = _mvLabelColor,
                FontSize = _mvalLabelFontSize,
                HorizontalTextAlignment = TextAlignment.Center
            };
            mvSubIndexLabel.SetBinding(Label.TextProperty, nameof(_viewModel.MValueName2));
            mvSubIndexLabel.GestureRecognizers.Add(mvFuncBlockTapRecognizer);

            var mvSubIndex = new Label
            {
                BindingContext = _viewModel,
                FontSize = _mvalFontSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = ZalvarenColors.DashboardMeasurementValueColor,
                HorizontalTextAlignment = TextAlignment.Center
            };
            mvSubIndex.SetBinding(Label.TextProperty, nameof(_viewModel.MValue2));
            mvSubIndex.GestureRecognizers.Add(mvFuncBlockTapRecognizer);

            // Caption and value for the third measured value, built the same way as the second.
            var mvValue3Label = new Label
            {
                BindingContext = _viewModel,
                Margin = new Thickness(0,0,0,4),
                TextColor = _mvLabelColor,              
                FontSize = _mvalLabelFontSize,
                HorizontalTextAlignment = TextAlignment.Center
            };
            mvValue3Label.SetBinding(Label.TextProperty, nameof(_viewModel.MValueName3));
            mvValue3Label.GestureRecognizers.Add(mvSubIndTapRecognizer);

            var mvValue3 = new Label
            {
                BindingContext = _viewModel,
                FontSize = _mvalFontSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = ZalvarenColors.DashboardMeasurementValueColor,
                HorizontalTextAlignment = TextAlignment.Center
            };
            mvValue3.SetBinding(Label.TextProperty, nameof(_viewModel.MValue3));
            mvValue3.GestureRecognizers.Add(mvSubIndTapRecognizer);

            // A 2x2 grid. Row 0 sizes to its headers and row 1 takes the remaining height. Columns
            // split 70:30 after the 1-unit spacing; for example, 701 units of width give 490 and
            // 210.
            var productInfoGrid = new Grid()
            {
                BackgroundColor   = ZalvarenColors.DefaultBackgroundColor,
                ColumnSpacing     = 1,
                RowSpacing        = 2,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star)}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star)}
                }
            };
            // Despite its name, this view holds a spinner that is always running. Only its
            // IsVisible binding to IsLoadingMv decides whether it shows while measured values
            // load.
            var productLabel = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor   = ZalvarenColors.CellBackgroundColor,
                BindingContext = _viewModel,
                Content = new ActivityIndicator()
                          {
                              IsRunning = true,
                              HeightRequest = 32, 
                              WidthRequest = 32
                          }
            };
            productLabel.SetBinding(IsVisibleProperty, nameof(DashBoardViewModel.IsLoadingMv));
            // Header cells for row 0: the measured-value column at (0,0) and the status column at
            // (1,0).
            productInfoGrid.Children.Add(new ContentView {BackgroundColor = ZalvarenColors.CellBackgroundColor, Content = new Label{Text = _deviceModel.Dictionary.Text("userA_sId_180328_100716"), Style = ZalvarenLabelStyles.TableCellDetailStyle, Margin = new Thickness(_leftMargin, 4) }}, 0 ,0);
            productInfoGrid.Children.Add(new ContentView {BackgroundColor = ZalvarenColors.CellBackgroundColor, Content = new Label{Text = _deviceModel.Dictionary.Text("3606"), Style = ZalvarenLabelStyles.TableCellDetailStyle, Margin = new Thickness(_leftMargin, 4) }}, 1 ,0);

            // Only the else branch places the three fixed value labels. In this branch, cell (0,1)
            // holds the spinner, the grid that CreatePlicsmobileList fills, and a left-aligned
            // footer text.
            if (_isPlicsmobile)
            {
                _pmobMvList = new Grid()
                {
                    BackgroundColor = ZalvarenColors.CellBackgroundColor,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(6,4),
                };
                productInfoGrid.Children.Add(new StackLayout()
                {
                     BackgroundColor  = ZalvarenColors.CellBackgroundColor,
                     Spacing = 0,
                     Children =
                     {
                         productLabel,
                         _pmobMvList,
                         new Label { Margin = new Thickness(10, 10, 10, 4), FontSize = _mvalLabelFontSize, TextColor = _mvLabelColor, HorizontalTextAlignment = TextAlignment.Start, Text = _deviceModel.Dictionary.Text("userA_sId_180328_100756")}
                     }
                }, 0, 1);
            }
            else
            {
                // Cell (0,1) for other devices, from top to bottom: the big first value with its
                // caption, the loading spinner, the second and third values side by side, and a
                // centred footer text.
                productInfoGrid.Children.Add(new StackLayout()
                {
                     BackgroundColor  = ZalvarenColors.CellBackgroundColor,
                     HorizontalOptions = LayoutOptions.FillAndExpand,
                     VerticalOptions = LayoutOptions.FillAndExpand,
                     Spacing = 4,
                     Children =
                     {
                         new StackLayout()
                         {
                             Padding = new Thickness(10),
                             HorizontalOptions = LayoutOptions.CenterAndExpand,
                             VerticalOptions = LayoutOptions.Center,
                             Spacing = 0,
                             Children = {mvFuncBlock, mvFuncBlockLabel}
                         },
                         productLabel,
                         new StackLayout {Orientation = StackOrientation.Horizontal, HorizontalOptions=LayoutOptions.FillAndExpand, Padding = new Thickness(6),  Spacing = 8, 
                         Children =
                         {
                             new StackLayout{HorizontalOptions = LayoutOptions.CenterAndExpand, Padding = new Thickness(5, 5), Spacing = 1,
                             Children ={mvSubIndex, mvSubIndexLabel}},
                             new StackLayout{HorizontalOptions = LayoutOptions.CenterAndExpand, Padding = new Thickness(5, 5), Spacing = 1,
                             Children ={mvValue3, mvValue3Label}}
                         }},
                         new Label { Margin = new Thickness(10, 10, 10, 5), FontSize = _mvalLabelFontSize, TextColor = _mvLabelColor, HorizontalTextAlignment = TextAlignment.Center, Text = _deviceModel.Dictionary.Text("userA_sId_180328_100756")}
                     }
                }, 0, 1);
            }

            // The status cell at (1,1) stacks the Namur icon above the status text, both centred
            // horizontally.
            productInfoGrid.Children.Add(new ContentView
                                         {
                                             BackgroundColor = ZalvarenColors.CellBackgroundColor,
                                             VerticalOptions = LayoutOptions.FillAndExpand,
                                             HorizontalOptions = LayoutOptions.FillAndExpand,
                                             Padding = new Thickness(_leftMargin, 16, _leftMargin, 0),
                                             Content = new StackLayout
                                                        {
                                                         VerticalOptions   = LayoutOptions.Start,
                                                         HorizontalOptions = LayoutOptions.Center,
                                                         Spacing = 4,    
                                                         Children =
                                                         {
                                                             statusIconNamur,
                                                             statusText
                                                         }
                                                        }
                                            }, 1, 1);

            // Entries are stored by the enum value cast to int, and the menu list below reads them
            // back in that order. Setup is always passed true, while the other three pass
            // availability flags read from the view model at this point.
            _menuEntry[(int)DashBoardViewModel.MenuEntry.setup] = new ZalvarenMenuEntry(JalvaVioIcon.Setup,       ZalvarenColors.DashboardSetupColor,                    _deviceModel.Dictionary.Text("userC_sId_20"), _deviceModel.Dictionary.Text("userA_sId_180328_100933"), _viewModel.ParameterCommand, true);
            _menuEntry[(int)DashBoardViewModel.MenuEntry.diagnose] = new ZalvarenMenuEntry(JalvaVioIcon.Diagnosis, ZalvarenColors.DashboardDiagnosticsColor,                 _deviceModel.Dictionary.Text("100"), _deviceModel.Dictionary.Text("userA_sId_180328_101008"), _viewModel.DiagnoseCommand,_viewModel.IsDiagnoseAvailable);
            _menuEntry[(int)DashBoardViewModel.MenuEntry.backupAndRestore] = new ZalvarenMenuEntry(JalvaVioIcon.BackupAndRestore, ZalvarenColors.DashboardBackupAndRestoreColor, _deviceModel.Dictionary.Text("userB_sId_200318_122501"), _deviceModel.Dictionary.Text("userB_sId_200318_122643"), _viewModel.BackupCommand,_viewModel.IsBackupAndRestoreAvailable);
            _menuEntry[(int)DashBoardViewModel.MenuEntry.reportsAndDocumentation] = new ZalvarenMenuEntry(JalvaVioIcon.Report, ZalvarenColors.DashboardReportsAndDocumentationColor, _deviceModel.Dictionary.Text("userB_sId_210602_142126"), _deviceModel.Dictionary.Text("userB_sId_210602_151226"), _viewModel.ReportsAndDocumentationCommand,_viewModel.IsReportsAndDocumentationAvailable)
            ;
            // A caption label followed by the four menu entries, with 1-unit spacing showing the
            // background as separators.
            var menuList = new StackLayout
            {
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                Spacing = 1,
                Children =
                {
                    new Label{ Margin = new Thickness(10, 15, 10, 5), Style = ZalvarenLabelStyles.TableCellDetailStyle, VerticalTextAlignment = TextAlignment.End, Text= _deviceModel.Dictionary.Text("userA_sId_180328_101828")},
                    _menuEntry[(int)DashBoardViewModel.MenuEntry.setup],
                    _menuEntry[(int)DashBoardViewModel.MenuEntry.diagnose],
                    _menuEntry[(int)DashBoardViewModel.MenuEntry.backupAndRestore],
                    _menuEntry[(int)DashBoardViewModel.MenuEntry.reportsAndDocumentation]
                }
            };

            // Left part of the info column: an auto-height title row at (0,0) and a star row at
            // (0,1) that holds the product image, name and serial number.
            var colorBandAndProgress = new Grid
            {

                BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                RowSpacing = 2,
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
                }
            };
            // Row 0 holds the cell background and label for the product header.
            var labelNameBg = new ContentView { BackgroundColor = ZalvarenColors.CellBackgroundColor, Content = new Label {Text = _deviceModel.Dictionary.Text("sId_1"), Style = ZalvarenLabelStyles.TableCellDetailStyle, Margin = new Thickness(6, 4) } };
            colorBandAndProgress.Children.Add(labelNameBg, 0, 0);

            // The image sits next to a vertical stack of caption/value pairs: a caption, the bound
            // name, a second caption with extra top margin, and the bound serial number.
            var productInfo = new StackLayout
            {
                Padding = new Thickness(_leftMargin, 10),
                BackgroundColor = ZalvarenColors.CellBackgroundColor,
                Orientation = StackOrientation.Horizontal,
                Children =
                { 
                    productImage,
                    new StackLayout
                    {
                        Padding = new Thickness(4, 10),
                        Spacing = 0,
                        Children =
                        {
                            new VLabel { Text = _deviceModel.Dictionary.Text("28"),Style = ZalvarenLabelStyles.TableCellDetailStyle, TextColor = ZalvarenColors.TextLightGreyColor},
                            deviceName,
                            new VLabel
                            {
                                Text = _deviceModel.Dictionary.Text("1099"),
                                Margin = new Thickness{Top = 10},
                                Style =  ZalvarenLabelStyles.TableCellDetailStyle,
                                TextColor = ZalvarenColors.TextLightGreyColor
                            },
                            deviceSerialnumber
                        }
                    }
                }
            };
            colorBandAndProgress.Children.Add(productInfo, 0, 1);
            // Both blocks are wrapped in frames with zero padding and no shadow, separated by 18
            // units on a light grey background.
            var infoLayout = new StackLayout
                                     {
                                            BackgroundColor = ZalvarenColors.LightGrayColor,
                                            VerticalOptions = LayoutOptions.FillAndExpand,
                                            Spacing = 18,
                                            Padding = new Thickness(18,18,18,18),
                                            Children =
                                            {

                                                new Frame { Content = colorBandAndProgress, Padding = 0, HasShadow = false},
                                                new Frame{ Content = productInfoGrid, Padding = 0, HasShadow = false}
                                            }
                                     };
            // The page body splits 30:70 between the menu column and the info column, the reverse
            // of the 70:30 split inside productInfoGrid.
            var mainLayout = new Grid
            {
                BackgroundColor = ZalvarenColors.LightGrayColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 1,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star)}
                }
            };
            mainLayout.Children.Add(menuList, 0, 0);
            mainLayout.Children.Add(infoLayout, 1, 0);
            

            // Top-to-bottom order of the page: navigation bar, progress bar, then the main grid.
            // Zero spacing keeps them flush.
            var contentLayout = new StackLayout
            {
                Children =
                {
                    _navigationBar,
                    progressBar,
                    mainLayout
                },
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                Padding = 0,
                Spacing = 0
            };
            
            // The ViewStack is assigned as the page content and then initialised with the
            // assembled layout as its starting view.
            _viewStack = new ViewStack();
            Content = _viewStack;
            _viewStack.Initialize(contentLayout);

            // The view model calls this delegate with the current measured-value entries whenever
            // the grid must be rebuilt; it is only assigned after the layout exists.
            _viewModel.CreatePlicsmobileList = lst => CreatePlicsmobileList(lst);
        }

        /// <summary>
        /// Rebuilds _pmobMvList from scratch: it clears all cells, then adds one row per array
        /// entry, with tag information in column 0 and value information in column 1. An empty
        /// array leaves the grid empty. For three entries, rows 0, 1 and 2 each get two stacks, six
        /// in all.
        /// </summary>
        private void CreatePlicsmobileList(DashBoardViewModel.PlicsmobileMv[] lst)
        {
            // rowNo is the grid row for the current entry and matches the entry's array index.
            var rowNo = 0;
            // Clearing first stops old rows from staying under the new ones when the list is
            // rebuilt with fewer entries.
            _pmobMvList.Children.Clear();
            foreach (var m in lst)
            {
                // A single recognizer per entry is shared by all four of its labels, so tapping
                // anywhere in the row runs that entry's MvSwitchCommand.
                var tapGestureRecognizer = new TapGestureRecognizer() {Command = m.MvSwitchCommand};

                // Each label binds to its own entry m, so later changes to that entry's properties
                // update the row without a rebuild.
                var lbFuncBlock = new Label
                {
                    FontSize = _bigMvalLabelFontSize,
                    BindingContext = m
                };
                lbFuncBlock.SetBinding(Label.TextProperty, nameof(m.MLabel));
                lbFuncBlock.GestureRecognizers.Add(tapGestureRecognizer);

                var lbFuncBlockTag = new Label
                {
                    FontSize = _bigMvalLabelFontSize,
                    BindingContext = m
                };
                lbFuncBlockTag.SetBinding(Label.TextProperty, nameof(m.Tag));
                lbFuncBlockTag.GestureRecognizers.Add(tapGestureRecognizer);

                // Column 0 of the row holds the label text above the tag.
                _pmobMvList.Children.Add(
                    new StackLayout
                    {
                        Padding = new Thickness(0, 4),
                        Spacing = 0,
                        Children =
                        {
                            lbFuncBlock,
                            lbFuncBlockTag
                        }
                    },0, rowNo);
                
                // The value name is styled like the dashboard captions and placed under the value
                // in column 1.
                var lbHeader = new Label
                {
                    BindingContext = m,
                    TextColor = _mvLabelColor,
                    FontSize = _mvalLabelFontSize,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                lbHeader.SetBinding(Label.TextProperty, nameof(m.MValueName));
                lbHeader.GestureRecognizers.Add(tapGestureRecognizer);

                // The value uses the normal measured-value font size and the static value colour,
                // with no colour binding here.
                var lbValue = new Label
                {
                    BindingContext = m,
                    FontSize = _mvalFontSize,
                    TextColor = _mvTextColor,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                lbValue.SetBinding(Label.TextProperty, nameof(m.MValue));
                lbValue.GestureRecognizers.Add(tapGestureRecognizer);

                // Column 1 stacks the value above its name, the same order as in the non-list
                // layout.
                _pmobMvList.Children.Add(
                    new StackLayout
                    {
                        Padding = new Thickness(0, 4),
                        Spacing = 0,
                        Children =
                        {
                            lbValue,
                            lbHeader
                        }
                    },1, rowNo);
                // Advanced after both cells are added, so the next entry goes into the next grid
                // row.
                rowNo++;
            }
        }
    }
}
