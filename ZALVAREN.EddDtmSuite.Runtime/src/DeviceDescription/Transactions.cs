using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// The transactions of a device description: each reads or writes the parameters named in its content.
    /// </summary>
    public class Transactions
    {
        public Transactions()
        {
            this.Items = new TransactionCollection();
        }

        public TransactionCollection Items { get; set; }

        /// <summary>
        /// The first transaction with a content entry for this parameter ("Name" or "Name[i]"); null when none.
        /// </summary>
        public Transaction GetItemForContent(string parameterName)
        {
            foreach (Transaction transaction in this.Items)
            {
                if (transaction.Content == null)
                {
                    continue;
                }
                foreach (TransactionContent content in transaction.Content)
                {
                    string name = content.ParameterName ?? "";
                    int bracket = name.IndexOf('[');
                    if (name == parameterName || (bracket > 0 && name.Substring(0, bracket) == parameterName))
                    {
                        return transaction;
                    }
                }
            }
            return null;
        }
    }

    public class TransactionCollection : CollectionBase<Transaction>
    {
        public Transaction GetItemByName(string name)
        {
            foreach (Transaction transaction in this)
            {
                if (transaction.Name == name)
                {
                    return transaction;
                }
            }
            return null;
        }
    }

    [XmlInclude(typeof(VvoTransaction))]
    [XmlInclude(typeof(VvoG3Transaction))]
    public class Transaction
    {
        public enum HandlingType { Read, Write, ReadWrite }

        public Transaction()
        {
            this.Name = "";
            this.Handling = HandlingType.ReadWrite;
            this.Content = new TransactionContent[0];
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public HandlingType Handling { get; set; }

        /// <summary>A command sent to the device: it carries no variable to upload or download.</summary>
        [XmlAttribute]
        public bool IsCommand { get; set; }

        public TransactionContent[] Content { get; set; }
    }

    public partial class TransactionContent
    {
        public TransactionContent()
        {
            this.ParameterName = "";
            this.DataType = VvoTransaction.VVODataTypes.ASCII;
        }

        [XmlAttribute]
        public string ParameterName { get; set; }

        [XmlAttribute]
        public VvoTransaction.VVODataTypes DataType { get; set; }

        /// <summary>0: a single value; otherwise the number of elements (or characters).</summary>
        [XmlAttribute]
        public int ArrayLength { get; set; }
    }

    /// <summary>
    /// A transaction of the VVO protocol: escape and command number, and the index bytes.
    /// </summary>
    public partial class VvoTransaction : Transaction
    {
        /// <summary>
        /// The wire types VS8 to BYTEARRAY keep the numbers of VVO3DataTypes; every other name is
        /// the description's name for one of them. Int64 has no wire form.
        /// </summary>
        public enum VVODataTypes
        {
            VS8 = 0, VU8 = 1, VS16 = 2, VU16 = 3, VS32 = 4, VU32 = 5, VFLT32 = 6, VCHAR = 7, BYTEARRAY = 8,
            Int64 = 9,
            Int8 = VS8, Bin0 = VU8, Byte = VU8, BOOL = VU8, BooleanT = VU8,
            INT16 = VS16, Int16 = VS16, UNT16 = VU16, Unsigned16 = VU16,
            LONG = VS32, Int32 = VS32, VVO_INT = VS32, UNT32 = VU32, Unsigned32 = VU32, UInt32 = VU32, VVO_UINT = VU32,
            FLOAT = VFLT32, Float = VFLT32, REAL32 = VFLT32,
            ASCII = VCHAR, Ascii = VCHAR, AsciiString = VCHAR, String = VCHAR, STR = VCHAR, VisibleString = VCHAR, dstring = VCHAR,
            OctetString = BYTEARRAY, Octet = BYTEARRAY, ByteArray = BYTEARRAY, EXER = BYTEARRAY
        }

        public byte Escape { get; set; }

        public int Number { get; set; }

        public VvoIndex[] IndexList { get; set; }
    }

    /// <summary>
    /// One index byte of a VVO transaction; the kinds derive from it.
    /// </summary>
    public class VvoIndex
    {
    }
}
