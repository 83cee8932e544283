using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// A page of the device description, with its properties (ParameterList, ...).
    /// </summary>
    public partial class Page
    {
        public Page()
        {
            this.Name = "";
            this.PropertyList = new ElementProperties();
        }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>Text id of the page's header.</summary>
        [XmlAttribute]
        public string HeaderId { get; set; }

        /// <summary>The page is built generically from its elements (no page of its own).</summary>
        [XmlAttribute]
        public bool GenericPage { get; set; }

        /// <summary>The evaluated property; defaultReturn when it is missing or gives nothing.</summary>
        public object GetPropertyValue(string name, DtmContext context, Variables.InstanceVariables deviceData, Text.TextProvider dictionary, string blockType, int blockNo, object defaultReturn)
        {
            ElementProperty property = this.PropertyList.GetItemByName(name);
            object value = property == null ? null : property.GetValue(context, deviceData, dictionary, blockType, blockNo, null);
            return value ?? defaultReturn;
        }

        [XmlArrayItem(typeof(ElementProperty))]
        [XmlArrayItem(typeof(ElementPropertyConst))]
        [XmlArrayItem(typeof(ElementPropertyMethod))]
        [XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties PropertyList;

        /// <summary>The elements the page shows, in order.</summary>
        [XmlArrayItem(typeof(PageElement))]
        public System.Collections.Generic.List<PageElement> PageElements = new System.Collections.Generic.List<PageElement>();

        /// <summary>The variables the page shows, which are read when it opens.</summary>
        [XmlArrayItem(typeof(UsedVariable))]
        public System.Collections.Generic.List<UsedVariable> UsedVariables = new System.Collections.Generic.List<UsedVariable>();
    }

    /// <summary>
    /// One element of a page: a value of the parameter ID, a label, a button, ... with its
    /// properties (Visible, ...).
    /// </summary>
    public partial class PageElement
    {
        public enum InputFieldType
        {
            None, Value, Input, Display, Label, Text, Button, Command, Alert, Image, Chart, IEC,
            LongString, SingleLineString, ParameterGrid, Measvalue
        }

        public PageElement()
        {
            this.ID = "";
            this.LabelId = "";
            this.PropertyList = new ElementProperties();
        }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string LabelId { get; set; }

        [XmlAttribute]
        public InputFieldType Type { get; set; }

        /// <summary>Indentation level of the element within the page.</summary>
        [XmlAttribute]
        public int Indent { get; set; }

        [XmlArrayItem(typeof(ElementProperty))]
        [XmlArrayItem(typeof(ElementPropertyConst))]
        [XmlArrayItem(typeof(ElementPropertyMethod))]
        [XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties PropertyList;
    }

    public class UsedVariable
    {
        /// <summary>Whether the variable is created when the device data do not hold it.</summary>
        public enum enCreationType { CreateWhenNotExisting, DoNotCreateWhenNotExisting }

        public UsedVariable()
        {
        }

        public UsedVariable(string name, enCreationType creationType)
        {
            this.Name = name;
            this.CreationType = creationType;
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public enCreationType CreationType { get; set; }
    }

    public class PageCollection : CollectionBase<Page>
    {
        public Page GetItemByName(string name)
        {
            foreach (Page page in this)
            {
                if (page.Name == name)
                {
                    return page;
                }
            }
            return null;
        }
    }

    public class Pages
    {
        public Pages()
        {
            this.Items = new PageCollection();
        }

        public PageCollection Items { get; set; }

        public Page getPageByName(string name)
        {
            return this.Items.GetItemByName(name);
        }
    }
}
