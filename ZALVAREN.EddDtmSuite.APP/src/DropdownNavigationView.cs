/*
 * Shows a vertical stack of collapsible sections, one per entry of ItemsSource, each made by the
 * factory passed to the constructor and bound to its entry. The constructor sets BindingContext to
 * the given view model so that bindings on ItemsSource resolve against it. Reassigning ItemsSource
 * clears the stack and rebuilds it with thin separator bars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JalvaVio.App.View.Core;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class DropdownNavigationView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource",
                typeof(IList),
                typeof(DropdownNavigationItemView),
                null,
                BindingMode.OneWay, null, PopulateList);

        public IList ItemsSource
        {
            get => (IList) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        private static void PopulateList(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue == newValue)
                return;
            var c = (DropdownNavigationView) bindable;
            c.CreateListItems();
        }


        private readonly StackLayout _contentLayout;
        private readonly DataTemplate _itemsTemplate;

        public DropdownNavigationView(object viewModel, Func<DropdownNavigationItemView> getView)
        {
            BindingContext = viewModel;
            _contentLayout = new StackLayout
            {
                Spacing = 1
            };
            Content = _contentLayout;
            // Wraps the factory in a DataTemplate so that each CreateContent call asks it for a
            // new section view.
            _itemsTemplate = new DataTemplate(() => getView());
        }

        private void CreateListItems()
        {
            _contentLayout.Children.Clear();
            if (ItemsSource == null)
                return;
            for (var i = 0; i < ItemsSource.Count; i++)
            {
                var child = (View) _itemsTemplate.CreateContent();
                child.BindingContext = ItemsSource[i];
                _contentLayout.Children.Add(child);
                // A bar follows every item except the first; for three entries the order is item0,
                // item1, bar, item2, bar. The -1 top margin pulls each bar up into the 1-unit
                // spacing of the stack.
                if (i > 0)
                {
                    _contentLayout.Children.Add(new BoxView
                    {
                        BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                        HeightRequest = 1.5,
                        Margin = new Thickness(0, -1, 0, 0),
                        HorizontalOptions = LayoutOptions.Fill
                    });
                }
            }
        }
    }
}
