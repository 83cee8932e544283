using System;
using System.Collections.Generic;

namespace ZALVAREN.APP.ServiceInterface
{
    /// <summary>
    /// The log as a flat array of items. This is separate from the row and column cell model below.
    /// </summary>
    public class EventLog
    {
        public EventLogTableItem[] Items { get; set; }
    }

    /// <summary>
    /// Base class for an event log cell.
    /// </summary>
    public abstract class EventLogCell
    {
        /// <summary>
        /// This id associates the event log cell with a column.
        /// </summary>
        public string ColumnId { get; set; }
    }

    /// <summary>
    /// Cell with an icon.
    /// </summary>
    public class EventLogIconCell : EventLogCell
    {
        /// <summary>
        /// None is value 0, so an icon cell that was never set shows no icon.
        /// </summary>
        public enum EventLogIcon
        {
            None,

            /// <summary>
            /// Used in VVO / RMS.
            /// </summary>
            ParameterChange,

            /// <summary>
            /// Used in VVO / RMS.
            /// </summary>
            Ok,

            /// <summary>
            /// Used in VVO / RMS.
            /// </summary>
            FunctionCheck,

            /// <summary>
            /// Used in RMS.
            /// </summary>
            MaintenanceRequired,

            /// <summary>
            /// Used in RMS.
            /// </summary>
            OutOfSpecification,

            /// <summary>
            /// Used in VVO / RMS.
            /// </summary>
            Failure
        }

        public EventLogIcon Icon { get; set; }
    }

    /// <summary>
    /// Cell with pure text.
    /// </summary>
    public class EventLogTextCell : EventLogCell
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// Represents a row in the event log.
    /// </summary>
    public class EventLogRow
    {
        /// <summary>
        /// Items of the row. The cell's order have to match to the column's order.
        /// </summary>
        public IEnumerable<EventLogCell> Items { get; set; }
    }

    /// <summary>
    /// One event log entry. Which fields are filled depends on EventClassification.
    /// </summary>
    public class EventLogTableItem
    {
        //ID
        public UInt32 ID { get; set; }

        //Event Class
        public EventClass EventClassification { get; set; }
        /// <summary>
        /// This enum is nested in the item type, so outside code refers to it as
        /// EventLogTableItem.EventClass.
        /// </summary>
        public enum EventClass { ParameterChange, StatusEvent, SecurityEvent };

        //State
        public NamurStatus? NamurState { get; set; }

        /// <summary>
        /// EventDate is a non-nullable DateTime. An unset entry holds DateTime.MinValue, not null.
        /// </summary>
        public DateTime EventDate { get; set; }

        /// <summary>
        /// State is free text, separate from the typed NamurState above, which may be null.
        /// </summary>
        public string State { get; set; }

        //Event Type
        public string EventType { get; set; }

        //Event Text
        public string Description { get; set; }

        /// <summary>
        /// Value and OldValue are strings, so a parameter change is shown as text before and after.
        /// </summary>
        public string Value { get; set; }

        public string OldValue { get; set; }

        // Is the event a critical security event, e.g "Write access", "Login"
        public bool IsCriticalSecurityEvent { get; set; }
    }

    /// <summary>
    /// Column of an EventLogTable.
    /// </summary>
    public class EventLogColumn
    {
        /// <summary>
        /// Id must match EventLogCell.ColumnId. Cells are placed by this id and by their order in
        /// the row.
        /// </summary>
        public string Header { get; set; }
        public string Id { get; set; }
    }
}
