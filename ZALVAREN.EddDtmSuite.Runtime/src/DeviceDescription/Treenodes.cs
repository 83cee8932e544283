using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// The parameter tree of a device description: the menu of its pages.
    /// </summary>
    public class Treenodes
    {
        public List<Treenode> Items { get; set; } = new List<Treenode>();

        /// <summary>
        /// The first node of that name, searched depth first through nodes and their children;
        /// null when there is none.
        /// </summary>
        public Treenode DeepFindNodeByName(string name, List<Treenode> nodes)
        {
            if (nodes == null)
                return null;
            foreach (Treenode node in nodes)
            {
                if (node.Name == name)
                    return node;
                Treenode found = DeepFindNodeByName(name, node.Items);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    /// <summary>
    /// A node of the parameter tree: it opens the page PageName (or the page named like the node)
    /// for the users DtmUser names, and holds its sub nodes.
    /// </summary>
    public class Treenode
    {
        public Treenode()
        {
            this.PropertyList = new ElementProperties();
        }

        [XmlAttribute]
        public string Name { get; set; } = "";

        [XmlAttribute]
        public string PageName { get; set; } = "";

        [XmlAttribute]
        public string Label { get; set; } = "";

        [XmlAttribute]
        public string LabelId { get; set; } = "";

        [XmlAttribute]
        public string DeviceTypes { get; set; } = "*";

        [XmlAttribute]
        public bool UsedOnline { get; set; } = true;

        [XmlAttribute]
        public bool UsedOffline { get; set; } = true;

        [XmlAttribute]
        public string DtmUser { get; set; } = "";

        [XmlArrayItem(typeof(ElementProperty))]
        [XmlArrayItem(typeof(ElementPropertyConst))]
        [XmlArrayItem(typeof(ElementPropertyMethod))]
        [XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties PropertyList;

        public List<Treenode> Items { get; set; } = new List<Treenode>();
    }
}
