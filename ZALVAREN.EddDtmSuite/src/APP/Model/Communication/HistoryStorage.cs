/*
 * Reads a device's event memory over the VVO stack into a HistoryStorage and turns it into the
 * table rows of the event pages. A reader's Run gets the HistoryStorage as its data and reads the
 * event counter and the entry count in one request. It then reads each entry by item number,
 * parses its semicolon-separated text and appends the result to Items, reporting progress after
 * each entry. ToEventLog later maps each item, by its concrete type, to one row. The P3, P2 and PM
 * readers add nothing to the shared base.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using ModelLibrary.Communication;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    /// <summary>
    /// The event memory of a device as read: its entries and the event counter (generation) at
    /// the time of the read.
    /// </summary>
    public class HistoryStorage
    {
        /// <summary>
        /// The device parameter that counts the events written so far.
        /// </summary>
        public const string GenerationParameter = "EventMemory_Counter";

        /// <summary>
        /// Null when the counter could not be read although the count could, so two reads can then
        /// not be compared by generation.
        /// </summary>
        public long? Generation { get; set; }

        public List<EventHistoryItem> Items { get; } = new List<EventHistoryItem>();

        /// <summary>
        /// The entries as the event pages list them: a status event described by the text of its
        /// status code, a security event by its type, a parameter change by its new value.
        /// </summary>
        public EventLog ToEventLog(DtmMethodArgument arg)
        {
            // The lambda captures this, and the prefix increment numbers the rows 1, 2, 3 in the
            // order of Items, because ToArray runs the projection once and in order.
            uint id = 0;
            return new EventLog
            {
                Items = Items.Select(item => new EventLogTableItem
                {
                    ID = ++id,
                    EventDate = item.EventDateTime,
                    EventClassification = item is EventHistoryParameterItem ? EventLogTableItem.EventClass.ParameterChange
                        : item is EventHistorySecurityItem ? EventLogTableItem.EventClass.SecurityEvent
                        : EventLogTableItem.EventClass.StatusEvent,
                    EventType = (item as EventHistoryStatusItem)?.EventZalvarenCode ?? (item as EventHistorySecurityItem)?.EventType,
                    State = (item as EventHistoryStatusItem)?.EventNamur ?? (item as EventHistorySecurityItem)?.EventState,
                    Description = (item as EventHistoryStatusItem)?.EventTypeString(arg) ?? (item as EventHistorySecurityItem)?.EventType ?? (item as EventHistoryParameterItem)?.Value,
                    NamurState = int.TryParse((item as EventHistoryStatusItem)?.EventNamur, out int namur) ? (NamurStatus)namur : (NamurStatus?)null,
                    Value = (item as EventHistoryParameterItem)?.Value,
                    OldValue = (item as EventHistoryParameterItem)?.OldValue
                }).ToArray()
            };
        }
    }

    /// <summary>
    /// Reads the event memory: the counter, the number of entries, then each entry (by its item
    /// number) as "time;kind;code;state;value;old value" text.
    /// </summary>
    public abstract class EventStorageReaderBase : CommunicationFunctionBase
    {
        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            HistoryStorage storage = data as HistoryStorage;
            if (storage == null)
                return false;
            VvoDataItemLong counter = new VvoDataItemLong(HistoryStorage.GenerationParameter);
            VvoDataItemInt count = new VvoDataItemInt("EventMemory_Count");
            var status = VvoStack.Read(new VvoDataItem[] { counter, count }, Subaddress, cancelActivity.Token);
            // Only a failed count stops the read here, because the loop needs it; a failed counter
            // read only leaves Generation null.
            if (status.Status != CommunicationActionStatus.StatusValue.Ok || count.VvoStatus != 0)
                return false;
            storage.Generation = counter.VvoStatus == 0 ? counter.Value : (long?)null;
            // The item number is a byte, so the loop reads at most 256 entries: a count of 300
            // reads items 0 to 255 only. A count of 0 or less reads nothing and still returns
            // true.
            for (int i = 0; i < count.Value && i < 256; i++)
            {
                // Cancelling between two entry reads returns false, and the entries read so far
                // stay in Items.
                if (cancelActivity.IsCancellationRequested)
                    return false;
                VvoDataItemString entry = new VvoDataItemString("EventMemory_Entry") { ItemNo = (byte)i };
                status = VvoStack.Read(entry, Subaddress, cancelActivity.Token);
                // One failing entry aborts the whole read with false, keeping the earlier entries
                // in Items.
                if (status.Status != CommunicationActionStatus.StatusValue.Ok || entry.VvoStatus != 0)
                    return false;
                EventHistoryItem item = Parse(entry.Value);
                // An entry that cannot be parsed is skipped, but it still counts toward the
                // progress.
                if (item != null)
                    storage.Items.Add(item);
                OnProgress?.Invoke(new ProgressInformation(i + 1, count.Value));
            }
            return true;
        }

        private static EventHistoryItem Parse(string text)
        {
            // Null text becomes a single empty field, which the length check then rejects.
            string[] f = (text ?? "").Split(';');
            // Every kind needs at least four fields. A time without a zone is taken as UTC.
            if (f.Length < 4 || !DateTime.TryParse(f[0], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTime time))
                return null;
            switch (f[1])
            {
                case "P":
                    // The value and the old value come from fields 4 and 5, or "" when they are
                    // missing. For example, "t;P;x;y;12;10" gives the value 12 and the old value
                    // 10.
                    return new EventHistoryParameterItem { EventDateTime = time, Value = f.Length > 4 ? f[4] : "", OldValue = f.Length > 5 ? f[5] : "" };
                case "S":
                    return new EventHistorySecurityItem { EventDateTime = time, EventType = f[2], EventState = f[3] };
                // Any other kind, including an empty one, becomes a status event holding the code
                // and the EventNamur state.
                default:
                    return new EventHistoryStatusItem { EventDateTime = time, EventZalvarenCode = f[2], EventNamur = f[3] };
            }
        }
    }

    public class EventStorageReaderP3 : EventStorageReaderBase { }

    public class EventStorageReaderP2 : EventStorageReaderBase { }

    public class EventStorageReaderPM : EventStorageReaderBase { }
}
