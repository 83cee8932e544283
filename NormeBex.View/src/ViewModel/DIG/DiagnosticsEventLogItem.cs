/*
 * Turns one device event log entry into display values: a formatted date, description, state, a
 * colour for the state, and the rows shown on the detail page.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using ZALVAREN.APP.ServiceInterface;
using Zalvaren.App.View.Core.Styles;

namespace NormeBex.View.ViewModel.DIG
{
    /// <summary>
    /// One entry of the device event log as listed on the diagnostics pages, with the rows its
    /// detail page shows.
    /// </summary>
    public class DiagnosticsEventLogItem
    {
        public DiagnosticsEventLogItem(EventLogTableItem item)
        {
            Item = item;
            // "g" is the short date and time pattern of the current culture. The same text is
            // reused for the Date detail row.
            Date = item.EventDate.ToString("g");
            Description = item.Description;
            State = item.State;
            // An entry with no NAMUR state, or one that is Ok, uses the normal foreground colour;
            // every other state is shown in the error colour.
            StateColor = item.NamurState == null || item.NamurState == NamurStatus.Ok
                ? ZalvarenColors.DefaultForegroundColor
                : ZalvarenColors.DiagnosticsEventLogItemErrorColor;
            // Eight rows in a fixed order. Value and Old value are copied as they are, so either
            // may be null or empty when the entry has none.
            Details = new List<DiagnosticsPhoneEventDetailItem>
            {
                new DiagnosticsPhoneEventDetailItem { Description = "ID", Value = item.ID.ToString() },
                new DiagnosticsPhoneEventDetailItem { Description = "Date", Value = Date },
                new DiagnosticsPhoneEventDetailItem { Description = "Class", Value = item.EventClassification.ToString() },
                new DiagnosticsPhoneEventDetailItem { Description = "State", Value = item.State },
                new DiagnosticsPhoneEventDetailItem { Description = "Type", Value = item.EventType },
                new DiagnosticsPhoneEventDetailItem { Description = "Description", Value = item.Description },
                new DiagnosticsPhoneEventDetailItem { Description = "Value", Value = item.Value },
                new DiagnosticsPhoneEventDetailItem { Description = "Old value", Value = item.OldValue }
            };
        }

        /// <summary>
        /// The raw entry is kept with the formatted values.
        /// </summary>
        public EventLogTableItem Item { get; }
        public string Date { get; }
        public string Description { get; }
        public string State { get; }
        public Color StateColor { get; }
        public List<DiagnosticsPhoneEventDetailItem> Details { get; }
    }
}
