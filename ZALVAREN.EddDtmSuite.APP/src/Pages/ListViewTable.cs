/*
 * Builds a read-only list that shows table rows as cells, each with a status icon and up to four
 * lines of styled text. EventListViewTable reads rows from a data server one index at a time until
 * it returns null. It rearranges each row's columns into a ListViewTableItem and adds it to the
 * observable collection that the base class's ListView is bound to. Each cell passes ImageName
 * through the icon converter and the Content array through StringArrayToFormattedTextConverter,
 * which renders the first entry in bold and the others as smaller grey lines.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Xamarin.Forms;

using Zalvaren.App.View.Core.Styles;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    ///  Tabelle als Ansicht, wenn keine System Fähigkeit zur Darstellung in der Originalversion vorhanden ist
    /// </summary>
    class ListViewTable : ContentView
    {
        protected ListView _listView;
        /// <summary>
        /// Both converter instances are created once and shared by every cell the item template
        /// builds.
        /// </summary>
        protected readonly NamurIconSourceConverter _statusIconConverter = new NamurIconSourceConverter();
        protected readonly StringArrayToFormattedTextConverter _stringArrayToFormattedTextConverter = new StringArrayToFormattedTextConverter();

        /// <summary>
        /// Change this collection with Clear and Add rather than replacing it: the property raises
        /// no change notification, so the ListView only sees changes made through the collection's
        /// own events.
        /// </summary>
        public ObservableCollection<ListViewTableItem> ListViewTableItems { get; set; } = new ObservableCollection<ListViewTableItem>();

        public ListViewTable()
        {
            // BindingContext is this view, so the binding path used below resolves against this
            // view's own ListViewTableItems.
            _listView = new ListView
            {
                BindingContext = this,
                BackgroundColor = ZalvarenColors.CellBackgroundColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false
            };

            _listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(ListViewTableItems));

            // The factory runs once per cell the ListView creates, so each cell gets its own
            // image, label and grid.
            _listView.ItemTemplate = new DataTemplate(() =>
            {
                var yellowDiamond = new Image
                {
                    HeightRequest = 22,
                    WidthRequest = 22,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness() {  Left = 0, Bottom = 0, Right = 0, Top = 4 },
                };

                yellowDiamond.SetBinding(Image.SourceProperty, nameof(ListViewTableItem.ImageName), mode: BindingMode.OneWay, converter: _statusIconConverter);

                var message = new Label();

                // The four-entry Content array is turned into a FormattedString; if it is not a
                // string array with at least four entries, the label gets null.
                message.SetBinding(Label.FormattedTextProperty, nameof(ListViewTableItem.Content), converter: _stringArrayToFormattedTextConverter);

                // The Auto column takes the icon's 22-unit width, and the Star column gives the
                // rest to the text so that long lines wrap.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition() { Width = GridLength.Auto },
                        new ColumnDefinition() { Width = GridLength.Star }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition() { Height = GridLength.Auto }
                    },
                    Padding = new Thickness(10, 4)
                };

                grid.Children.Add(yellowDiamond,0, 0);
                grid.Children.Add(message, 1, 0);
                grid.RowSpacing = 0;

                return new ViewCell { View = grid };
            });

            Content = _listView;
        }
    }

    class ListViewTableItem
    {
        public string ImageName { get; set; }

        public string[] Content { get; set; }

        /// <summary>
        /// Content always has four entries, which meets the converter's length check; an omitted
        /// line3 stays null and the converter leaves it out.
        /// </summary>
        public ListViewTableItem(string title, string line1, string line2, string line3 = null)
        {
            Content = new string[] { title, line1, line2, line3 };
        }
    }


    class StringArrayToFormattedTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Entries 0 and 1 are always added, even when empty, while empty entries 2 and 3 are
            // skipped. For example, {"A","B",null,""} gives "A\nB".
            if (value is string[] values && values.Length >= 4)
            {
                var formattedString = new FormattedString();

                formattedString.Spans.Add(new Span { Text = values[0], Style = SpanBoldStyle });
                formattedString.Spans.Add(new Span { Text = "\n" + values[1], Style = SpanDetailStyle });

                if (!string.IsNullOrEmpty(values[2]))
                    formattedString.Spans.Add(new Span { Text = "\n" + values[2], Style = SpanDetailStyle });

                if (!string.IsNullOrEmpty(values[3]))
                    formattedString.Spans.Add(new Span { Text = "\n" + values[3], Style = SpanDetailStyle });

                return formattedString;
            }

            return null;
        }

        /// <summary>
        /// Only the item-to-label direction is supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

        /// <summary>
        /// Each of these style getters builds a new Style on every access.
        /// </summary>
        public static Style SpanStyle => new Style(typeof(Span)) { Setters = {
                new Setter { Property = Label.FontSizeProperty, Value = 16 },
                new Setter { Property = Label.TextColorProperty, Value = ZalvarenColors.TextDarkColor },
            } };

        /// <summary>
        /// Inherits size 16 and the dark colour from SpanStyle and only adds bold.
        /// </summary>
        public static Style SpanBoldStyle => new Style(typeof(Span)) { BasedOn = SpanStyle, Setters = {
                new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
            } };

        /// <summary>
        /// Not based on SpanStyle, so it sets its own size of 14 and grey colour.
        /// </summary>
        public static Style SpanDetailStyle => new Style(typeof(Span)) { Setters = {
                new Setter { Property = Label.FontSizeProperty, Value = 14 },
                new Setter { Property = Label.TextColorProperty, Value = ZalvarenColors.TextGreyColor },
            } };
    }


    class EventListViewTable : ListViewTable
    {
        /// <summary>
        /// Clears the items and then refills them from dataServer alone; the header and width
        /// arguments are not read here.
        /// </summary>
        public void Initialize(string[] columnHeader, string[] secondHeader, IGridTableDataServer dataServer, string[] columnWidth = null)
        {
            int row = 0;
            bool tableEnd = false;

            ListViewTableItems.Clear();

            do
            {
                // Rows are requested from index 0 upward, and the first null ends the loop.
                string[] tableData = dataServer.GetDataRow(row);

                if (tableData == null) // Tabellenende
                    tableEnd = true;
                else
                {
                    // A row needs at least six entries. For this icon, the title is col1 | col2,
                    // the lines are col4 and col5, and col3 becomes the optional last line. For
                    // example, {icon,"A","B","C","D","E"} gives "A | B", "D", "E", "C".
                    if (tableData[0] == "stift_klein.png")
                        ListViewTableItems.Add(new ListViewTableItem(tableData[1] + " | " + tableData[2], tableData[4], tableData[5], tableData[3]) { ImageName = tableData[0] });
                    else if (tableData[0] == "icon_sicherheit.png")
                        ListViewTableItems.Add(new ListViewTableItem(String.IsNullOrEmpty(tableData[3]) ? tableData[1] : tableData[1] + " | " + tableData[3], tableData[4], tableData[5]) { ImageName = tableData[0] });
                    else
                        ListViewTableItems.Add(new ListViewTableItem(String.IsNullOrEmpty(tableData[2]) ? tableData[1] : tableData[1] + " | " + tableData[2], tableData[3] + " / " + tableData[5], tableData[4]) { ImageName = tableData[0] });

                    // Advances only after a non-null row, so each index is read once.
                    row++;
                }
            }
            while (!tableEnd);
        }
    }


}
