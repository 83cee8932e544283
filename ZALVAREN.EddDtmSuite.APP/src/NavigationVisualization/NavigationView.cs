/*
 * Builds a navigation list of section titles and tappable rows from the view model's NavItems, and
 * keeps each row's look in step with its item's IsSelected flag. The constructor hands the
 * selection callback to the view model and puts an empty table into the base grid. SetItems then
 * clears and refills that table. Each row binds to its own item, so when a tap flips IsSelected
 * and raises the change, the label colour, separator and background update.
 */
using System;
using ZALVAREN.EddDtmSuite.APP;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using ZALVAREN.EddDtmSuite.APP.Model;
using Xamarin.Forms;
using JalvaVio.App.View.Core;
using Zalvaren.App.View.Core.Converters;

namespace ZALVAREN.EddDtmSuite.APP.NavigationVisualization
{
	public class NavigationView : NavigationViewBase
    {
		private readonly StackLayout _table;
		private readonly bool _showSelection;
		private readonly double _leftPadding;

        /// <summary>
        /// showSelection decides whether rows get a bound background and whether taps raise
        /// IsSelected change notifications; leftPadding is added to the left inset of titles and
        /// rows.
        /// </summary>
        public NavigationView(NavigationViewModel viewModel, Action<NavigationItem> itemSelected, bool showSelection = true, double leftPadding = 0) : base(viewModel)
        {
			_viewModel.ItemSelected = itemSelected;
			BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;

			_showSelection = showSelection;
			_leftPadding = leftPadding;

			VerticalOptions = LayoutOptions.FillAndExpand;
			_table = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor, Spacing = 0 };
			// Index 0 makes the table the grid's first child, ahead of anything the base view
			// added.
			_viewGrid.Children.Insert(index: 0, item: _table);
		}

		internal override void SetItems()
		{
			var items = _viewModel.NavItems;
			// This is reset after each title, so the first row of every section has no top
			// separator.
			bool isFirstItem = true;

			// Rebuilding from scratch means that repeated calls replace the rows instead of adding
			// more.
			_table.Children.Clear();
			foreach (var item in items)
			{
				if (item.IsTitle)
				{
					isFirstItem = true;
					_table.Children.Add(new ContentView
					{
						Content = new Label
						{
							VerticalOptions = LayoutOptions.End,
							Text = item.Label,
							FontSize = 14,
							TextColor = ZalvarenColors.DisabledForegroundColor
						},
						HeightRequest = 44,
						Padding = new Thickness(_leftPadding + 10, 0, 0, 4),
						BackgroundColor = ZalvarenColors.DefaultBackgroundColor
					});
				}
				else
				{
					double fontSize = 38;
					var glyph = new Label
					{
						Text = item.GlyphCode,
						FontSize = fontSize,
						Style = ZalvarenImageStyles.GlyphStyle,
						TextColor = item.GlyphColor
					};

					var label = new Label
					{
						Text = item.Label,
						FontSize = AppConstants.ParameterNameFontSize,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						HorizontalOptions = LayoutOptions.StartAndExpand
					};
					label.SetBinding(Label.TextColorProperty, "IsSelected", mode: BindingMode.OneWay, converter: new SelectedItemTextColorConverter());
					var stackLayout = new StackLayout
					{
						Padding = new Thickness(_leftPadding + 6, 0, 5, 0),
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Orientation = StackOrientation.Horizontal,
						Children = {
						glyph,
						label,
						new DisclosureIndicatorLabel
						{
							HorizontalOptions = LayoutOptions.End
						}
					}
					};

					//list item separator
					var separator = new BoxView
					{
						BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
						HeightRequest = 1,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.Start
					};
					// The separator shows only while the item is not selected; the binding
					// resolves against the wrapper's BindingContext, which is the item.
					separator.SetBinding(IsVisibleProperty, "IsSelected", mode: BindingMode.OneWay, converter: new InverseBooleanConverter());

					//wrapper item
					var contentViewItem = new StackLayout
					{
						VerticalOptions = LayoutOptions.Center,
						HeightRequest = 44,
						Spacing = 0,
						BindingContext = item
					};

					// For items title, A, B, title, C, only B gets a separator above it; the
					// border added after the loop closes the last row.
					if (isFirstItem)
					{
						isFirstItem = false;
					}
					else
					{
						contentViewItem.Children.Add(separator);
					}

					contentViewItem.Children.Add(stackLayout);

					if(_showSelection)
					contentViewItem.SetBinding(BackgroundColorProperty, "IsSelected", mode: BindingMode.OneWay, converter: new SelectedItemBackColorConverter());
					// The wrapper and the inner row share one recognizer, so a tap anywhere in the
					// row runs the same command.
					TapGestureRecognizer gestureRecoginzerRow = new TapGestureRecognizer();
					gestureRecoginzerRow.Command = new Command(() =>
					{
						// The callback runs on every tap, even on an already selected item; only
						// the flag update is skipped then.
						_viewModel.ItemSelected.Invoke(item);

						if (!item.IsSelected)
						{
							// This clears IsSelected on every item captured when the list was
							// built, then sets it on the tapped one; without showSelection no
							// change is raised, so the bound visuals do not refresh.
							ThreadHelper.BeginInvokeOnMainThread(() =>
							{
								foreach (var i in items)
								{
									if (i.IsSelected)
									{
										i.IsSelected = false;
										if (_showSelection)
											i.SendPropertyChanged("IsSelected");
									}
								}
								item.IsSelected = true;
								if (_showSelection)
									item.SendPropertyChanged("IsSelected");
							});
						}
					});
					contentViewItem.GestureRecognizers.Add(gestureRecoginzerRow);
					stackLayout.GestureRecognizers.Add(gestureRecoginzerRow);

					_table.Children.Add(contentViewItem);
				}
			}

			//last border
			_table.Children.Add(new BoxView
			{
				BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
				HeightRequest = 1,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start
			});
		}
	}
}
