using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The default applications of the MetV2 device types (held in DtmContext.MetApplications):
    /// per device type and application, the blocks to create and the values of their parameters.
    /// </summary>
    public class MetApplications
    {
        public MetApplications()
        {
            this.Items = new MetDeviceApplicationsCollection();
        }

        public MetDeviceApplicationsCollection Items { get; set; }
    }

    public class MetDeviceApplicationsCollection : CollectionBase<MetDeviceApplications>
    {
        public MetDeviceApplications GetItemByName(string name)
        {
            foreach (MetDeviceApplications item in this)
            {
                if (item.Name == name)
                {
                    return item;
                }
            }
            return null;
        }
    }

    /// <summary>The applications of one device type.</summary>
    public class MetDeviceApplications
    {
        public MetDeviceApplications()
        {
            this.ApplicationList = new MetApplicationCollection();
        }

        [XmlAttribute]
        public string Name { get; set; }

        public MetApplicationCollection ApplicationList { get; set; }
    }

    public class MetApplicationCollection : CollectionBase<MetApplication>
    {
        /// <summary>The application appId of the sensor block blockNo; null when there is none.</summary>
        public MetApplication GetItemByApp(int blockNo, int appId)
        {
            foreach (MetApplication item in this)
            {
                if (item.BlockNo == blockNo && item.AppId == appId)
                {
                    return item;
                }
            }
            return null;
        }
    }

    /// <summary>The blocks one application creates.</summary>
    public class MetApplication
    {
        public MetApplication()
        {
            this.EbList = new EbList();
            this.FbList = new FbList();
            this.AbList = new AbList();
        }

        [XmlAttribute]
        public int BlockNo { get; set; }

        [XmlAttribute]
        public int AppId { get; set; }

        public EbList EbList { get; set; }

        public FbList FbList { get; set; }

        public AbList AbList { get; set; }
    }

    /// <summary>One block of an application with the values of its parameters.</summary>
    public class BlockApplication
    {
        public BlockApplication()
        {
            this.Items = new ParameterRefCollection();
        }

        [XmlAttribute]
        public int BlockNo { get; set; }

        public ParameterRefCollection Items { get; set; }
    }

    public class EbList : List<BlockApplication>
    {
    }

    public class FbList : List<BlockApplication>
    {
    }

    public class AbList : List<BlockApplication>
    {
    }

    /// <summary>A parameter of a block and its value in the application.</summary>
    public class ParameterRef
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string AppValue { get; set; }

        /// <summary>Text id of the value's label, null when the value is shown as it is.</summary>
        [XmlAttribute]
        public string DictionaryId { get; set; }
    }

    public class ParameterRefCollection : CollectionBase<ParameterRef>
    {
        public ParameterRef GetItemByName(string name)
        {
            foreach (ParameterRef item in this)
            {
                if (item.Name == name)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
