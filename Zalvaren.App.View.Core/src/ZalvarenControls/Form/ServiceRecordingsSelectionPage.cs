/*
 * Builds the page entirely in code. The constructor reads the folder names once and wires a search
 * bar whose text changes rebuild the row list. Each row's tap toggles its name in the caller's
 * collection in place, so the owner of that ObservableCollection sees each tick as it happens, not
 * only when the page closes.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.Form
{
    /// <summary>
    /// Lists the service recordings (the folders under the recordings folder) and lets the user
    /// tick those to attach; ticked names are kept in the collection handed in. With a sensor
    /// shown, the list starts filtered by the initial filter (its serial number). onClosed runs
    /// when the page disappears.
    /// </summary>
    public class ServiceRecordingsSelectionPage : ContentPage
    {
        private readonly ObservableCollection<string> _selectedRecordings;
        private readonly Action _onClosed;
        /// <summary>
        /// Folder names, newest created first, read once in the constructor; recordings made while
        /// the page is open do not appear.
        /// </summary>
        private readonly string[] _allRecordings;
        private readonly StackLayout _list = new StackLayout { Spacing = 0 };

        public ServiceRecordingsSelectionPage(ObservableCollection<string> selectedRecordings, bool showServiceRecording, string initialFilter, Action onClosed)
        {
            _selectedRecordings = selectedRecordings;
            _onClosed = onClosed;

            var folder = Ioc.Current.GetInstance<IDataSystemRepository>().ServiceRecordingsFolder;
            // A missing folder gives an empty list instead of an exception from GetDirectories.
            _allRecordings = Directory.Exists(folder)
                ? new DirectoryInfo(folder).GetDirectories().OrderByDescending(d => d.CreationTime).Select(d => d.Name).ToArray()
                : new string[0];

            // When showServiceRecording is false the initial filter is ignored and every recording
            // is listed.
            var searchBar = new SearchBar { Text = showServiceRecording ? initialFilter : null };
            searchBar.TextChanged += (sender, args) => ShowRecordings(args.NewTextValue);

            BackgroundColor = ZalvarenColors.CellBackgroundColor;
            Content = new StackLayout
            {
                Children = { searchBar, new ScrollView { Content = _list, VerticalOptions = LayoutOptions.FillAndExpand } }
            };
            // The list is filled here by hand, because setting Text in the initializer happened
            // before the TextChanged handler was attached.
            ShowRecordings(searchBar.Text);
        }

        private void ShowRecordings(string filter)
        {
            _list.Children.Clear();
            // Case-insensitive substring match, and a null or empty filter keeps every name; e.g.
            // the filter "a12" matches "SN_A123".
            foreach (var recording in _allRecordings.Where(r => string.IsNullOrEmpty(filter) || r.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                var check = new Label
                {
                    Style = ZalvarenImageStyles.GlyphStyle,
                    Text = _selectedRecordings.Contains(recording) ? JalvaVioIcon.Check : string.Empty,
                    WidthRequest = 30
                };
                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(10),
                    Children = { check, new Label { Text = recording, VerticalTextAlignment = TextAlignment.Center } }
                };
                row.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        // Remove returns false when the name was not ticked, so one tap toggles
                        // it: unticks it if present, else ticks it.
                        if (!_selectedRecordings.Remove(recording))
                        {
                            _selectedRecordings.Add(recording);
                        }
                        // Only this row's glyph is updated and the list is not rebuilt, so the
                        // scroll position stays.
                        check.Text = _selectedRecordings.Contains(recording) ? JalvaVioIcon.Check : string.Empty;
                    })
                });
                _list.Children.Add(row);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _onClosed?.Invoke();
        }
    }
}
