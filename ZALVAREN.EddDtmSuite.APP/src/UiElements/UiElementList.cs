/*
 * Keeps the chosen entry of a selection list and the entry read from the device, so that a
 * cancelled choice can return to it. A tap asks the page, through ShowSelectionList, to open the
 * list, and the SelectedItem setter keeps the IsSelected flag of the entries in step with the
 * choice.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A value chosen from a list; a tap runs <see cref="ShowSelectionList"/>.
    /// </summary>
    public class UiElementList : UiElement
    {
        private UiSelectionListItem _selectedItem;
        /// <summary>
        /// The entry last handed over by SetSelectedItemFromDatasource; it stays null until that is
        /// called, so RestoreOriginalValue then clears the choice.
        /// </summary>
        private UiSelectionListItem _originalItem;

        public UiElementList()
        {
            TapCommand = new Command(() =>
            {
                // A disabled row ignores taps, and nothing opens while no page has set
                // ShowSelectionList.
                if (Enabled)
                {
                    ShowSelectionList?.Invoke(this);
                }
            });
        }

        public List<UiSelectionListItem> Items { get; set; } = new List<UiSelectionListItem>();

        public Action<UiElementList> ShowSelectionList { get; set; }

        public UiSelectionListItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                // The old entry is unmarked before the new one is stored, so at most one entry of
                // the list shows as selected.
                if (_selectedItem != null)
                {
                    _selectedItem.IsSelected = false;
                }

                // SelectedItemLabel is derived from SelectedItem, so bindings to it are told of a
                // change only when SetProperty reports a new entry.
                if (SetProperty(ref _selectedItem, value))
                {
                    SendPropertyChanged(nameof(SelectedItemLabel));
                }

                // Runs after the old entry was unmarked: setting the same entry again clears its
                // flag first and sets it here once more, and a null choice leaves every entry
                // unmarked.
                if (_selectedItem != null)
                {
                    _selectedItem.IsSelected = true;
                }
            }
        }

        public string SelectedItemLabel => SelectedItem?.Label;

        /// <summary>
        /// Shows the entry matching the value read from the device; a cancelled selection returns to it.
        /// </summary>
        public void SetSelectedItemFromDatasource(UiSelectionListItem item)
        {
            _originalItem = item;
            SelectedItem = item;
        }

        public void RestoreOriginalValue()
        {
            SelectedItem = _originalItem;
        }
    }
}
