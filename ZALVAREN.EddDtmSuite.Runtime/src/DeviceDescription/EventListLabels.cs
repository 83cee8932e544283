using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    /// <summary>
    /// Event-list labels, looked up by VVO2 string addresses or VVO3 integer addresses, optionally
    /// limited to a bus type.
    /// </summary>
    public class EventListLabels
        {
        public enum VVOTypes
            {
            VVO1,
            VVO2,
            VVO3,
            }

        string version;
        VVOTypes vvoType;

        [XmlArrayItem(typeof(EventListParameterLabel))]
        public EventListParameterLabelCollection Items;

        /// <summary>
        /// A new list is empty, has version "0.0.0" and is VVO3.
        /// </summary>
        public EventListLabels()
            {
            Items = new EventListParameterLabelCollection();
            version = "0.0.0";
            vvoType = VVOTypes.VVO3;
            }

        [XmlAttribute()]
        public string Version
            {
            get { return version; }
            set { version = value; }
            }

        [XmlAttribute()]
        public VVOTypes VVOType
            {
            get { return vvoType; }
            set { vvoType = value; }
            }


        /// <summary>
        /// Gets the event List label item in VVO2
        /// first try to find a valid label by comparing the not standard VVO2 string. I call it the stupid way.
        /// </summary>
        public EventListParameterLabel GetVVO2Item(string vvo2Index, string vvo2SubIndices, bool checkCompleteStringOfSubIndices)
            {
            //extract all labels with the same VVO2 Index.
            //now find VVO subindices or all these labeles.
            EventListParameterLabelCollection collectionVvo2Index = this.Items.GetAFilteredVVO2Collection(vvo2Index);

            //first try to find the label item by comparing the complete string.
            for (int i = 0; i < collectionVvo2Index.Count; i++)
                {
                // An exact match of the whole sub-index string wins before any part-by-part
                // comparison.
                if (collectionVvo2Index[i].Vvo2SubIndices == vvo2SubIndices)
                    return collectionVvo2Index[i];
                }

            //second try to find the label item by comparing the every subindice to each other
            //and check that "left and right" string matches.
            if (checkCompleteStringOfSubIndices == false)
                {
                // Only used when whole-string matching is not demanded. A label matches when it
                // has as many dot-separated parts as the event and every part that is numeric on
                // both sides is equal. A "*" or non-numeric part matches anything. Event "3.*.7"
                // matches "3.12.7" and "3.x.7" but not "3.12.8" or "3.12". The first match in list
                // order is returned.
                for (int i = 0; i < collectionVvo2Index.Count; i++)
                    {
                    string[] labelSubIndices = collectionVvo2Index[i].Vvo2SubIndices.Split('.');
                    string[]  eventSubIndices = vvo2SubIndices.Split('.');

                    if (labelSubIndices.Length == eventSubIndices.Length)
                        {
                        bool match = true;
                        for (int k = 0; k < labelSubIndices.Length; k++)
                            {
                            if ((eventSubIndices[k] != "*"))
                                {
                                // Parts are parsed with the invariant culture and float style, but
                                // compared as text. So "7" and "07" differ, and "1e3" counts as
                                // numeric.
                                if (this.IsNumeric(labelSubIndices[k])
                                    && this.IsNumeric(eventSubIndices[k]))
                                    {
                                    if (labelSubIndices[k] != eventSubIndices[k])
                                        match = false;
                                    }
                                }
                            }
                        if (match)
                            {
                            return collectionVvo2Index[i];
                            }
                        }
                    }
                }
            return null;
            }

        /// <summary>
        /// Gets the event List label item in VVO2
        /// </summary>
        public EventListParameterLabel GetVVO2Item(string vvo2Index, string vvo2SubIndices, string busType)
            {
            for (int i = 0; i < this.Items.Count; i++)
                {
                if ((this.Items[i].Vvo2Index == vvo2Index)
                    && (this.Items[i].Vvo2SubIndices == vvo2SubIndices)
                    && (this.Items[i].BusType == busType))
                    return this.Items[i];
                }
            return null;
            }

        /// <summary>
        /// Provides VVO3 access to the list of labels.
        /// </summary>
        public EventListParameterLabel GetItem(int vvo3Index, int vvo3SubIndex)
            {
            for (int i = 0; i < this.Items.Count; i++)
                {
                if ((this.Items[i].Vvo3Index == vvo3Index) && (this.Items[i].Vvo3SubIndex == vvo3SubIndex))
                    return this.Items[i];
                }
            return null;
            }

        /// <summary>
        /// Provides VVO3 access to the list of labels.
        /// </summary>
        public EventListParameterLabel GetItem(int vvo3Index, int vvo3SubIndex, string busType)
            {
            for (int i = 0; i < this.Items.Count; i++)
                {
                if ((this.Items[i].Vvo3Index == vvo3Index) 
                    && (this.Items[i].Vvo3SubIndex == vvo3SubIndex)
                    && (this.Items[i].BusType == busType))
                    return this.Items[i];
                }
            return null;
            }

        /// <summary>
        /// Same lookup as GetItem, under the VVO3 name.
        /// </summary>
        public EventListParameterLabel GetVVO3Item(int vvo3Index, int vvo3SubIndex)
            {
            return GetItem(vvo3Index, vvo3SubIndex);
            }

        public EventListParameterLabel GetVVO3Item(int vvo3Index, int vvo3SubIndex, string busType)
            {
            return GetItem(vvo3Index, vvo3SubIndex, busType);
            }

        private bool IsNumeric(string InputStr)
            {
            double Num;
            if (Double.TryParse(InputStr, NumberStyles.Float,
                                    CultureInfo.InvariantCulture, out Num))
                {
                return true;
                }
            else
                {
                return false;
                }
            }
        }
    }
