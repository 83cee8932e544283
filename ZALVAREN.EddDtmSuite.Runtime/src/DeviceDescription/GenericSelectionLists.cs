/*
 * Models selection lists as XML-serializable objects: a versioned root holds named lists, each
 * list holds items, and each item holds conditions. The XmlAttribute and XmlArrayItem markings
 * decide how the serializer writes each member, and the parameterless constructors give every
 * collection an empty instance. The CompareTo methods walk down the same tree, from list to items
 * to conditions, and stop at the first difference. The collection classes add linear lookups by
 * ID, name or enumeration value on top of CollectionBase.
 */
using System;
using System.Xml;
using System.Xml.Serialization;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    //================================================
    // Class GenericSelectionLists
    //================================================
    public class GenericSelectionLists
    {
        #region ### Constructor ###

        /// <summary>
        /// Starts with an empty list collection and version "0.0.0"; a Version attribute read from
        /// XML replaces it.
        /// </summary>
        public GenericSelectionLists()
        {
            this.Items = new GenericSelectionListCollection();
            this.version = "0.0.0";
        }
        #endregion

        #region ### Members ###

        private string version;
        [XmlArrayItem(typeof(GenericSelectionList))]
        private GenericSelectionListCollection items;
        #endregion

        #region ### Element Properties ###

        [XmlAttribute]
        public string Version
        {
            get { return this.version; }
            set { this.version = value; }
        }

        public GenericSelectionListCollection Items
        {
            get { return this.items; }
            set { this.items = value; }
        }
        #endregion
    }


    //================================================
    // Class GenericSelectionList
    //================================================
    public class GenericSelectionList
    {
        #region ### Enumerations ###

        public enum ListTypes
        {
            SelectionList,
            UnitList
        }
        #endregion

        #region ### Constructor ###

        /// <summary>
        /// Every string but size starts empty, so size is the only member that is null until set; a
        /// new list is a plain SelectionList and not a bit enumeration.
        /// </summary>
        public GenericSelectionList()
        {
            this.name = "";
            this.description = "";
            this.bitEnum = false;
            this.listType = ListTypes.SelectionList;
            this.items = new GenericSelectionListItemCollection();
            this.note = "";
            this.propertyList = new ElementProperties();
        }
        #endregion

        #region ### Members ###

        private string name;
        private string description;
        private bool bitEnum;
        private ListTypes listType;
        private string size;
        private string note;
        private GenericSelectionListItemCollection items;
        private ElementProperties propertyList;
        #endregion

        #region ### Element Properties ###

        [XmlAttribute]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [XmlAttribute]
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        [XmlAttribute]
        public bool BitEnum
        {
            get { return this.bitEnum; }
            set { this.bitEnum = value; }
        }

        /// <summary>
        /// Written as the enum member name, for example ListType="UnitList".
        /// </summary>
        [XmlAttribute]
        public ListTypes ListType
        {
            get { return this.listType; }
            set { this.listType = value; }
        }

        [XmlAttribute]
        public string Size
        {
            get { return this.size; }
            set { this.size = value; }
        }

        [XmlAttribute]
        public string Note
        {
            get { return this.note; }
            set { this.note = value; }
        }

        [XmlArrayItem(typeof(GenericSelectionListItem))]
        public GenericSelectionListItemCollection Items
        {
            get { return this.items; }
            set { this.items = value; }
        }

        /// <summary>
        /// The four XmlArrayItem entries let the serializer write and read every listed
        /// ElementProperty kind in one list, each under its own type name; CompareTo relies on
        /// those derived kinds to tell entries apart.
        /// </summary>
        [
        XmlArrayItem(typeof(ElementProperty)),
        XmlArrayItem(typeof(ElementPropertyConst)),
        XmlArrayItem(typeof(ElementPropertyMethod)),
        XmlArrayItem(typeof(ElementPropertyReference))
        ]
        public ElementProperties PropertyList
        {
            get { return this.propertyList; }
            set { this.propertyList = value; }
        }
        #endregion

        #region ### Methods ###

        /// <summary>
        /// Checks the scalar attributes first, then the property list, then the items, and returns
        /// false at the first mismatch. obj and its PropertyList and Items must be non-null, since
        /// their members are read directly. The bool and enum fields are compared through ToString,
        /// which gives the same answer as comparing the values; strings use ordinal equality, so a
        /// null Size matches only another null Size.
        /// </summary>
        public bool CompareTo(GenericSelectionList obj)
        {
            if (this.name != obj.Name)
            {
                return false;
            }

            if (this.description != obj.Description)
            {
                return false;
            }

            if (this.bitEnum.ToString() != obj.BitEnum.ToString())
            {
                return false;
            }

            if (this.listType.ToString() != obj.ListType.ToString())
            {
                return false;
            }

            if (this.size != obj.Size)
            {
                return false;
            }

            if (this.note != obj.Note)
            {
                return false;
            }

            // Property lists must match position by position: the same count, and at each index
            // both entries of the same kind (constant, reference or method) with equal name,
            // return type and payload.
            if (this.PropertyList.Count != obj.PropertyList.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < this.PropertyList.Count; i++)
                {
                    // The as casts test whether both entries are constants; a null on either side
                    // passes the pair on to the reference check and then the method check.
                    ElementPropertyConst epC = this.PropertyList[i] as ElementPropertyConst;
                    ElementPropertyConst epCObj = obj.PropertyList[i] as ElementPropertyConst;

                    if (epC != null && epCObj != null)
                    {
                        if (epC.Name != epCObj.Name)
                        {
                            return false;
                        }
                        if (epC.ReturnType.ToString() != epCObj.ReturnType.ToString())
                        {
                            return false;
                        }
                        if (epC.ConstValue != epCObj.ConstValue)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        ElementPropertyReference epRef = this.PropertyList[i] as ElementPropertyReference;
                        ElementPropertyReference epRefObj = obj.PropertyList[i] as ElementPropertyReference;

                        if (epRef != null && epRefObj != null)
                        {
                            if (epRef.Name != epRefObj.Name)
                            {
                                return false;
                            }
                            if (epRef.ReturnType.ToString() != epRefObj.ReturnType.ToString())
                            {
                                return false;
                            }
                            if (epRef.VariableReference != epRefObj.VariableReference)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            ElementPropertyMethod epM = this.PropertyList[i] as ElementPropertyMethod;
                            ElementPropertyMethod epMObj = obj.PropertyList[i] as ElementPropertyMethod;

                            if (epM != null && epMObj != null)
                            {
                                if (epM.Name != epMObj.Name)
                                {
                                    return false;
                                }
                                if (epM.ReturnType.ToString() != epMObj.ReturnType.ToString())
                                {
                                    return false;
                                }
                                if (epM.Function != epMObj.Function)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                // Reached when the pair is not both constant, both reference or
                                // both method, so mixed kinds make the lists unequal.
                                return false;
                            }
                        }
                    }
                }

            }

            // Items are paired by index as well. A null entry on either side skips that index
            // instead of failing, so lists [null] and [x] count as equal once their counts match.
            if (this.items.Count != obj.Items.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < this.items.Count; i++)
                {
                    if (this.items[i] != null && obj.Items[i] != null && !this.items[i].CompareTo(obj.Items[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Scans existing IDs of the form prefix_number, takes the largest number and returns "ID_"
        /// followed by one more. Example: IDs "ID_3", "ID_7" and "Custom" give "ID_8", and an empty
        /// list gives "ID_1". Only IDs that split into exactly two parts count, so "A_B_2" is
        /// ignored while "X_5" counts even though its prefix differs.
        /// </summary>
        public string CreateNewSelectionListItemId()
        {
            int max = 0;

            foreach (GenericSelectionListItem item in this.items)
            {
                string[] itemStrings = item.ID.Split('_');

                if (itemStrings.Length == 2)
                {
                    // Convert.ToInt32 throws FormatException when the part after the underscore is
                    // not an integer, such as "ID_x", so every two-part ID must end in a number.
                    // Negative numbers never exceed the starting maximum of 0 and so do not lower
                    // the result.
                    int itemID = Convert.ToInt32(itemStrings[1]);

                    if (itemID > max)
                    {
                        max = itemID;
                    }
                }
            }

            return "ID_" + (max + 1);
        }
        #endregion
    }

    //================================================
    // Class GenericSelectionListItem
    //================================================
    public class GenericSelectionListItem
    {
        #region ### Enumerations ###

        public enum BusTypes
        {
            undefined,
            HART,
            PB,
            FF,
            PB_FF
        }
        #endregion

        #region ### Constructor ###

        /// <summary>
        /// Defaults to enumeration value "0", an undefined bus type and from-version "*". The
        /// constructor body runs after the field initializer, so the "0.0.0" given at the field
        /// declaration never survives construction.
        /// </summary>
        public GenericSelectionListItem()
        {
            this.id = "";
            this.enumValue = "0";
            this.busType = BusTypes.undefined;
            this.label = "";
            this.labelId = "";
            this.fromVersion = "*";
            this.conditions = new ConditionListCollection();
        }
        #endregion

        #region ### Members ###

        private string id;
        private string enumValue;
        private BusTypes busType;
        private string label;
        private string labelId;
        private string fromVersion = "0.0.0";
        private ConditionListCollection conditions;
        #endregion

        #region ### Element Properties ###

        /// <summary>
        /// IDs of the form prefix_number are the ones CreateNewSelectionListItemId reads when it
        /// picks the next free number.
        /// </summary>
        [XmlAttribute]
        public string ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        [XmlAttribute]
        public string EnumValue
        {
            get { return this.enumValue; }
            set { this.enumValue = value; }
        }

        [XmlAttribute]
        public BusTypes BusType
        {
            get { return this.busType; }
            set { this.busType = value; }
        }

        [XmlAttribute]
        public string Label
        {
            get { return this.label; }
            set { this.label = value; }
        }

        [XmlAttribute]
        public string LabelId
        {
            get { return this.labelId; }
            set { this.labelId = value; }
        }

        [XmlAttribute]
        public string FromVersion
        {
            get { return this.fromVersion; }
            set { this.fromVersion = value; }
        }

        /// <summary>
        /// Has no XML marking, so the serializer writes it as a nested list of Condition elements.
        /// </summary>
        public ConditionListCollection Conditions
        {
            get { return this.conditions; }
            set { this.conditions = value; }
        }
        #endregion

        #region ### Methods ###

        /// <summary>
        /// Follows the same scheme as the list comparison: scalar attributes first, ending at the
        /// first difference, then conditions paired by index, where a null on either side skips
        /// that index. obj and its Conditions must be non-null.
        /// </summary>
        public bool CompareTo(GenericSelectionListItem obj)
        {
            if (this.id != obj.ID)
            {
                return false;
            }

            if (this.enumValue != obj.EnumValue)
            {
                return false;
            }

            if (this.busType.ToString() != obj.BusType.ToString())
            {
                return false;
            }

            if (this.label != obj.Label)
            {
                return false;
            }

            if (this.labelId != obj.LabelId)
            {
                return false;
            }

            if (this.fromVersion != obj.FromVersion)
            {
                return false;
            }

            if (this.conditions.Count != obj.Conditions.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < this.conditions.Count; i++)
                {
                    if (this.conditions[i] != null && obj.Conditions[i] != null)
                    {
                        if (!this.conditions[i].CompareTo(obj.Conditions[i]))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
        #endregion
    }

    //================================================
    // Class Condition
    //================================================
    public class Condition
    {
        #region ### Constructor ###

        /// <summary>
        /// Both strings start empty rather than null, so two new conditions compare equal.
        /// </summary>
        public Condition()
        {
            this.propertyName = string.Empty;
            this.expressionString = string.Empty;
        }
        #endregion

        #region ### Members ###

        private string propertyName;
        private string expressionString;
        #endregion

        #region ### Element Properties ###

        [XmlAttribute]
        public string PropertyName
        {
            get { return this.propertyName; }
            set { this.propertyName = value; }
        }

        [XmlAttribute]
        public string ExpressionString
        {
            get { return this.expressionString; }
            set { this.expressionString = value; }
        }
        #endregion

        #region ### Methods ###

        /// <summary>
        /// Equal only when both the property name and the expression text match exactly, case
        /// included.
        /// </summary>
        public bool CompareTo(Condition obj)
        {
            if (this.propertyName != obj.PropertyName)
            {
                return false;
            }

            if (this.expressionString != obj.expressionString)
            {
                return false;
            }

            return true;
        }
        #endregion
    }

    //================================================
    // Class GenericSelectionListItemCollection
    //================================================
    public class GenericSelectionListItemCollection : CollectionBase<GenericSelectionListItem>
    {
        #region ### Methods ###

        /// <summary>
        /// Removes only the first item whose ID matches exactly, then returns at once so the loop
        /// never runs on over the shifted list; a missing ID leaves the collection unchanged.
        /// </summary>
        public void Remove(string id)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                if (this.List[i].ID == id)
                {
                    this.List.Remove(this.List[i]);
                    return;
                }
            }
            return;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive ID; returns the first match or null.
        /// </summary>
        public GenericSelectionListItem GetItemByID(string id)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                if (this.List[i].ID == id)
                {
                    return this.List[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Counts matches in a first pass so the result array has exactly the needed length, then
        /// fills it in list order in a second pass. No match gives an empty array, never null.
        /// Example: items with enum values "1", "2", "1" searched for "1" give an array of the
        /// first and third items.
        /// </summary>
        public GenericSelectionListItem[] GetItemsByEnumerationValue(string enumValue)
        {
            int ii = 0;
            for (int i = 0; i < this.List.Count; i++)
            {
                if (this.List[i].EnumValue == enumValue)
                {
                    ii++;
                }
            }

            GenericSelectionListItem[] returnItems = new GenericSelectionListItem[ii];
            ii = 0;
            for (int i = 0; i < this.List.Count; i++)
            {
                if (this.List[i].EnumValue == enumValue)
                {
                    returnItems[ii] = this.List[i];
                    ii++;
                }
            }
            return returnItems;
        }
        #endregion
    }

    //================================================
    // Class GenericSelectionListCollection
    //================================================
    public class GenericSelectionListCollection : CollectionBase<GenericSelectionList>
    {
        #region ### Methods ###

        /// <summary>
        /// Exact, case-sensitive match on Name, unlike the wizard collections, which compare
        /// upper-cased names; returns the first match or null.
        /// </summary>
        public GenericSelectionList GetItemByName(string name)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                if (this.List[i].Name == name)
                {
                    return this.List[i];
                }
            }

            return null;
        }
        #endregion
    }

    //================================================
    // Class ConditionListCollection
    //================================================
    public class ConditionListCollection : CollectionBase<Condition>
    {
        #region ### Methods ###

        /// <summary>
        /// Looks a condition up by its PropertyName; returns the first exact match or null.
        /// </summary>
        public Condition GetItemByName(string name)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                if (this.List[i].PropertyName == name)
                {
                    return this.List[i];
                }
            }

            return null;
        }
        #endregion
    }
}
