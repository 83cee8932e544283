/*
 * Turns entries of a device's event list into display text. EventListLabel resolves a label entry,
 * and the label lookup picks the label table: the base class reads the VVO2 table, and P3Functions
 * overrides that lookup with the VVO3 table. Value and old value come straight from the history
 * item and fall back to empty text.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The label and values of a parameter change in a device's event list. VVO2 devices name the
    /// parameter by index and VVO2 sub-index, P3 (VVO3) devices by index and sub-index.
    /// </summary>
    public partial class DtmMethodsBase
    {
        /// <summary>
        /// Shared by the base class and P3Functions, so both resolve a found label entry the same
        /// way.
        /// </summary>
        protected static string EventListLabel(DtmMethodArgument arg, EventListParameterLabel label)
        {
            // A null label entry gives empty text rather than an exception.
            if (label == null)
            {
                return "";
            }
            // An entry with a LabelId is translated through arg.Dictionary; one without shows its
            // literal Label.
            return string.IsNullOrEmpty(label.LabelId) ? label.Label : arg.Dictionary.Text(label.LabelId);
        }

        public virtual string GetEventListParameterLabel(DtmMethodArgument arg, int index, int subIndex, Transactions transactions, EventListLabels labels)
        {
            // The VVO2 lookup takes index and sub-index as decimal text, e.g. 12 and 3 become "12"
            // and "3".
            return EventListLabel(arg, labels.GetVVO2Item(index.ToString(), subIndex.ToString(), false));
        }

        public string GetEventListParameterValue(DtmMethodArgument arg, EventHistoryParameterItem item, Transactions transactions, EventListLabels labels, SelectionLists enums, UnitList units)
        {
            // A missing item or a null value gives empty text; transactions, labels, enums and
            // units are not used here.
            return item == null || item.Value == null ? "" : item.Value;
        }

        public string GetEventListParameterOldValue(DtmMethodArgument arg, EventHistoryParameterItem item, Transactions transactions, EventListLabels labels, SelectionLists enums, UnitList units)
        {
            return item == null || item.OldValue == null ? "" : item.OldValue;
        }
    }

    public partial class P3Functions
    {
        /// <summary>
        /// P3 devices look labels up by integer index and sub-index in the VVO3 table, with the
        /// same null handling.
        /// </summary>
        public override string GetEventListParameterLabel(DtmMethodArgument arg, int index, int subIndex, Transactions transactions, EventListLabels labels)
        {
            return EventListLabel(arg, labels.GetVVO3Item(index, subIndex));
        }
    }
}
