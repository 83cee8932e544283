/*
 * Models selection lists whose items are keyed by a string name that usually holds a number, with
 * XmlSerializer attributes so the lists can be read from and written to XML. SelectionList turns
 * an integer value into a display label in one of two ways. Normally it looks up the item whose
 * name is exactly that number. When BitEnum is set, it joins the labels of every item whose
 * numeric value shares a bit with the value. A label is taken from the TextProvider when the item
 * has a LabelId and a provider is supplied, and otherwise from the stored Label.
 * SelectionListItemCollection.Add sets each item's Visible flag through a delegate,
 * FilterVisibleItems later drops invisible items, and the CompareTo methods compare lists and
 * items field by field.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml.Serialization;
using System.Linq;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Describes a selection list
    /// </summary>
    public class SelectionList
    {
        private String name;
        private String description;
        private bool bitEnum;
        private bool isUnitList;
        private String size;
        /// <summary>
        /// XmlArrayItem makes XmlSerializer write each entry of this public field as a
        /// SelctionListItem element.
        /// </summary>
        [XmlArrayItem(typeof(SelctionListItem))]
        public SelectionListItemCollection Items;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; Size is not set here and stays null
        /// until assigned.
        /// </summary>
        public SelectionList()
        {
            this.name = "";
            this.description = "";
            this.Items = new SelectionListItemCollection();
            this.bitEnum = false;
            this.isUnitList = false;
        }

        [XmlAttribute]
        public String Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [XmlAttribute]
        public String Description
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

        [XmlAttribute]
        public bool IsUnitList
        {
            get { return this.isUnitList; }
            set { this.isUnitList = value; }
        }

        [XmlAttribute]
        public String Size
        {
            get { return this.size; }
            set { this.size = value; }
        }

        /// <summary>
        /// Returns "" unless the list is a bit enumeration. Each item whose NumValue has at least
        /// one bit in common with iId adds its Label. Example: items 1 "A", 2 "B", 4 "C" with iId 5
        /// (binary 101) give "A; C". An item with value 0 never matches, and iId 0 yields "".
        /// NumValue parses Name, so a non-numeric name throws here.
        /// </summary>
        public String GetBitEnumLabelsById(int iId)
        {
            int ii;
            String labels;

            labels = "";
            if (this.bitEnum)
            {
                for (ii = 0; ii < this.Items.Count; ii++)
                {
                    if ((this.Items[ii].NumValue & iId) != 0)
                    {
                        // The separator goes only between labels; because the check looks at the
                        // text built so far, an empty first label gets no separator after it.
                        if (labels != "")
                        {
                            labels += "; ";
                        }
                        labels += this.Items[ii].Label;
                    }
                }
            }

            return labels;
        }

        /// <summary>
        /// Works like the overload above, but a matching item with a non-empty LabelId is shown in
        /// translated form through texte, so texte must be non-null whenever such an item matches.
        /// </summary>
        public String GetBitEnumLabelsById(int iId, TextProvider texte)
        {
            int ii;
            String labels;

            labels = "";
            if (this.bitEnum)
            {
                for (ii = 0; ii < this.Items.Count; ii++)
                {
                    if ((this.Items[ii].NumValue & iId) != 0)
                    {
                        if (labels != "")
                        {
                            labels += "; ";
                        }
                        if (this.Items[ii].LabelId != "")
                        {
                            labels += texte.Text(this.Items[ii].LabelId);
                        }
                        else
                        {
                            labels += this.Items[ii].Label;
                        }
                    }
                }
            }

            return labels;
        }

        /// <summary>
        /// Chooses the bit-enum path or the single-item path. On the bit-enum path, the overload
        /// that takes the provider is used only when texte is non-null. The result is "" when
        /// nothing matches or when the matched item has no usable label.
        /// </summary>
        public String GetLabelById(int iId, TextProvider texte)
        {
            String label;
            SelctionListItem item;

            label = "";
            if (this.BitEnum)
            {
                if (texte != null)
                {
                    label = this.GetBitEnumLabelsById(iId, texte);
                }
                else
                {
                    label = this.GetBitEnumLabelsById(iId);
                }
            }
            else
            {
                // The match is on the exact text of the number: 7 looks for "7", so an item named
                // "07" or " 7" is not found.
                item = this.Items.GetItemByName(iId.ToString());
                if (item != null)
                {
                    // The translated text wins over Label when both exist. Without a provider, a
                    // LabelId-only item falls through to Label, or to "" if Label is empty.
                    if (item.LabelId != "" && texte != null)
                    {
                        label = texte.Text(item.LabelId);
                    }
                    else if (item.Label != "")
                    {
                        label = item.Label;
                    }
                }
            }

            return label;
        }

        /// <summary>
        /// Method FilterVisibleItems
        /// </summary>
        /// <param name="generateMaxList"></param>
        /// <returns></returns>
        public SelectionList FilterVisibleItems(bool generateMaxList)
        {
            // Only Size and BitEnum are carried over. The new list keeps the default Name,
            // Description and IsUnitList ("" and false).
            SelectionList filteredList = new SelectionList();
            filteredList.Size = this.size;
            filteredList.BitEnum = this.bitEnum;

            foreach (SelctionListItem item in this.Items)
            {
                // generateMaxList true keeps every item whatever its Visible flag. Items are added
                // by reference, so editing an item affects both lists.
                if (item.Visible || generateMaxList)
                {
                    filteredList.Items.Add(item);
                }
            }

            return filteredList;
        }

        /// <summary>
        /// Vergleich zweier Selection List Instanzen
        /// </summary>
        /// <param name="obj">Instanz für den Vergleich</param>
        /// <returns>true wenn die Listen inhaltlich gleich sind</returns>
        public bool CompareTo(SelectionList obj)
        {
            // obj must be non-null. Items are compared by position, so the same items in a
            // different order make the lists unequal.
            if (this.name != obj.Name)
            {
                return false;
            }

            if (this.description != obj.Description)
            {
                return false;
            }

            // Comparing the ToString results of two bools gives the same answer as comparing the
            // values.
            if (this.bitEnum.ToString() != obj.BitEnum.ToString())
            {
                return false;
            }

            if (this.isUnitList.ToString() != obj.IsUnitList.ToString())
            {
                return false;
            }

            if (this.size != obj.Size)
            {
                return false;
            }

            if (this.Items.Count != obj.Items.Count)
            {
                return false;
            }

            for (int ii = 0; ii < this.Items.Count; ii++)
            {
                // When the item at a position is null in either list, that position is skipped and
                // counts as equal.
                if (this.Items[ii] != null && obj.Items[ii] != null)
                {
                    if (this.Items[ii].CompareTo(obj.Items[ii]) == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Container class for the selection list items
    /// </summary>
    public class SelctionListItem
    {
        private String name;
        private String label;
        private String labelId;
        private String pictureId;
        private int groupId;
        private CountryUnit countryUnit;
        private bool enabled;
        private bool visible;
        /// <summary>
        /// Holds only the name of a visibility function; in this class it is stored, serialized and
        /// compared, never called.
        /// </summary>
        private String visibleFunction;

        /// <summary>
        /// Each constructor sets every field. The defaults are empty strings, group 0, no
        /// CountryUnit, and both Visible and Enabled true.
        /// </summary>
        public SelctionListItem()
        {
            this.name = "";
            this.label = "";
            this.pictureId = "";
            this.labelId = "";
            this.groupId = 0;
            this.visible = true;
            this.countryUnit = null;
            this.enabled = true;
            this.visibleFunction = "";
        }

        public SelctionListItem(String name, String label)
        {
            this.name = name;
            this.label = label;
            this.pictureId = "";
            this.labelId = "";
            this.groupId = 0;
            this.visible = true;
            this.countryUnit = null;
            this.enabled = true;
            this.visibleFunction = "";
        }

        public SelctionListItem(String name, String label, bool enabled)
        {
            this.name = name;
            this.label = label;
            this.pictureId = "";
            this.labelId = "";
            this.groupId = 0;
            this.visible = true;
            this.countryUnit = null;
            this.enabled = enabled;
            this.visibleFunction = "";
        }

        public SelctionListItem(int name, String label)
        {
            this.name = name.ToString();
            this.label = label;
            this.pictureId = "";
            this.labelId = "";
            this.groupId = 0;
            this.visible = true;
            this.countryUnit = null;
            this.enabled = true;
            this.visibleFunction = "";
        }

        public SelctionListItem(int name, String label, bool enabled)
        {
            this.name = name.ToString();
            this.label = label;
            this.pictureId = "";
            this.labelId = "";
            this.groupId = 0;
            this.visible = true;
            this.countryUnit = null;
            this.enabled = enabled;
            this.visibleFunction = "";
        }

        public SelctionListItem(String name, String label, String pictureId)
        {
            this.name = name;
            this.label = label;
            this.pictureId = pictureId;
            this.labelId = "";
            this.groupId = 0;
            this.visible = true;
            this.countryUnit = null;
            this.enabled = true;
            this.visibleFunction = "";
        }

        /// <summary>
        /// The label is translated once, here; dictionary must be non-null. LabelId is kept so that
        /// GetLabelById with a provider can translate again later.
        /// </summary>
        public SelctionListItem(String name, String labelId, TextProvider dictionary)
        {
            this.name = name;
            this.label = dictionary.Text(labelId);
            this.labelId = labelId;
            this.pictureId = "";
            this.groupId = 0;
            this.visible = true;
            this.countryUnit = null;
            this.enabled = true;
            this.visibleFunction = "";
        }

        public SelctionListItem(int name, String label, int groupId)
        {
            this.name = name.ToString();
            this.label = label;
            this.labelId = "";
            this.pictureId = "";
            this.groupId = groupId;
            this.countryUnit = null;
            this.visible = true;
            this.enabled = true;
            this.visibleFunction = "";
        }

        [XmlAttribute]
        public String Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// NumValue is not serialized, only Name is. The getter uses Int32.Parse, so an empty name
        /// (the default constructor's "") or a non-numeric name throws FormatException.
        /// </summary>
        [XmlIgnore]
        public int NumValue
        {
            get { return Int32.Parse(this.name); }
            set { this.name = value.ToString(); }
        }

        [XmlAttribute]
        public String Label
        {
            get { return this.label; }
            set { this.label = value; }
        }

        [XmlAttribute]
        public String LabelId
        {
            get { return this.labelId; }
            set { this.labelId = value; }
        }

        [XmlAttribute]
        public String PictureId
        {
            get { return this.pictureId; }
            set { this.pictureId = value; }
        }

        public CountryUnit CountryUnit
        {
            get { return countryUnit; }
            set { this.countryUnit = value; }
        }

        [XmlAttribute]
        public int GroupId
        {
            get { return this.groupId; }
            set { this.groupId = value; }
        }

        /// <summary>
        /// Enabled and Visible are XmlIgnore, so an item read from XML comes back with the
        /// constructor default true for both.
        /// </summary>
        [XmlIgnore]
        public bool Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        [XmlIgnore]
        public bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }

        [XmlAttribute]
        public String VisibleFunctionName
        {
            get { return this.visibleFunction; }
            set { this.visibleFunction = value; }
        }

        /// <summary>
        /// Returns the stored Label, not a text translated from LabelId.
        /// </summary>
        public override string ToString()
        {
            return this.label;
        }

        /// <summary>
        /// Vergleich zweier SelctionListItem Instanzen
        /// </summary>
        /// <param name="obj">Instanz für den Vergleich</param>
        /// <returns>true wenn die Items inhaltlich gleich sind</returns>
        public bool CompareTo(SelctionListItem obj)
        {
            if (this.name != obj.Name)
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

            if (this.pictureId != obj.PictureId)
            {
                return false;
            }

            if (this.groupId != obj.GroupId)
            {
                return false;
            }

            // CountryUnit is compared only when both items have one; if one is null and the other
            // set, this check passes.
            if (this.countryUnit != null && obj.CountryUnit != null)
            {
                if (this.countryUnit.BitCoding.ToString() != obj.CountryUnit.BitCoding.ToString())
                {
                    return false;
                }
            }

            if (this.enabled != obj.Enabled)
            {
                return false;
            }

            if (this.visible != obj.Visible)
            {
                return false;
            }

            if (this.VisibleFunctionName != obj.VisibleFunctionName)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Class to describe country independend units
    /// </summary>
    public class CountryUnit
    {
        /// <summary>
        /// Defaults to 1, the value of NotSpecific in the enum below.
        /// </summary>
        private int bitCoding;

        public enum CountryBitCodings
        {
            NotSpecific = 1,
            Japan = 2,
        }

        public CountryUnit()
        {
            bitCoding = 1;
        }

        [XmlAttribute]
        public int BitCoding
        {
            get { return this.bitCoding; }
            set { this.bitCoding = value; }
        }
    }

    /// <summary>
    ///  Collection of items in a selection list
    /// </summary>
    public class SelectionListItemCollection : CollectionBase<SelctionListItem>
    {
        /// <summary>
        /// The item is appended before its visibility is set. When arg.GenerateMaxEnumList is true,
        /// the delegate is never called and the item keeps its current Visible value, true from the
        /// constructors. arg must be non-null.
        /// </summary>
        public void Add(SelctionListItem value, BoolFunction visible, DtmMethodArgument arg)
        {
            List.Add(value);

            if (arg.GenerateMaxEnumList == false)
            {
                value.Visible = visible(arg);
            }
        }

        /// <summary>
        /// Removes only the first item with a matching name and returns at once, so the index shift
        /// after removal does not matter. No match leaves the list unchanged.
        /// </summary>
        public void Remove(String name)
        {
            for (int ii = 0; ii < List.Count; ii++)
            {
                if (List[ii].Name == name)
                {
                    List.Remove(List[ii]);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the first item whose name matches exactly (case-sensitive), or null.
        /// </summary>
        public SelctionListItem GetItemByName(String name)
        {
            for (int ii = 0; ii < List.Count; ii++)
            {
                if (List[ii].Name == name)
                {
                    return List[ii];
                }
            }
            return null;
        }

        /// <summary>
        /// Makes two passes, counting first and then filling, so the array has exactly the number
        /// of matches in list order. With no match it returns an empty array, not null.
        /// </summary>
        public SelctionListItem[] GetItemsByName(String name)
        {
            int counter;

            //Größe des Items-Array bestimmen
            counter = 0;
            for (int ii = 0; ii < List.Count; ii++)
            {
                if (List[ii].Name == name)
                {
                    counter += 1;
                }
            }

            //Array erstellen
            SelctionListItem[] items = new SelctionListItem[counter];

            counter = 0;
            for (int ii = 0; ii < List.Count; ii++)
            {
                if (List[ii].Name == name)
                {
                    items[counter] = List[ii];
                    counter += 1;
                }
            }

            return items;
        }
    }

    /// <summary>
    ///  Collection of several selection lists
    /// </summary>
    public class SelectionListCollection : CollectionBase<SelectionList>
    {
        public SelectionList GetItemByName(String name)
        {
            for (int ii = 0; ii < List.Count; ii++)
            {
                if (List[ii].Name == name)
                {
                    return List[ii];
                }
            }
            return null;
        }

        /// <summary>
        /// The getter returns the first list with the given name, or null.
        /// </summary>
        public SelectionList this[String name]
        {
            get { return this.GetItemByName(name); }
            // The setter replaces the first list with that name, or appends one if none exists. It
            // does not check value.Name, so the stored list may carry a name different from the
            // key.
            set
            {
                for (int ii = 0; ii < List.Count; ii++)
                {
                    if (List[ii].Name == name)
                    {
                        List[ii] = value;
                        return;
                    }
                }
                List.Add(value);
            }
        }
    }
}
