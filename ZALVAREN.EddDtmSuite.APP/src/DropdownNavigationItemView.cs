/*
 * Builds a collapsible section: a tappable header row with a text label and an arrow glyph, above
 * a vertical list of child views made from a DataTemplate, one per entry of ItemsSource. Bindable
 * properties drive it: setting ItemsSource rebuilds the list, setting the label text updates the
 * header, and hiding the header forces the list open. The expanded state lives in _isExpanded and
 * must stay in step with the arrow glyph and the list's visibility. Every change to it, from a tap
 * or from Expand, is posted through ThreadHelper.BeginInvokeOnMainThread rather than applied
 * inline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SkiaSharp;
using JalvaVio.App.View.Core;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;
using Point = Xamarin.Forms.Point;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class DropdownNavigationItemView : StackLayout
    {
        /// <summary>
        /// Its change callback rebuilds the child list; with a null default the section shows no
        /// items until a source is assigned.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource",
                typeof(IList),
                typeof(DropdownNavigationItemView),
                null,
                BindingMode.OneWay, null, PopulateItemsList);

        public IList ItemsSource
        {
            get => (IList) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }


        /// <summary>
        /// Registered under the name "Label" while the CLR wrapper is LabelText; each change copies
        /// the text into the header label.
        /// </summary>
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create("Label",
                typeof(string),
                typeof(DropdownNavigationItemView), null,
                BindingMode.OneWay, null, ChangeLabel);

        public string LabelText
        {
            get => (string) GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        private static void ChangeLabel(BindableObject bindable, object oldValue, object newValue)
        {
            // Skips the update when the same reference is assigned again.
            if (oldValue == newValue)
                return;
            var c = (DropdownNavigationItemView) bindable;
            c.ChangeLabel();
        }


        public static readonly BindableProperty IsHeaderVisibleProperty =
            BindableProperty.Create("IsHeaderVisible",
                typeof(bool),
                typeof(DropdownNavigationItemView),
                true,
                BindingMode.OneWay, null, ChangeIsHeaderVisible);

        public bool IsHeaderVisible
        {
            get => (bool) GetValue(IsHeaderVisibleProperty);
            set => SetValue(IsHeaderVisibleProperty, value);
        }

        /// <summary>
        /// Flips between collapsed (ArrowDown glyph, list hidden) and expanded (ArrowUp glyph, list
        /// shown), with the same steps as the header's tap command.
        /// </summary>
        private void ToggleExpanded() => ThreadHelper.BeginInvokeOnMainThread(() =>
        {
            if (_isExpanded)
            {
                _headerIcon.Text = JalvaVioIcon.ArrowDown;
                _content.IsVisible = false;
                _isExpanded = false;
            }
            else
            {
                _headerIcon.Text = JalvaVioIcon.ArrowUp;
                _content.IsVisible = true;
                _isExpanded = true;
            }
        });

        private static void ChangeIsHeaderVisible(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue == newValue)
                return;
            var c = (DropdownNavigationItemView) bindable;
            c.ChangeIsHeaderVisible();
        }

        private readonly Color _headerColor;
        private readonly StackLayout _content;
        private readonly AbsoluteLayout _header;
        private readonly Label _headerIcon;
        private readonly Label _headerLabel;
        private readonly DataTemplate _template;
        /// <summary>
        /// Starts false to match the list's initial IsVisible = false and the ArrowDown glyph;
        /// these three values must change together.
        /// </summary>
        private bool _isExpanded = false;

        private static void PopulateItemsList(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue == newValue)
                return;
            var c = (DropdownNavigationItemView) bindable;
            c.CreateItemsList();
        }

        public DropdownNavigationItemView(DataTemplate itemTemplate)
        {
            _headerColor = ZalvarenColors.DefaultBackgroundColor;
            _template = itemTemplate;
            _content = new StackLayout
            {
                Spacing = 0,
                IsVisible = false
            };
            _headerLabel = new Label
            {
                TextColor = ZalvarenColors.DisabledForegroundColor,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                Margin = new Thickness(10, 0, 0, 4),
                HeightRequest = 44,
            };
            _headerLabel.BackgroundColor = _headerColor;
            _headerIcon = new Label
            {
                Text = JalvaVioIcon.ArrowDown,
                TextColor = ZalvarenColors.DisabledForegroundColor,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                Margin = new Thickness(0, 0, 0, 8),
                Style = ZalvarenImageStyles.GlyphStyle,
            };
            _header = new AbsoluteLayout
            {
                BackgroundColor = _headerColor
            };
            // With AbsoluteLayoutFlags.All the rectangle is proportional: the label takes 90% of
            // the width at the left edge, and the icon (x = 1, width 0.1) takes the last 10% flush
            // right; y = 1 with height 1 fills the full header height.
            _header.Children.Add(_headerLabel, new Rectangle(0, 1, 0.9, 1), AbsoluteLayoutFlags.All);
            _header.Children.Add(_headerIcon, new Rectangle(1, 1, 0.1, 1), AbsoluteLayoutFlags.All);
            Children.Add(_header);
            Children.Add(_content);

            // Tapping anywhere in the header toggles the list, which is the only built-in way for
            // a user to open or close it.
            _header.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    if (_isExpanded)
                    {
                        _headerIcon.Text = JalvaVioIcon.ArrowDown;
                        _content.IsVisible = false;
                        _isExpanded = false;
                    }
                    else
                    {
                        _headerIcon.Text = JalvaVioIcon.ArrowUp;
                        _content.IsVisible = true;
                        _isExpanded = true;
                    }
                }))
            });
        }

        /// <summary>
        /// Sets the expanded state instead of toggling it, so calling this while already expanded
        /// changes nothing.
        /// </summary>
        public void Expand()
        {
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                _headerIcon.Text = JalvaVioIcon.ArrowUp;
                _content.IsVisible = true;
                _isExpanded = true;
            });
        }

        /// <summary>
        /// Grows the whole view to 110% over 400 ms, then shrinks it back to normal size over 250
        /// ms; the second animation starts only after the first completes.
        /// </summary>
        public void Emphasize()
        {
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                await this.ScaleTo(1.1, 400);
                await this.ScaleTo(1, 250);
            });
        }

        private void ChangeLabel()
        {
            _headerLabel.Text = LabelText;
        }

        /// <summary>
        /// With the header hidden there is nothing to tap, so the list is shown and marked
        /// expanded; the glyph is still set to ArrowDown. Showing the header again leaves the list
        /// as it was.
        /// </summary>
        private void ChangeIsHeaderVisible()
        {
            _header.IsVisible = IsHeaderVisible;
            if (!IsHeaderVisible)
            {
                _isExpanded = true;
                _content.IsVisible = true;
                _headerIcon.Text = JalvaVioIcon.ArrowDown;
            }
        }

        /// <summary>
        /// Discards all earlier item views before building new ones, so assigning a list replaces
        /// the items instead of adding to them, and a null source leaves the section empty. Each
        /// entry gets a fresh view from the template, with the entry as its BindingContext, in list
        /// order. The list is rebuilt only when ItemsSource is reassigned, not when the contents of
        /// the current list change.
        /// </summary>
        private void CreateItemsList()
        {
            _content.Children.Clear();
            if (ItemsSource == null)
                return;
            foreach (var item in ItemsSource)
            {
                var child = (View) _template.CreateContent();
                child.BindingContext = item;
                _content.Children.Add(child);
            }
        }
    }
}
