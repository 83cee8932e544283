/*
 * Shows one product's feature list on a page. The constructor builds a view model from the
 * features, product name and feature title, binds it, and sets a localized title. It then appends
 * one hand-built row per feature to the XAML-declared SlListContainer. Each row holds the feature
 * title, a horizontal line with the model code (visible only when the feature allows) and the
 * value, and a separator. Rows are built only in the constructor, so later changes to
 * features.Features are not redrawn.
 */
using SkiaSharp;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.SerialNumberSearch.Contracts;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.SerialNumberSearch.View.View
{
	public partial class SerialNumberFeatureView : ContentPage
	{
		public SerialNumberFeatureView(ProductFeatures features, string productName, string productFeatureTitle)
		{
			// InitializeComponent must run first, because it creates SlListContainer from XAML
			// before the loop adds rows to it.
			InitializeComponent();
			ViewModel = new SerialNumberFeatureViewModel(features, productName, productFeatureTitle);
			BindingContext = ViewModel;

			Title = Ioc.Current.GetInstance<ILocalizationManager>().GetRessource("6109");

			foreach (var feature in features.Features)
			{
				var featureControl = new StackLayout
				{
					Padding = new Thickness(10, 5, 10, 5),
					Children =
					{
						new Label {Text = feature.FeatureTitle, Style = ZalvarenLabelStyles.TableCellStyle},
						new StackLayout
						{
							Orientation = StackOrientation.Horizontal,
							Children =
							{
								new Label { IsVisible = feature.IsFeatureCodeVisible, Text = feature.FeatureModelCode, Style = ZalvarenLabelStyles.TableCellDetailHighlightedStyle },
								new Label { Text = feature.FeatureValue, Style = ZalvarenLabelStyles.TableCellDetailStyle}
							}
						},
						new BoxView {Style = ZalvarenBoxViewStyles.BoxViewTableCellSeparator}
					}
				};
				SlListContainer.Children.Add(featureControl);
			}
		}

		public SerialNumberFeatureViewModel ViewModel { get; set; }
	}
}
