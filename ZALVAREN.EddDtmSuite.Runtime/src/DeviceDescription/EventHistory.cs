using System;
using System.IO;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// The event list read from a device: status changes, parameter changes and security events,
    /// with the device they come from. LastUpdate is in seconds since 1970-01-01.
    /// </summary>
    [XmlInclude(typeof(EventHistoryStatusItem))]
    [XmlInclude(typeof(EventHistoryParameterItem))]
    [XmlInclude(typeof(EventHistorySecurityItem))]
    public class EventHistory
    {
        public EventHistory()
        {
            Items = new EventHistoryItem[0];
        }

        public EventHistory(int count, int version, long lastUpdate)
        {
            Items = new EventHistoryItem[count];
            Version = version;
            LastUpdate = lastUpdate;
        }

        [XmlAttribute]
        public int Version { get; set; }

        [XmlAttribute]
        public long LastUpdate { get; set; }

        [XmlIgnore]
        public string LastUpdateString
        {
            get { return new DateTime(1970, 1, 1).AddSeconds(LastUpdate).ToString("G"); }
        }

        [XmlAttribute]
        public string DeviceName { get; set; }

        [XmlAttribute]
        public string DeviceTag { get; set; }

        [XmlAttribute]
        public string DeviceTypeNo { get; set; }

        [XmlAttribute]
        public string SerialNumber { get; set; }

        [XmlAttribute]
        public string SerialNumberAscii { get; set; }

        [XmlAttribute]
        public string DtmVersion { get; set; }

        public EventHistoryItem[] Items { get; set; }

        public int Count
        {
            get { return Items.Length; }
        }

        public EventHistoryItem this[int index]
        {
            get { return Items[index]; }
            set { Items[index] = value; }
        }

        public string Serialize()
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(EventHistory)).Serialize(writer, this);
                return writer.ToString();
            }
        }

        public static EventHistory DeSerialize(string content)
        {
            using (StringReader reader = new StringReader(content))
            {
                return (EventHistory)new XmlSerializer(typeof(EventHistory)).Deserialize(reader);
            }
        }
    }

    /// <summary>
    /// One entry of an event list.
    /// </summary>
    public abstract class EventHistoryItem
    {
        [XmlAttribute]
        public DateTime EventDateTime { get; set; }

        [XmlIgnore]
        public string EventDateTimeString
        {
            get { return EventDateTime.ToString("G"); }
        }
    }

    /// <summary>
    /// A change of the device status: the device's own status code and the NAMUR status.
    /// </summary>
    public class EventHistoryStatusItem : EventHistoryItem
    {
        [XmlAttribute]
        public string EventZalvarenCode { get; set; }

        [XmlAttribute]
        public int EventZalvarenService { get; set; }

        [XmlAttribute]
        public string EventNamur { get; set; }

        [XmlAttribute]
        public string DeviceNamur { get; set; }

        /// <summary>
        /// The text of the event's status code, as the device's functions give it.
        /// </summary>
        public string EventTypeString(DtmMethodArgument arg)
        {
            return DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace).GetStatusText(arg, EventZalvarenCode);
        }
    }

    /// <summary>
    /// A parameter change: the parameter's index in the device and where it was changed.
    /// </summary>
    public class EventHistoryParameterItem : EventHistoryItem
    {
        [XmlAttribute]
        public int BusId { get; set; }

        [XmlAttribute]
        public int Index { get; set; }

        [XmlAttribute]
        public int SubIndex { get; set; }

        [XmlAttribute]
        public int Vvo2Index { get; set; }

        [XmlAttribute]
        public string UserName { get; set; }

        /// <summary>The value the parameter was given, as the event list recorded it.</summary>
        [XmlAttribute]
        public string Value { get; set; }

        /// <summary>The value the parameter had before.</summary>
        [XmlAttribute]
        public string OldValue { get; set; }
    }

    /// <summary>
    /// A security event: who changed what, and the state it left.
    /// </summary>
    public class EventHistorySecurityItem : EventHistoryItem
    {
        [XmlAttribute]
        public string ChangedBy { get; set; }

        [XmlAttribute]
        public string EventType { get; set; }

        [XmlAttribute]
        public string EventState { get; set; }

        public string EventItemChangedBy(DtmMethodArgument arg)
        {
            return ChangedBy ?? string.Empty;
        }

        public string GetEventType(DtmMethodArgument arg)
        {
            return EventType ?? string.Empty;
        }

        public string GetEventState(DtmMethodArgument arg)
        {
            return EventState ?? string.Empty;
        }
    }
}
