/*
 * Defines serializable description records for modules and communication channels. PbModule and
 * CommChannelInfo write their scalar members as XML attributes and their public string arrays as
 * nested elements, and both constructors start those arrays empty rather than null.
 * CommChannelInfos holds the channel array and finds a channel by name. ExportedVariablesTable and
 * SingleDeviceParameter have only an empty constructor.
 */
using System;
using System.Xml;
using System.Xml.Serialization;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    //================================================
    // Class PbModule
    //================================================
    public class PbModule
    {
		#region ### Constructor ###

        public PbModule()
		{
            // channelReferences is a public field, so the serializer writes it directly; starting
            // with an empty array lets callers enumerate it without a null check.
            this.channelReferences = new string[0];
		}
		#endregion
			
        #region ### Members ###

        private string moduleId;
        private string name;
        private string configurationData;
        private string moduleTypeId;
        private string slot;
        public string[] channelReferences;

		#endregion

		#region ### Element Properties ###

        [XmlAttribute]
        public string ModuleId
		{
			get { return this.moduleId; }
			set { this.moduleId = value; }
		}

        [XmlAttribute]
        public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

        [XmlAttribute]
        public string ConfigurationData
		{
			get { return this.configurationData; }
			set { this.configurationData = value; }
		}

        [XmlAttribute]
        public string ModuleTypeId
        {
            get { return this.moduleTypeId; }
            set { this.moduleTypeId = value; }
        }

        [XmlAttribute]
        public string Slot
        {
            get { return this.slot; }
            set { this.slot = value; }
        }

		#endregion
	}


    //================================================
    // Class ExportedVariablesTable
    //================================================
    public class ExportedVariablesTable
    {
        #region ### Constructor ###

        public ExportedVariablesTable()
        {

        }
        #endregion


    }

    //================================================
    // Class SingleDeviceParameter
    //================================================
    public class SingleDeviceParameter
    {
        #region ### Constructor ###

        public SingleDeviceParameter()
        {

        }
        #endregion


    }

    //=============================================
    // Class CommChannelInfo
    //=============================================
    public class CommChannelInfo
    {
        #region ### Constructors ###

        public CommChannelInfo()
        {
            this.supportedProtocols = new string[0];
            // IsEnabled is XmlIgnore, so it is never read from XML, and every channel the
            // serializer builds starts enabled through this constructor.
            this.IsEnabled = true;
        }
        #endregion

        #region ### Members ###

        private string name;
        private string channelReference;
        public string[] supportedProtocols;
        [XmlIgnore]
        public bool IsEnabled;

        #endregion

        #region ### Properties ###

        [XmlAttribute]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [XmlAttribute]
        public string ChannelReference
        {
            get { return this.channelReference; }
            set { this.channelReference = value; }
        }


        #endregion
    }

    //=============================================
    // Class CommChannelInfos
    //=============================================
    public class CommChannelInfos
    {
        #region ### Constructors ###

        public CommChannelInfos()
        {
            // Starts with an empty array so GetItemByName can loop over it before any channel is
            // added.
            this.Items = new CommChannelInfo[0];
        }
        #endregion

        #region ### Members ###

        [XmlArrayItem(typeof(CommChannelInfo))]
        public CommChannelInfo[] Items;

        #endregion

        #region ### Methods ###
        /// <summary>
        /// Compares lower-cased names, so "Ch1" and "CH1" match; returns the first match or null.
        /// ChannelName and every item's Name must be non-null, since ToLower is called on both.
        /// </summary>
        public CommChannelInfo GetItemByName(string ChannelName)
        {
            foreach (CommChannelInfo ci in this.Items)
            {
                if (ci.Name.ToLower() == ChannelName.ToLower())
                {
                    return ci;
                }
            }

            return null;
        }

        #endregion
    }
}
