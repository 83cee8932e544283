/*
 * Displays and edits the display area page, whose elements come from the generic page's PageItems
 * and are found by position and type. The first item is the number of ranges; the text boxes after
 * it that are not colour elements are the range limits; the colour elements in order are the five
 * range colours, then the five indicator colours. Each edit command looks up its element when it
 * runs and passes it to ShowInputDialog. After each update, UpdateAdditionalUiElements raises
 * change notifications for every bound value and builds the coloured regions for SetRegions.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The display areas (LED colour) page. Its elements, in page order: the number of ranges, the
    /// range limits (text boxes), then the range colours and the indicator colours (colour
    /// elements). Each edit command opens the input of its element; after a read the ranges are
    /// handed to the arc picture through <see cref="SetRegions"/>.
    /// </summary>
    public class LedColorPageViewModel : GenericPageViewModel
    {
        public LedColorPageViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
            // The element is looked up when the command runs, so it reflects the current
            // PageItems; a missing element makes the command do nothing.
            ICommand Edit(Func<UiElement> element) => new Command(() => { var e = element(); if (e != null) ShowInputDialog?.Invoke(e); });
            EditNumberValueCommand = Edit(() => NumberElement);
            EditRange1ValueCommand = Edit(() => RangeValue(0));
            EditRange2ValueCommand = Edit(() => RangeValue(1));
            EditRange3ValueCommand = Edit(() => RangeValue(2));
            EditRange4ValueCommand = Edit(() => RangeValue(3));
            EditRange5ValueCommand = Edit(() => RangeValue(4));
            EditRange1ColorCommand = Edit(() => Colour(0));
            EditRange2ColorCommand = Edit(() => Colour(1));
            EditRange3ColorCommand = Edit(() => Colour(2));
            EditRange4ColorCommand = Edit(() => Colour(3));
            EditRange5ColorCommand = Edit(() => Colour(4));
            // Indices 5 to 9 are the indicator colours, which follow the five range colours.
            EditColor1ColorCommand = Edit(() => Colour(5));
            EditColor2ColorCommand = Edit(() => Colour(6));
            EditColor3ColorCommand = Edit(() => Colour(7));
            EditColor4ColorCommand = Edit(() => Colour(8));
            EditColor5ColorCommand = Edit(() => Colour(9));
            // Relays the base class's event to this class's own event, so the view subscribes to
            // that name.
            CreateViewForUiElements += () => CreateViewForUiElemets?.Invoke();
        }

        public Action ClosePopup { get; set; }
        public Action ClosePage { get; set; }
        public Func<string, string, string, string, bool> QuestionMessage { get; set; }
        public event Action CreateViewForUiElemets;
        /// <summary>
        /// Hides the base member; the edit commands call this one.
        /// </summary>
        public new Action<UiElement> ShowInputDialog { get; set; }
        /// <summary>
        /// Receives (limit, colour) pairs, the number format of the limits and their unit.
        /// </summary>
        public Action<Tuple<double, NGraphics.Color>[], string, string> SetRegions { get; set; }

        public bool ShowPercentScale { get; set; }
        public bool PercentScaleDiffMeasurement { get; set; }

        public ICommand EditNumberValueCommand { get; }
        public ICommand EditRange1ValueCommand { get; }
        public ICommand EditRange2ValueCommand { get; }
        public ICommand EditRange3ValueCommand { get; }
        public ICommand EditRange4ValueCommand { get; }
        public ICommand EditRange5ValueCommand { get; }
        public ICommand EditRange1ColorCommand { get; }
        public ICommand EditRange2ColorCommand { get; }
        public ICommand EditRange3ColorCommand { get; }
        public ICommand EditRange4ColorCommand { get; }
        public ICommand EditRange5ColorCommand { get; }
        public ICommand EditColor1ColorCommand { get; }
        public ICommand EditColor2ColorCommand { get; }
        public ICommand EditColor3ColorCommand { get; }
        public ICommand EditColor4ColorCommand { get; }
        public ICommand EditColor5ColorCommand { get; }

        /// <summary>
        /// The first page item, whatever its type; null on an empty page.
        /// </summary>
        public UiElement NumberElement => PageItems.FirstOrDefault();

        /// <summary>
        /// Skips the number element and filters colour elements out of the text boxes: items
        /// [number, box A, colour X, box B] give A for 0, B for 1 and null for 2.
        /// </summary>
        public UiElementTextBox RangeValue(int i) => PageItems.Skip(1).OfType<UiElementTextBox>().Where(e => !(e is UiElementColor)).ElementAtOrDefault(i);

        /// <summary>
        /// Counts colour elements over all items, the first one included.
        /// </summary>
        public UiElementColor Colour(int i) => PageItems.OfType<UiElementColor>().ElementAtOrDefault(i);

        /// <summary>
        /// A list element shows its selected label, a text box its value; any other type gives
        /// null.
        /// </summary>
        public string NumberValue => (NumberElement as UiElementList)?.SelectedItemLabel ?? (NumberElement as UiElementTextBox)?.CurrentValue;
        public string Range1Value => RangeValue(0)?.CurrentValueWithUnit;
        public string Range2Value => RangeValue(1)?.CurrentValueWithUnit;
        public string Range3Value => RangeValue(2)?.CurrentValueWithUnit;
        public string Range4Value => RangeValue(3)?.CurrentValueWithUnit;
        public string Range5Value => RangeValue(4)?.CurrentValueWithUnit;
        /// <summary>
        /// Missing colour elements show as transparent.
        /// </summary>
        public Color Range1Color => Colour(0)?.SelectedColor ?? Color.Transparent;
        public Color Range2Color => Colour(1)?.SelectedColor ?? Color.Transparent;
        public Color Range3Color => Colour(2)?.SelectedColor ?? Color.Transparent;
        public Color Range4Color => Colour(3)?.SelectedColor ?? Color.Transparent;
        public Color Range5Color => Colour(4)?.SelectedColor ?? Color.Transparent;
        public Color IndiColor1 => Colour(5)?.SelectedColor ?? Color.Transparent;
        public Color IndiColor2 => Colour(6)?.SelectedColor ?? Color.Transparent;
        public Color IndiColor3 => Colour(7)?.SelectedColor ?? Color.Transparent;
        public Color IndiColor4 => Colour(8)?.SelectedColor ?? Color.Transparent;
        public Color IndiColor5 => Colour(9)?.SelectedColor ?? Color.Transparent;

        /// <summary>Reads the page again and shows the new values.</summary>
        public void Refresh()
        {
            // The read runs off the main thread; the elements are updated on the main thread
            // afterwards.
            System.Threading.Tasks.Task.Run(() =>
            {
                ReadDataFromDevice(false);
                Device.BeginInvokeOnMainThread(() => UpdateUiElements(false, true));
            });
        }

        protected override void UpdateAdditionalUiElements()
        {
            // Every bound value is derived from PageItems, so all sixteen are announced after an
            // update.
            foreach (var name in new[] { nameof(NumberValue), nameof(Range1Value), nameof(Range2Value), nameof(Range3Value), nameof(Range4Value), nameof(Range5Value),
                nameof(Range1Color), nameof(Range2Color), nameof(Range3Color), nameof(Range4Color), nameof(Range5Color),
                nameof(IndiColor1), nameof(IndiColor2), nameof(IndiColor3), nameof(IndiColor4), nameof(IndiColor5) })
                SendPropertyChanged(name);

            // The limits that parse as numbers bound the ranges; each range takes its colour.
            var limits = Enumerable.Range(0, 5).Select(RangeValue).TakeWhile(e => e != null)
                .Select(e => double.TryParse(e.CurrentValue, NumberStyles.Float, CultureInfo.CurrentCulture, out double v) ? (double?)v : null)
                .TakeWhile(v => v.HasValue).Select(v => v.Value).ToArray();
            // Limits stop at the first missing element or the first value that does not parse:
            // "10", "20", "abc", "40" gives [10, 20], two regions. Region i takes range colour i,
            // or white if that element is missing.
            var regions = limits.Select((v, i) =>
            {
                var c = Colour(i)?.SelectedColor ?? Color.White;
                // Converts the Xamarin colour's components to an NGraphics colour for the arc
                // picture.
                return new Tuple<double, NGraphics.Color>(v, NGraphics.Color.FromRGB(c.R, c.G, c.B, c.A));
            }).ToArray();
            // The limits are shown with up to two decimals; the unit is the first range limit's,
            // empty without one.
            SetRegions?.Invoke(regions, "0.##", RangeValue(0)?.Unit ?? string.Empty);
        }
    }
}
