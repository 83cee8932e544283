/*
 * A grid shows a bindable sequence of `RowItem` values as plain labels, one grid row per item and
 * one column per text entry. Setting `ItemSource` clears and rebuilds every label, and each label
 * takes its row's colour. A null or empty source leaves the grid empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.APP.Model;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public partial class GridListView : Grid
    {
        public partial class RowItem
        {
            /// <summary>
            /// Each entry becomes one column, so rows may hold different numbers of columns.
            /// </summary>
            public string[] ColText { get; private set; }
            /// <summary>
            /// Rows built without a colour use the app's standard info text colour.
            /// </summary>
            public RowItem(string[] colText)
            {
                ColText = colText;
                TextColor = AppConstants.InfoTextColor;
            }
            public RowItem(string[] colText, Color textColor)
            {
                ColText = colText;
                TextColor = textColor;
            }
        }

        /// <summary>
        /// One-way bindable property with no default value. Every change goes through
        /// `ItemSourcePropertyChanged`, which rebuilds the grid's children.
        /// </summary>
        public static readonly BindableProperty ItemSourceProperty =
            BindableProperty.Create("ItemSource", typeof(IEnumerable<RowItem>), typeof(GridListView), null, BindingMode.OneWay,
                propertyChanged: ItemSourcePropertyChanged);

        /// <summary>
        /// Builds the labels from the new value. For example, two items with texts {"A","B"} and
        /// {"C"} give labels at (col,row) (0,0), (1,0) and (0,1).
        /// </summary>
        private static void ItemSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var data = newValue as IEnumerable<RowItem>;
            var m_view = (GridListView)bindable;
            if (data != null)
            {
                // `Count()` walks the whole sequence before the rebuild walks it again, so the
                // source must allow being enumerated twice.
                if (data.Count() == 0)
                    m_view.Children.Clear();
                else
                {
                    // This is a reference comparison, so the rebuild is skipped only when the same
                    // object instance comes in again.
                    if (newValue != oldValue)
                    {
                        m_view.Children.Clear();
                        int row = 0;
                        foreach (var rowItem in data)
                        {
                            for (int col = 0; col < rowItem.ColText.Length; ++col)
                            {
                                var view = new Label { Text = rowItem.ColText[col] };
                                view.Margin = new Thickness(0, 0, 4, 0);
                                view.FontSize = AppConstants.ParameterValueFontSize;
                                view.TextColor = rowItem.TextColor;
                                // `Grid.Children.Add(view, left, top)` puts the label in that
                                // column and row.
                                m_view.Children.Add(view, col, row);
                            }
                            row++;
                        }
                    }
                }
            }
            else
            {
                // A null value clears the grid, but a non-null value that is not an
                // `IEnumerable<RowItem>` throws.
                if (newValue == null)
                    m_view.Children.Clear();
                else
                    throw new ArgumentException("Wrong type in GridListView ItemSource");
            }
        }
    }
}
