/*
 * Extends Picker with a bindable ItemsSource and a two-way SelectedItem, copying the source items
 * into Items as strings. Selection flows both ways: a user choice sets SelectedItem to the chosen
 * display string, and setting SelectedItem picks the index whose string matches the value's
 * ToString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class BindablePicker : Picker
    {
        public BindablePicker()
        {
            SelectedIndexChanged += OnSelectedIndexChanged;
        }

        private static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(BindablePicker), null, BindingMode.OneWay, null, OnItemsSourceChanged);

        private static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create("SelectedItem", typeof(object), typeof(BindablePicker), null, BindingMode.TwoWay, null, OnSelectedItemChanged);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var thisPicker = bindable as BindablePicker;
            if (thisPicker != null)
            {
                // Items is cleared first, so a null or non-enumerable source leaves the picker
                // empty; only each item's ToString is kept, not the object.
                thisPicker.Items.Clear();
                if (newvalue is IEnumerable items)
                {
                    foreach (var item in items)
                    {
                        thisPicker.Items.Add(item.ToString());
                    }
                }
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            // An index of -1 (nothing selected) or one beyond the list clears SelectedItem;
            // otherwise SelectedItem becomes the display string, not the source object.
            if (SelectedIndex < 0 || SelectedIndex > Items.Count - 1)
            {
                SelectedItem = null;
            }
            else
            {
                SelectedItem = Items[SelectedIndex];
            }
        }

        private static void OnSelectedItemChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (newvalue != null && bindable is BindablePicker thisPicker)
            {
                // A null value leaves the index as it is; a value whose string is not in Items
                // gives -1 and clears the selection. A changed index raises SelectedIndexChanged,
                // which writes SelectedItem back as the string.
                thisPicker.SelectedIndex = thisPicker.Items.IndexOf(newvalue.ToString());
            }
        }
    }
}
