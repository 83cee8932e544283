/*
 * Builds a tappable table inside scroll views. Initialize clears the inner Grid, sizes its columns
 * from optional width strings, and writes one or two header rows. It then pulls data rows from the
 * data server until the server returns null. Every data cell shares one tap recognizer: the
 * handler reads the cell's Grid row and column and subtracts the header row count to get a data
 * index. On the main thread it calls UpdateSelection and then raises SelectionChanged, and
 * UpdateSelection restores unselected rows to the colors recorded during Initialize.
 */
using ZALVAREN.EddDtmSuite.APP.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Zalvaren.App.View.Core.Styles;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    public partial class GridTable : ContentView
    {
        /// <summary>
        /// Created once in the constructor and refilled by every Initialize call; holds both header
        /// cells and data cells.
        /// </summary>
        private Grid _grid;
        private readonly bool _isTablet;
        /// <summary>
        /// A single recognizer instance is attached to every data cell, so the handler finds the
        /// tapped cell from the sender's attached Grid properties.
        /// </summary>
        private readonly TapGestureRecognizer _tap;
        /// <summary>
        /// Number of header rows above the data, so a grid row minus this value gives the data row
        /// index; Initialize sets it to 2 when a second header is given.
        /// </summary>
        private int _headerCount = 1;

        /// <summary>
        /// Receives the data row index and the grid column of the tapped cell; for example, a tap
        /// on grid row 3 with two header rows reports row 1.
        /// </summary>
        public Action<int, int> SelectionChanged { get; set; }
        public double RowHeight { get; set; }

        private readonly bool _isHorizontalScrollable = true;
        public static readonly string IsActiveSign = "✓";
        public bool ShowSelection { get; set; }
        public bool SmallFirstColumn { get; set; }

        public bool CellSelectionMode { get; set; }

        /// <summary>
        /// Optional factory that receives the cell text, column index and data row index and
        /// returns the cell view; when null, Initialize creates a TableText.
        /// </summary>
        Func<string,int,int, View> _getContentView;
        public GridTable(bool isTablet, bool isHorizontalScollable, Func<string ,int, int, View> getContentView = null)
        {
            ShowSelection = true;
            SmallFirstColumn = true;
            
            HeaderBackground = ZalvarenColors.ParametrizationPageBackgroundColor;
            RowHeight = 30;

            _getContentView = getContentView;

            _isHorizontalScrollable = isHorizontalScollable;
            _isTablet = isTablet;
            _grid = new Grid
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor
            };

            _grid.ColumnDefinitions = new ColumnDefinitionCollection();
            _grid.RowDefinitions = new RowDefinitionCollection();
            // Keeps one row in place so the header row exists even before Initialize runs.
            _grid.RowDefinitions.Add(new RowDefinition());
            _grid.ColumnSpacing = 1;
            _grid.RowSpacing = 1;
            
            _tap = new TapGestureRecognizer();
            _tap.Tapped += (sender, _) =>
             {
                 if (sender is View s)
                 {
                     // These attached values come from the row and column passed to
                     // Grid.Children.Add in Initialize.
                     int row = (int)s.GetValue(Grid.RowProperty);
                     int col = (int)s.GetValue(Grid.ColumnProperty);

                     // Selection coloring and the callback run on the main thread because they
                     // change view properties.
                     ThreadHelper.BeginInvokeOnMainThread(() =>
                     {
                         if (CellSelectionMode)
                         {
                             // Cell mode passes the column so only that cell is highlighted; row
                             // mode relies on the default column of -1, which highlights the whole
                             // row.
                             UpdateSelection(row - _headerCount, col);
                         }
                         else
                         {
                             UpdateSelection(row - _headerCount);
                         }

                         // Raised in both modes with the tapped column, after the colors have been
                         // updated.
                         SelectionChanged?.Invoke(row - _headerCount, col);
                     });
                 }
             };
            
            // The outer vertical scroll view wraps a horizontal one, so the grid can scroll both
            // ways; the other branch allows horizontal scrolling only.
            if (isHorizontalScollable)
            {
                Content = new ScrollView
                {
                    Orientation = ScrollOrientation.Vertical,
                    Padding = 1,
                    BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                    Content = new ScrollView
                    {
                        Orientation = ScrollOrientation.Horizontal,
                        Content = _grid
                    }
                };
            }
            else
            {
                Content = new ScrollView
                {
                    Orientation = ScrollOrientation.Horizontal,
                    Padding = 1,
                    BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                    Content = _grid
                };
            }
        }

        /// <summary>
        /// Visits every child so the previous selection is cleared in the same pass; a row index
        /// that matches no data row, such as -1, simply resets all rows. Nothing happens while
        /// ShowSelection is false.
        /// </summary>
        public void UpdateSelection(int row, int col = -1)
        {
            if (ShowSelection)
            {
                foreach (var view in _grid.Children)
                {
                    var r = (int)view.GetValue(Grid.RowProperty);
                    // Header cells are skipped so their background is never recolored.
                    if (r >= _headerCount)
                    {
                        // Only Label children get a text color change; other views change
                        // background only.
                        var lbl = view as Label;
                        if (r - _headerCount == row)
                        {
                            if (CellSelectionMode && col >= 0)
                            {
                                // highlight only, the selected cell – not the whole row
                                var c = (int)view.GetValue(Grid.ColumnProperty);
                                if (c == col)
                                {
                                    view.BackgroundColor = ZalvarenColors.SelectionColor;
                                    if (lbl != null) lbl.TextColor = ZalvarenColors.ParametrizationPageBackgroundColor;
                                }
                                else
                                {
                                    view.BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;
                                    if (lbl != null) lbl.TextColor = ZalvarenColors.ParametrizationTextColor;
                                }
                            }
                            else
                            {
                                view.BackgroundColor = ZalvarenColors.SelectionColor;
                                if (lbl != null)
                                {
                                    lbl.TextColor = ZalvarenColors.ParametrizationPageBackgroundColor;
                                }
                            }
                        }
                        else
                        {
                            // Restores the color captured for this data row in Initialize, falling
                            // back to the page background.
                            if (_rowBackgroundColor.Keys.Contains(r - _headerCount))
                                view.BackgroundColor = _rowBackgroundColor[r- _headerCount];
                            else
                                view.BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;

                            if (lbl != null)
                            {
                                lbl.TextColor = ZalvarenColors.ParametrizationTextColor;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole table; the length of columnHeader sets the number of columns and caps
        /// how many cells each data row gets.
        /// </summary>
        public void Initialize(
            string[] columnHeader,
            string[] secondHeader, 
            IGridTableDataServer dataServer,
            string[] columnWidth = null)
        {
            _grid.ColumnDefinitions.Clear();
            _grid.Children.Clear();
            _grid.RowDefinitions.Clear();
            _grid.RowDefinitions.Add(new RowDefinition());
            
            // The width strings are used only when there is one per header column; otherwise the
            // else branch chooses widths from the header texts.
            if (columnWidth != null && columnWidth.Length == columnHeader.Length)
            {
                var columnWidthsNeeded = new GridLength[columnWidth.Length];

                for (int m=0;m<columnHeader.Length;m++)
                {
                    if (!string.IsNullOrEmpty(columnWidth[m]))
                    {
                        // "30%" becomes star weight 30, so percentages act as relative weights;
                        // "20%" and "80%" give a 1:4 ratio. Zero, negative or non-numeric values
                        // fall through to the px check.
                        if (columnWidth[m].EndsWith("%") && columnWidth[m].Length > 1)
                        {
                            if (int.TryParse(columnWidth[m].TrimEnd('%'), out var percentage))
                            {
                                if (percentage > 0)
                                {
                                    columnWidthsNeeded[m] = new GridLength(percentage, GridUnitType.Star);
                                    continue;
                                }
                            }
                        }

                        // "120px" becomes an absolute width of 120 once the two-character suffix
                        // is removed.
                        if (columnWidth[m].EndsWith("px") && columnWidth[m].Length > 2)
                        {
                            if (int.TryParse(columnWidth[m].Substring(0,columnWidth[m].Length - 2), out var pixel))
                            {
                                if (pixel > 0)
                                {
                                    columnWidthsNeeded[m] = new GridLength(pixel, GridUnitType.Absolute);
                                    continue;
                                }
                            }
                        }
                    }

                    // Entries that are empty, unparsable or not positive default to one star.
                    columnWidthsNeeded[m] = new GridLength(1,GridUnitType.Star);
                }

                for (int s=0;s< columnWidthsNeeded.Length;s++)
                    _grid.ColumnDefinitions.Add(new ColumnDefinition{Width = columnWidthsNeeded[s]});
            }
            else
            {
                // Every column except the last goes through this loop: an empty header, or the
                // first column when SmallFirstColumn is set, gets one star. Otherwise _isTablet
                // chooses between a default ColumnDefinition and one star.
                for (int i = 0; i < columnHeader.Length - 1; i++)
                {
                    if (columnHeader[i] == "" || (i == 0 && SmallFirstColumn))
                        _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    else if (_isTablet)
                        _grid.ColumnDefinitions.Add(new ColumnDefinition());
                    else
                        _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                }
              
                // The last column always gets a ColumnDefinition with its default width.
                _grid.ColumnDefinitions.Add(new ColumnDefinition());
            }
            
            for (int j = 0; j < columnHeader.Length; j++)
            {
                // Each header text is wrapped in a padded ContentView that shares the header
                // background.
                ContentView content = new ContentView()
                {
                    Content = new TableHeader { Text = columnHeader[j], BackgroundColor = HeaderBackground },
                    Padding = new Thickness(2, 1, 2, 1),
                    BackgroundColor = HeaderBackground
                };

                _grid.Children.Add(content, j, 0);
            }

            if (secondHeader != null)
            {
                // The second header occupies grid row 1, so data rows start at grid row 2.
                _grid.RowDefinitions.Add(new RowDefinition());

                for (int k = 0; k < secondHeader.Length; k++)
                {
                    var tableHeader = new TableHeader { Text = secondHeader[k], BackgroundColor = HeaderBackground };
                    _grid.Children.Add(tableHeader, k, 1);
                }

                _headerCount = 2;
            }
            
            // Recreated on each Initialize; maps a data row index to the background of the first
            // cell created for that row.
            _rowBackgroundColor = new Dictionary<int, Color>();

            int row = 0;
            bool exit = false;
            // Queries the data server with indexes from 0 upward and stops at the first null.
            // Inside a do-while, continue jumps to the condition, which then ends the loop.
            do
            {
                var texts = dataServer.GetDataRow(row);
                
                if (texts == null)
                {
                    exit = true;
                    continue;
                }
                // Each data row gets the fixed RowHeight, 30 unless changed after construction.
                _grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = RowHeight
                });

                // Texts beyond the header count are dropped, and a shorter array leaves the
                // trailing cells of that row empty.
                for (int j = 0; j < texts.Length && j<columnHeader.Length; j++)
                {
                    
                    var contentView = _getContentView!=null ? _getContentView(texts[j], j, row) : new TableText { Text = texts[j] };

                    // Only the first cell's background is recorded, so UpdateSelection restores
                    // the whole row to that one color.
                    if (!_rowBackgroundColor.Keys.Contains(row))
                        _rowBackgroundColor.Add(row, contentView.BackgroundColor);
                    // The data row is offset by the header count; for example, data row 0 with two
                    // header rows lands in grid row 2.
                    _grid.Children.Add(contentView, j, row + _headerCount);
                    contentView.GestureRecognizers.Add(_tap);
                }
                
                row++;

            } while (exit == false);
        }
    }
}
