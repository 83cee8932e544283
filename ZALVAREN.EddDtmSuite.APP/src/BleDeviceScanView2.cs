/*
 * Builds a scan screen with two panels that take turns on screen: a live BLE device list and a
 * demo device list. Each panel has a header of labels, a filter bar and a list, and a button below
 * both panels is bound to the view model's demo command. The view model chooses which panel is
 * visible by calling the SetDemoListVisible delegate that the constructor assigns. Tapping an item
 * reports it through OnDeviceSelected or OnDemoDeviceSelected. Focusing a filter bar slides its
 * header out of sight and moves the bar and list up into the freed space, using target frames
 * measured on first focus and kept in a shared dictionary. Unfocusing animates them back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.ZalvarenControls;

using Zalvaren.App.View.Core.Styles;

using Xamarin.Forms;

using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP
{
	/// <summary>
	/// This view constitutes the visual representation of the <see cref="BleDeviceScanViewModel2"/>'s functionality.
	/// </summary>
	public class BleDeviceScanView2 : ContentView
	{
		#region Private Fields

		/// <summary>
		/// Convertor required to resolve images binded to <see cref="VvoDevice"/>.<see cref="VvoDevice.ImagePath"/>.
		/// </summary>
		private readonly DeviceListItemImageConverter _imageConverter;

		/// <summary>
		/// Converter required to return the correct source for the SignalQualityIcon
		/// </summary>
		private readonly NamurIconSourceConverter _namurIconConverter;

		/// <summary>
		/// Converter required to resolve the visualisation of list items in the devce list if its status does not allow it to be swiped
		/// </summary>
		private readonly BoolToOpacityConverter _boolToOpacityConverter;

		/// <summary>
		/// Colour converter to visualize an offline state
		/// </summary>
		private readonly DeviceBackgroundColorConverter _deviceBackgroundColorConverter;

		/// <summary>
		/// Target frames for the LayoutTo animations, one per panel part and state. Every entry
		/// starts with a NaN height, which means the frame has not been measured yet. The first
		/// Focused event of each filter bar fills the six entries for its panel, and the Unfocused
		/// handlers then read the restoring entries.
		/// </summary>
		private readonly Dictionary<LayoutRectangle, Rectangle> _layoutRectangles;
		/// <summary>
		/// True while the demo filter bar's TextChanged handler is running. If FilterDemoList
		/// raises TextChanged again, the nested call returns at once instead of filtering a second
		/// time.
		/// </summary>
		private bool _handlingDemoFilterBarTextChanged;

		/// <summary>
		/// Six keys per panel: labels, search bar and list, each in a focused and an unfocused
		/// state. The Hidden, Focused and Expanded keys are the targets on focus. The Shown,
		/// Unfocused and Shrunk keys restore the starting layout.
		/// </summary>
		private enum LayoutRectangle
        {
			DeviceLabelsShown,
			DeviceLabelsHidden,
			DeviceSearchBarFocused,
			DeviceSearchBarUnfocused,
			DeviceListExpanded,
			DeviceListShrunk,
			DemoLabelsShown,
			DemoLabelsHidden,
			DemoSearchBarFocused,
			DemoSearchBarUnfocused,
			DemoListExpanded,
			DemoListShrunk
		}

		#endregion
		
		#region Public Properties

		/// <summary>
		/// Delegate required to publish which VvoDevice was selected.
		/// </summary>
		public Action<VvoDevice> OnDeviceSelected { get; set; }

		/// <summary>
		/// Delegate required to publish which demo android device was selected.
		/// </summary>
		public Action<VvoDevice> OnDemoDeviceSelected { get; set; }

		#endregion

		#region Construction & Initialization

		/// <summary>
		/// Constructor for the ble device list view.
		/// </summary>
		/// <param name="viewModel">A ble device scan view model to serve as binding context.</param>
		public BleDeviceScanView2(BleDeviceScanViewModel2 viewModel, IMessageBox messageServer)
		{
			BindingContext = viewModel;
			BackgroundColor = ZalvarenColors.DefaultBackgroundColor;
			
			this._imageConverter = new DeviceListItemImageConverter();
			this._namurIconConverter = new NamurIconSourceConverter();
			this._boolToOpacityConverter = new BoolToOpacityConverter();
			this._deviceBackgroundColorConverter = new DeviceBackgroundColorConverter();

			// The 16-unit inset moves depending on the device. On phones it is a margin on the
			// labels. On tablets it is horizontal padding on the outer container and the labels
			// get none.
			int labelMargin = Device.Idiom != TargetIdiom.Tablet ? 16 : 0;
			int containerMargin = Device.Idiom != TargetIdiom.Tablet ? 0 : 16;

			// Capacity 12 equals the number of LayoutRectangle members. The loop below gives every
			// key a placeholder entry, so later lookups by key always find one.
			this._layoutRectangles = new Dictionary<LayoutRectangle, Rectangle>(12);
			foreach (LayoutRectangle layoutRectangle in Enum.GetValues(typeof(LayoutRectangle)))
			{
				// The Focused handlers test the Height of DeviceLabelsShown or DemoLabelsShown for
				// NaN to decide whether their panel still needs measuring.
				this._layoutRectangles[layoutRectangle] = new Rectangle { Height = double.NaN };
			}

			var scanIndicator = new ActivityIndicator
			{
				BindingContext = viewModel,
				HeightRequest = 22,
				WidthRequest = 22,
				Margin = new Thickness(5, 0),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			// The spinner follows the view model's IsScanRunning flag, so it only spins while a
			// scan runs.
			scanIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsScanRunning");

			var deviceLabels = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness() { Top = 16, Bottom = 4 },
				Children =
				{
					new Label
					{
						Style = ZalvarenLabelStyles.TableCellDetailStyle,
						Margin = new Thickness() { Left = labelMargin },
						Text = viewModel.BleInfoLabel,
						HorizontalOptions = LayoutOptions.Start,
						VerticalOptions = LayoutOptions.Center
					},
					scanIndicator
				}
			};

			var deviceList = new global::ZALVAREN.EddDtmSuite.APP.CustomRenderer.VvoListView
			{
				BindingContext = viewModel,
				RowHeight = viewModel.PixelPerListRow,
				BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};

			// The list's items, its height and its selected item are all bound to view model
			// properties by name.
			deviceList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "DeviceList");

			deviceList.SetBinding(VisualElement.HeightRequestProperty, "DeviceListHeight");
			// OneWayToSource pushes the user's selection into SelectedDevice, but the view model
			// never drives the highlighted row.
			deviceList.SetBinding(ListView.SelectedItemProperty, "SelectedDevice", BindingMode.OneWayToSource);
			// The tapped item is cast with "as", so an item that is not a VvoDevice reaches
			// OnDeviceSelected as null.
			deviceList.ItemTapped += (sender, e) => this.OnDeviceSelected((e.Item as VvoDevice));
			deviceList.IsPullToRefreshEnabled = true;
			// Pull-to-refresh restarts the scan with ResetList on a thread-pool task. The refresh
			// indicator is cleared at once, without waiting for the scan to finish.
			deviceList.Refreshing += (_, __) =>
			{
				if (viewModel != null)
				{
					Task.Run(() => viewModel.StartScanDevices(false, BleDeviceScanViewModel2.RestartModes.ResetList));
					deviceList.IsRefreshing = false;
				}
			};

			// The template factory runs for each created cell, and all cells share the four
			// converter instances held in the fields.
			deviceList.ItemTemplate = new DataTemplate(() => UiElementFactory.CreateDeviceListItemTemplate(
				ListItemViewModel: null,
				IsSimpleListItem: true,
				IsSelectableListItem: false,
				ImageConverter: this._imageConverter,
				NamurIconConverter: this._namurIconConverter,
				BoolToOpacityConverter: this._boolToOpacityConverter,
				DeviceItemBackColorConverter: this._deviceBackgroundColorConverter
				));

			var deviceFilterBar = new FilterBar
			{
				BackgroundColor = this.BackgroundColor,
				Placeholder = viewModel.SearchBarPlaceholderText,
				IsSpellCheckEnabled = false,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SearchBar)),
				Keyboard = Keyboard.Plain,
				Margin = new Thickness() { Bottom = 4 },
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				MinimumWidthRequest = 1
			};
			// Both filter bars bind two-way to the same FilterQuery property, so text typed in one
			// also appears in the other.
			deviceFilterBar.SetBinding(SearchBar.TextProperty, "FilterQuery", BindingMode.TwoWay);
			// The device list is filtered with the new text on every keystroke.
			deviceFilterBar.TextChanged += (sender, e) => viewModel.FilterDeviceList(e.NewTextValue);

			// On first focus the bar, labels and list still sit in their initial layout, so their
			// current frames are captured once and reused on every later focus and unfocus.
			// Example: labels at Y=0 with height 40, bar at Y=40, list at Y=90 with height 500.
			// The hidden labels go to Y=-40, the focused bar to Y=0, and the expanded list to Y=50
			// with height 540.
			deviceFilterBar.Focused += async (_, __) =>
			{
				if (double.IsNaN(this._layoutRectangles[LayoutRectangle.DeviceLabelsShown].Height))
                {
					// this is a onetime thing after all to calculate the layout
					// we need once - before that we have to slam in some things to let
					// all the intermediate layout stuff of telling ourselves where everything is
					// behave well.
					// but they are fast enough, and well, it doesnt really matter for this.
					this._layoutRectangles[LayoutRectangle.DeviceLabelsHidden] =
							new Rectangle
							{
								X = deviceLabels.X,
								Y = -deviceLabels.Height,
								Width = deviceLabels.Width,
								Height = deviceLabels.Height,
							};

					this._layoutRectangles[LayoutRectangle.DeviceSearchBarFocused] =
							new Rectangle
							{
								X = deviceFilterBar.X, 
								Y = deviceFilterBar.Y - deviceLabels.Height,
								Width = deviceFilterBar.Width,
								Height = deviceFilterBar.Height
							};

					this._layoutRectangles[LayoutRectangle.DeviceListExpanded] =
							new Rectangle
							{
								X = deviceList.X,
								Y = deviceList.Y - deviceLabels.Height,
								Width = deviceList.Width,
								Height = deviceList.Height + deviceLabels.Height
							};

					// The Shown entry tested by the NaN check is written inside this block, so
					// measuring happens only on the first focus.
					this._layoutRectangles[LayoutRectangle.DeviceLabelsShown] =
							new Rectangle
							{
								X = deviceLabels.X,
								Y = deviceLabels.Y,
								Width = deviceLabels.Width,
								Height = deviceLabels.Height
							};

					this._layoutRectangles[LayoutRectangle.DeviceSearchBarUnfocused] =
							new Rectangle
							{
								X = deviceFilterBar.X,
								Y = deviceFilterBar.Y,
								Width = deviceFilterBar.Width,
								Height = deviceFilterBar.Height
							};

					this._layoutRectangles[LayoutRectangle.DeviceListShrunk] =
							new Rectangle
							{
								X = deviceList.X,
								Y = deviceList.Y,
								Width = deviceList.Width,
								Height = deviceList.Height
							};
				}

				// The three 250 ms CubicInOut moves run together, and the handler waits for all of
				// them before changing the font.
				await Task.WhenAll(
						deviceLabels.LayoutTo(this._layoutRectangles[LayoutRectangle.DeviceLabelsHidden], 250, Easing.CubicInOut),
						deviceFilterBar.LayoutTo(this._layoutRectangles[LayoutRectangle.DeviceSearchBarFocused], 250, Easing.CubicInOut),
						deviceList.LayoutTo(this._layoutRectangles[LayoutRectangle.DeviceListExpanded], 250, Easing.CubicInOut)
						);

				// While the bar is focused its text grows to the default size. The Unfocused
				// handler sets it back to the small size the bar was created with.
				deviceFilterBar.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(SearchBar));
			};

			// Moves the labels, bar and list back to the frames measured on first focus.
			deviceFilterBar.Unfocused += async (_, __) =>
			{
				await Task.WhenAll(
						deviceLabels.LayoutTo(this._layoutRectangles[LayoutRectangle.DeviceLabelsShown], 250, Easing.CubicInOut),
						deviceFilterBar.LayoutTo(this._layoutRectangles[LayoutRectangle.DeviceSearchBarUnfocused], 250, Easing.CubicInOut),
						deviceList.LayoutTo(this._layoutRectangles[LayoutRectangle.DeviceListShrunk], 250, Easing.CubicInOut)
						);

				deviceFilterBar.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SearchBar));
			};
			// The BLE panel starts visible, while the demo panel is created hidden.
			StackLayout bleFrame = new StackLayout()
			{
				Spacing = 1,
				IsVisible = true,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			bleFrame.Children.Clear();
			bleFrame.Children.Add(deviceLabels);
			bleFrame.Children.Add(deviceFilterBar);
			bleFrame.Children.Add(deviceList);

			// The button takes its command and its bound text from the view model, so pressing it
			// and its caption are handled there.
			var demonstratorButton = new Button
			{
				BindingContext = viewModel,
				Command = viewModel.DemoButtonCommand
			};
			demonstratorButton.SetBinding(Button.TextProperty, "DemoButtonText");

			var demonstratorButtonFrame = new ContentView
			{
				Content = demonstratorButton,
				Padding = new Thickness(10),
				VerticalOptions = LayoutOptions.End,
			};

			var demoLabels = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Children =
				{
					new Label
					{
						Style = ZalvarenLabelStyles.TableCellDetailStyle,
						Text = viewModel.DemoInfoLabel1,
						Margin = new Thickness(labelMargin, 20, labelMargin, 0)
					},
					new Label
					{
						Style = ZalvarenLabelStyles.TableCellDetailStyle,
						Text = viewModel.DemoInfoLabel2,
						Margin = new Thickness(labelMargin, 0, labelMargin, 4)
					}
				},
			};

			// Unlike the device list, the demo list has no height binding and no pull-to-refresh.
			var demoList = new global::ZALVAREN.EddDtmSuite.APP.CustomRenderer.VvoListView
			{
				BindingContext = viewModel,
				RowHeight = viewModel.PixelPerListRow,
				BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};

			demoList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "DemoList");

			// The demo selection is pushed to SelectedDemoDevice only, as with the device list.
			demoList.SetBinding(ListView.SelectedItemProperty, "SelectedDemoDevice", BindingMode.OneWayToSource);
			// As with the device list, an item that is not a VvoDevice reaches
			// OnDemoDeviceSelected as null.
			demoList.ItemTapped += (sender, e) => this.OnDemoDeviceSelected((e.Item as VvoDevice));

			demoList.ItemTemplate = new DataTemplate(() => UiElementFactory.CreateDeviceListItemTemplate(
				ListItemViewModel: null,
				IsSimpleListItem: true,
				IsSelectableListItem: false,
				ImageConverter: this._imageConverter,
				NamurIconConverter: this._namurIconConverter,
				BoolToOpacityConverter: this._boolToOpacityConverter,
				DeviceItemBackColorConverter: _deviceBackgroundColorConverter
				));

			var demoFilterBar = new FilterBar
			{
				BackgroundColor = this.BackgroundColor,
				Placeholder = viewModel.SearchBarPlaceholderText,
				IsSpellCheckEnabled = false,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SearchBar)),
				Keyboard = Keyboard.Plain,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				MinimumWidthRequest = 1
			};
			demoFilterBar.SetBinding(SearchBar.TextProperty, "FilterQuery", BindingMode.TwoWay);
			// The demo filter calls FilterDemoList without passing the text, so the view model
			// filters from its own state, such as FilterQuery.
			demoFilterBar.TextChanged += (sender, e) => 
			{
				if (this._handlingDemoFilterBarTextChanged)
					return;
				// The flag is set before filtering and cleared after it, so only the outermost
				// TextChanged call does the work.
				this._handlingDemoFilterBarTextChanged = true;
				viewModel.FilterDemoList();
				this._handlingDemoFilterBarTextChanged = false;
			};


			// Same one-time measuring and animation as the device filter bar, but with the demo
			// panel's keys and parts.
			demoFilterBar.Focused += async (_, __) =>
			{
				if (double.IsNaN(this._layoutRectangles[LayoutRectangle.DemoLabelsShown].Height))
				{
					// this is a onetime thing after all to calculate the layout
					// we need once - before that we have to slam in some things to let
					// all the intermediate layout stuff of telling ourselves where everything is
					// behave well.
					// but they are fast enough, and well, it doesnt really matter for this.
					this._layoutRectangles[LayoutRectangle.DemoLabelsHidden] =
							new Rectangle
							{
								X = demoLabels.X,
								Y = -demoLabels.Height,
								Width = demoLabels.Width,
								Height = demoLabels.Height,
							};

					this._layoutRectangles[LayoutRectangle.DemoSearchBarFocused] =
							new Rectangle
							{
								X = demoFilterBar.X,
								Y = demoFilterBar.Y - demoLabels.Height,
								Width = demoFilterBar.Width,
								Height = demoFilterBar.Height
							};

					this._layoutRectangles[LayoutRectangle.DemoListExpanded] =
							new Rectangle
							{
								X = demoList.X,
								Y = demoList.Y - demoLabels.Height,
								Width = demoList.Width,
								Height = demoList.Height + demoLabels.Height
							};

					this._layoutRectangles[LayoutRectangle.DemoLabelsShown] =
							new Rectangle
							{
								X = demoLabels.X,
								Y = demoLabels.Y,
								Width = demoLabels.Width,
								Height = demoLabels.Height
							};

					this._layoutRectangles[LayoutRectangle.DemoSearchBarUnfocused] =
							new Rectangle
							{
								X = demoFilterBar.X,
								Y = demoFilterBar.Y,
								Width = demoFilterBar.Width,
								Height = demoFilterBar.Height
							};

					this._layoutRectangles[LayoutRectangle.DemoListShrunk] =
							new Rectangle
							{
								X = demoList.X,
								Y = demoList.Y,
								Width = demoList.Width,
								Height = demoList.Height
							};
				}


				await Task.WhenAll(
						demoLabels.LayoutTo(this._layoutRectangles[LayoutRectangle.DemoLabelsHidden], 250, Easing.CubicInOut),
						demoFilterBar.LayoutTo(this._layoutRectangles[LayoutRectangle.DemoSearchBarFocused], 250, Easing.CubicInOut),
						demoList.LayoutTo(this._layoutRectangles[LayoutRectangle.DemoListExpanded], 250, Easing.CubicInOut)
						);

				demoFilterBar.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(FilterBar));
			};

			// Restores the demo panel's labels, bar and list to their measured starting frames.
			demoFilterBar.Unfocused += async (_, __) =>
			{
				await Task.WhenAll(
						demoLabels.LayoutTo(this._layoutRectangles[LayoutRectangle.DemoLabelsShown], 250, Easing.CubicInOut),
						demoFilterBar.LayoutTo(this._layoutRectangles[LayoutRectangle.DemoSearchBarUnfocused], 250, Easing.CubicInOut),
						demoList.LayoutTo(this._layoutRectangles[LayoutRectangle.DemoListShrunk], 250, Easing.CubicInOut)
						);

				demoFilterBar.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(FilterBar));
			};
			// The demo panel starts hidden and only appears when the view model calls
			// SetDemoListVisible with true.
			StackLayout demoFrame = new StackLayout()
			{
				Spacing = 1,
				IsVisible = false,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			demoFrame.Children.Clear();
			demoFrame.Children.Add(demoLabels);
			demoFrame.Children.Add(demoFilterBar);
			demoFrame.Children.Add(demoList);

			// The view model calls this delegate to switch panels. Exactly one of the two frames
			// is visible after each call.
			viewModel.SetDemoListVisible = v =>
			{
				demoFrame.IsVisible = v;
				bleFrame.IsVisible = !v;
			};


			// Both panels sit above the demo button in one column, and only one panel is visible
			// at a time.
			var scanView = new StackLayout
			{
				Padding = new Thickness(containerMargin, 0),
				BackgroundColor = AppConstants.LightGrayBackgroundColor,
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.Center,
				Spacing = 1,
				Children =
				{
					bleFrame,
					demoFrame,
					demonstratorButtonFrame
				}
			};

			// The finished column becomes this view's content.
			Content = scanView;
		}

		#endregion
	}
}
