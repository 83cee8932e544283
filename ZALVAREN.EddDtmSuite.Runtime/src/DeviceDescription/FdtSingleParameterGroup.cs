/*
 * A named group in a parameter tree. It nests further groups in GroupItems and holds leaf
 * parameters in Items. Both lists start empty, so a constructed instance can be walked
 * recursively.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class FdtSingleParameterGroup
        {
        [XmlAttribute()]
        public string Name = "";

        [XmlAttribute()]
        public string LabelId = "";

        public FdtSingleParameterGroupCollection GroupItems;
        public FdtSingleParameterCollection Items;

        public FdtSingleParameterGroup()
            {
            GroupItems = new FdtSingleParameterGroupCollection();
            Items = new FdtSingleParameterCollection();
            }
        }
    }
