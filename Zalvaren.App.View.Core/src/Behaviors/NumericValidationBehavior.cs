/*
 * Recolours an entry on each text change, depending on whether its text parses as a double.
 */
using Xamarin.Forms;
using Zalvaren.App.View.Core.Styles;

namespace Zalvaren.App.View.Core.Behaviors
{
    /// <summary>
    /// Only recolours the text; it exposes no validity state and does not implement
    /// IZalvarenBehavior.
    /// </summary>
    public class NumericValidationBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = (Entry)sender;
            double result;
            // double.TryParse uses the current culture, so which separators count depends on the
            // device; empty or null text fails and shows the error colour.
            bool isValid = double.TryParse(args.NewTextValue, out result);
            entry.TextColor = isValid ? ZalvarenColors.DefaultColor : ZalvarenColors.ErrorColor;
        }
    }
}
