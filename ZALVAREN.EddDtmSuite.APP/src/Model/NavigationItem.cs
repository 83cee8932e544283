/*
 * A navigation tree entry, usually backed by a device-description Treenode, that views can bind to
 * and click. Its icon glyph and colour are read from the node's "FontIcon" and "FontIconColor"
 * constant properties. Equality is by value: it compares the entry's own fields and then its child
 * Items in order, recursively, through the overloaded operators. The plain auto-properties do not
 * raise PropertyChanged, so callers must call SendPropertyChanged themselves after changing a
 * bound value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Zalvaren.App.View.Core.Styles;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    [DebuggerDisplay("NavigationItem, Id={Id}, Label={Label}")]
    public class NavigationItem : System.ComponentModel.INotifyPropertyChanged, IPageInfo, IEquatable<NavigationItem>
    {
        public List<NavigationItem> Items { get; set; }

        public string Label { get; set; }

        public string Id { get; set; }

        public Treenode Node { get; set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        public bool IsRootLevel { get; set; }

        public bool IsSelected { get; set; }

        public bool IsTitle { get; set; }

        public Command ClickCommand { get; set; }

        // Additional properties for Block Instance (ouch)
        public int BlockIndex { get; set; }

        public int BlockNo { get; set; }

        public string BlockType { get; set; }

        public string BlockPhysType { get; set; }

        /// <summary>
        /// Parses the FontIcon constant as hexadecimal and turns that code point into a string, so
        /// "E001" gives the single character U+E001. Convert.ToInt32 with base 16 also accepts a
        /// "0x" prefix. Text that is not hex, or a value that is not a valid code point, makes the
        /// getter throw. With no node or no FontIcon it returns the empty glyph.
        /// </summary>
        public string GlyphCode
        {
            get
            {
                if (Node != null)
                {
                    var fontIcon = Node.PropertyList.GetItemByName("FontIcon") as ElementPropertyConst;
                    if (fontIcon != null)
                    {
                        return char.ConvertFromUtf32(Convert.ToInt32(fontIcon.ConstValue, 16));
                    }
                }
                return JalvaVioIcon.Empty;
            }
        }

        /// <summary>
        /// FontIconColor is only read when a FontIcon exists. Without FontIcon, or without a Node,
        /// the default visual colour is used.
        /// </summary>
        public Color GlyphColor
        {
            get
            {
                if (Node != null)
                {
                    var fontIcon = Node.PropertyList.GetItemByName("FontIcon") as ElementPropertyConst;
                    if (fontIcon != null)
                    {
                        var fontColor = Node.PropertyList.GetItemByName("FontIconColor") as ElementPropertyConst;
                        if (fontColor == null)
                        {
                            // Strips a "0x" prefix so that "0xE001" and "E001" give the same key
                            // for the icon colour lookup.
                            var iconId = fontIcon.ConstValue;
                            if (iconId.StartsWith("0x"))
                            {
                                iconId = iconId.Remove(0, 2);
                            }
                            return ZalvarenColors.GetColorForIcon(iconId);
                        }
                        else
                        {
                            return ZalvarenColors.GetColorFromDefinition(fontColor.ConstValue);
                        }
                    }
                }

                return ZalvarenColors.VisualElementsColor;
            }
        }

        public override string ToString()
        {
            return Label;
        }

        /// <summary>
        /// The command passes this item to the callback. A null callback gives a command that does
        /// nothing when run.
        /// </summary>
        public NavigationItem(Action<NavigationItem> onClicked)
        {
            ClickCommand = new Command(() => { onClicked?.Invoke(this); });
        }

        internal void SendPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(property));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Node is compared only by its LabelId, and IsSelected is not compared, so a change in
        /// selection alone leaves two items equal.
        /// </summary>
        public bool Equals(NavigationItem other)
        {
            if (other == null)
                return false;

            if (Label != other.Label)
                return false;

            if (Id != other.Id)
                return false;

            if (Node?.LabelId != other.Node?.LabelId)
                return false;

            if (Visible != other.Visible)
                return false;

            if (Enabled != other.Enabled)
                return false;

            if (IsRootLevel != other.IsRootLevel)
                return false;

            if (IsTitle != other.IsTitle)
                return false;

            if (BlockIndex != other.BlockIndex)
                return false;

            if (BlockNo != other.BlockNo)
                return false;

            if (BlockType != other.BlockType)
                return false;

            if (BlockPhysType != other.BlockPhysType)
                return false;

            // True when exactly one side has a null Items list. Both null counts as equal.
            if (Items == null && other.Items != null || Items != null && other.Items == null)
                return false;

            if (Items != null && other.Items != null)
            {
                if (Items.Count != other.Items.Count)
                {
                    return false;
                }

                for (int index = 0; index < Items.Count; index++)
                {
                    // This uses the overloaded != operator, so each pair of children is compared
                    // with the same value equality, down the whole subtree.
                    if (Items[index] != other.Items[index])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var navigationItem = obj as NavigationItem;
            if (navigationItem == null)
                return false;

            return Equals(navigationItem);
        }

        /// <summary>
        /// Combines only Id and Label. Both are also checked by Equals, so items that are equal
        /// always get the same hash, even if their children differ.
        /// </summary>
        public override int GetHashCode()
        {
            return (Id?.GetHashCode() ?? 0) ^ (Label?.GetHashCode() ?? 0);
        }

        public static bool operator ==(NavigationItem navigationItem, NavigationItem otherNavigationItem)
        {
            // The casts to object avoid calling this operator again and recursing. If either side
            // is null, object.Equals gives true only when both are null.
            if ((object)navigationItem == null || (object)otherNavigationItem == null)
                return object.Equals(navigationItem, otherNavigationItem);

            return navigationItem.Equals(otherNavigationItem);
        }

        public static bool operator !=(NavigationItem navigationItem, NavigationItem otherNavigationItem)
        {
            if ((object)navigationItem == null || (object)otherNavigationItem == null)
                return !object.Equals(navigationItem, otherNavigationItem);

            return !navigationItem.Equals(otherNavigationItem);
        }
    }
}
