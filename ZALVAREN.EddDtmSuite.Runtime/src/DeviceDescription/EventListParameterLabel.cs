/*
 * Holds one label entry. The entry is addressed either by a string VVO2 index with dotted
 * sub-indices or by an integer VVO3 index and sub-index, and it carries label texts, selection
 * lists and a suite parameter name. Every stored value is an XML attribute; Name is derived and
 * not serialized. EventListLabels and EventListParameterLabelCollection find entries by matching
 * these fields, in some lookups together with the bus type.
 */
using System;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    /// <summary>
    /// A class that assigns variables with VV-Suite parameter names and vice versa
    /// </summary>
    public class EventListParameterLabel
        {
        //VVO2
        string vvo2Index;
        /// <summary>
        /// Dot-separated sub-index text. EventListLabels splits it on '.', and its loose match
        /// skips any position where the requested part is "*" or either part is not numeric.
        /// </summary>
        string vvo2SubIndices;

        //VVO3
        int vvo3Index;
        /// <summary>
        /// Both VVO3 values default to 0, so an entry without these attributes answers a lookup for
        /// index 0, sub-index 0.
        /// </summary>
        int vvo3SubIndex;

        string context;
        string labelId;
        string label;
        string labelReplaceText;
        string selectionList;
        string selectionListVVO3;
        string displayMethodForValue;

        /// <summary>
        /// The lookups that take a busType argument compare it exactly, so the empty default
        /// matches only an empty request.
        /// </summary>
        string busType;
        string suiteParametername;
        string vvoAdresse;
        string note;

        [XmlAttribute()]
        public string Vvo2Index
            {
            get { return vvo2Index; }
            set { vvo2Index = value; }
            }

        [XmlAttribute()]
        public string Vvo2SubIndices
            {
            get { return vvo2SubIndices; }
            set { vvo2SubIndices = value; }
            }

        [XmlAttribute()]
        public int Vvo3Index
            {
            get { return vvo3Index; }
            set { vvo3Index = value; }
            }

        [XmlAttribute()]
        public int Vvo3SubIndex
            {
            get { return vvo3SubIndex; }
            set { vvo3SubIndex = value; }
            }

        [XmlAttribute()]
        public string Context
            {
            get { return context; }
            set { context = value; }
            }

        [XmlAttribute()]
        public string LabelId
            {
            get { return labelId; }
            set { labelId = value; }
            }

        [XmlAttribute()]
        public string Label
            {
            get { return label; }
            set { label = value; }
            }

        [XmlAttribute()]
        public string LabelReplaceText
            {
            get { return labelReplaceText; }
            set { labelReplaceText = value; }
            }

        [XmlAttribute()]
        public string SelectionList
            {
            get { return selectionList; }
            set { selectionList = value; }
            }


        [XmlAttribute()]
        public string SelectionListVVO3
            {
            get { return selectionListVVO3; }
            set { selectionListVVO3 = value; }
            }
        [XmlAttribute()]
        public string DisplayMethodForValue
            {
            get { return displayMethodForValue; }
            set { displayMethodForValue = value; }
            }

        [XmlAttribute()]
        public string SuiteParametername
            {
            get { return suiteParametername; }
            set { suiteParametername = value; }
            }

        [XmlAttribute()]
        public string VvoAdresse
            {
            get { return vvoAdresse; }
            set { vvoAdresse = value; }
            }

        [XmlAttribute()]
        public string Note
            {
            get { return note; }
            set { note = value; }
            }

        [XmlAttribute()]
        public string BusType
            {
            get { return busType; }
            set { busType = value; }
            }

        /// <summary>
        /// Retrieves unique identifier for VVO3 label out of the 2 relevant infos (VVO3 item and VVO3 subitem)
        /// </summary>
        [XmlIgnore()]
        public string Name
            {
            get
                {
                // Joins VVO3 index, sub-index and bus type with dots. For example 12, 3 and "PB"
                // give "12.3.PB", and an empty bus type gives "12.3.".
                return vvo3Index.ToString() + "." + vvo3SubIndex.ToString() + "." + busType;
                }
            }

        /// <summary>
        /// Every string starts empty, so comparisons and the Name concatenation see text rather
        /// than null when the XML omits an attribute. The XmlSerializer runs this constructor first
        /// and then sets only the attributes that are present.
        /// </summary>
        public EventListParameterLabel()
            {
            vvo2Index = String.Empty;
            vvo2SubIndices = String.Empty;
            vvo3Index = 0;
            vvo3SubIndex = 0;
            context = "";
            labelId = "";
            label = "";
            selectionList = "";
            selectionListVVO3 = "";
            displayMethodForValue = "";
            labelReplaceText = "";
            busType = "";
            vvoAdresse = "";
            suiteParametername = "";
            note = "";
            }
        }
    }
