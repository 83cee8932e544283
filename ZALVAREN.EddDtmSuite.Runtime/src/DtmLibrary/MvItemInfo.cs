using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// One item of a measured value or diagnosis window: its name and caption, how it is shown,
    /// and the function that reads its value from the dynamic values.
    /// </summary>
    public partial class MvItemInfo
    {
        public enum ContolTypeSelection
        {
            showValue,
            showStatus,
            showAtfStatus
        }

        public MvItemInfo()
        {
        }

        public MvItemInfo(string name, string label)
        {
            Name = name;
            Label = label;
        }

        public string Name { get; set; } = "";

        public string Label { get; set; } = "";

        public ContolTypeSelection ControlType { get; set; }

        /// <summary>
        /// Reads the item's value (a DtmFunctions.DiagnosisItemData...) from the dynamic values
        /// for the item name; null when the item has none.
        /// </summary>
        public Func<XmlElement, string, DtmMethodArgument, object> DataFunction { get; set; }
    }

    /// <summary>
    /// A block of a window: a group of items, shown separately, as a list or as a table. A window
    /// itself is a list whose Blocks are its blocks.
    /// </summary>
    public partial class MvItemInfoList : MvItemInfo
    {
        public enum ViewTypeSelection
        {
            Seperate,
            List,
            Table
        }

        public MvItemInfoList()
        {
        }

        public MvItemInfoList(string name, string label) : base(name, label)
        {
        }

        public ViewTypeSelection ViewType { get; set; }

        /// <summary>
        /// Kind of the block's value, e.g. "Status" or "Variable".
        /// </summary>
        public string ContentType { get; set; }

        public MvItemInfoListCollection Blocks { get; set; }

        public List<MvItemInfo> Items { get; set; } = new List<MvItemInfo>();
    }

    /// <summary>
    /// A block shown as a table with the given column captions.
    /// </summary>
    public class MvTableItemInfo : MvItemInfoList
    {
        public string[] Caption { get; set; } = new string[0];
    }

    /// <summary>
    /// The blocks of a window.
    /// </summary>
    public class MvItemInfoListCollection : Collection<MvItemInfo>
    {
        public new MvItemInfoList this[int index]
        {
            get { return (MvItemInfoList)base[index]; }
        }
    }
}
