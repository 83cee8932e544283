/*
 * Builds request frames for device parameter transactions and parses the responses into typed data
 * items. The abstract base holds the parameter number, index bytes, status and items, plus shared
 * helpers for frame layout, type sizes and byte conversion. The VVO1/VVO2 subclass fills
 * parameterNo and vvoIndex from a transaction in its constructor. CreateRequestData sets
 * RequestData and ExpectedMaxResponseLen for an upload or a download. EvalResponseBytes later
 * walks the response in item order, writing each value and status into the item's Data and the
 * overall status into VvoStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public abstract class VvoParameterStruct
    {
        /// <summary>
        /// Items are encoded and parsed in array order, so that order must match the byte order of
        /// the transaction content.
        /// </summary>
        public VvoStructContent[] Items { get; set; }
        public byte[] RequestData { get; set; }
        public int ExpectedMaxResponseLen { get; set; }
        /// <summary>
        /// Set by the subclass constructor and used when the request frame is built.
        /// </summary>
        protected uint parameterNo { get; set; }
        protected byte[] vvoIndex { get; set; }
        /// <summary>
        /// Status of the last evaluated response, read through GetVvoStatus.
        /// </summary>
        protected byte VvoStatus { get; set; }

        protected Transaction transaction;

        public byte GetVvoStatus()
        {
            return VvoStatus;
        }

        /// <summary>
        /// Byte size of a fixed-length type. VCHAR, BYTEARRAY and any unlisted type give 0, so
        /// callers use an array length for them instead.
        /// </summary>
        public static int VvoTypeLength(VVO3DataTypes t)
        {
            var result = 0;
            switch (t)
            {
                case VVO3DataTypes.VS8:
                case VVO3DataTypes.VU8:
                    result = 1;
                    break;
                case VVO3DataTypes.VS16:
                case VVO3DataTypes.VU16:
                    result = 2;
                    break;
                case VVO3DataTypes.VS32:
                case VVO3DataTypes.VU32:
                case VVO3DataTypes.VFLT32:
                    result = 4;
                    break;
                case VVO3DataTypes.VCHAR:
                case VVO3DataTypes.BYTEARRAY:
                    result = 0;
                    break;
                default:
                    break;
            }
            return result;
        }

        public abstract void CreateRequestData(VvoStack.VvoCmd cmd);
        public abstract void EvalResponseBytes(byte[] resp);

        /// <summary>
        /// Frame layout: byte 0 is the total length. VVO1 follows with the index length plus 1, the
        /// low byte of parameterNo, the index and the content. VVO2 follows with the index length
        /// plus 3, an escape byte, parameterNo low then high, the index and the content. For
        /// example, parameterNo 5, index {2} and no content give {4, 2, 5, 2} in VVO1 and {6, 4,
        /// 0xfe, 5, 0, 2} in VVO2.
        /// </summary>
        public static byte[] CreateRequestDataBytes(uint parameterNo, byte[] index, byte[] contentData, int vvoVersion)
        {
            var requestFixedLength = 3;
            var dataLen = requestFixedLength + index.Length + contentData.Length;
            if (vvoVersion == 2)
                dataLen += 2;
            byte[] buffer = new byte[dataLen];
            buffer[0] = (byte)dataLen;

            if (vvoVersion == 2)
            {
                buffer[1] = (byte)(index.Length + requestFixedLength);
                buffer[2] = 0xfe; //escapecode -> later on set 0xff for responses
                buffer[3] = (byte)(parameterNo & 0x00ff);
                buffer[4] = (byte)(parameterNo >> 8);
                for (int i = 0; i < index.Length; i++)
                    buffer[5 + i] = index[i];
                for (int i = 0; i < contentData.Length; i++)
                    buffer[5 + index.Length + i] = contentData[i];
            }
            else
            {
                // VVO1 carries only the low byte of parameterNo.
                buffer[1] = (byte)(index.Length + 1);
                buffer[2] = (byte)parameterNo;
                for (int i = 0; i < index.Length; i++)
                    buffer[3 + i] = index[i];
                for (int i = 0; i < contentData.Length; i++)
                    buffer[3 + index.Length+ i] = contentData[i];
            }

            return buffer;
        }

        protected VvoParameterStruct() : base()
        {

        }
        /// <summary>
        /// Stamps errorCode on every item that has Data; items without Data are left untouched.
        /// </summary>
        internal void SetErrorCode(int errorCode)
        {
            foreach (var item in Items)
            {
                if (item.Data != null)
                    item.Data.VvoStatus = errorCode;
            }
        }

        /// <summary>
        /// All numeric fields start at offset 0 and overlap, so writing a typed value exposes its
        /// bytes in Byte0..Byte3 in host memory order. On little-endian hosts that order is least
        /// significant byte first.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct ConvertUnion
        {
            [FieldOffset(0)]
            public byte Byte0;
            [FieldOffset(1)]
            public byte Byte1;
            [FieldOffset(2)]
            public byte Byte2;
            [FieldOffset(3)]
            public byte Byte3;

            // 4 Byte
            [FieldOffset(0)]
            public uint CompositeU32;
            [FieldOffset(0)]
            public int CompositeS32;
            // 2 Byte
            [FieldOffset(0)]
            public ushort CompositeU16;
            [FieldOffset(0)]
            public short CompositeS16;

            // 1 Byte
            [FieldOffset(0)]
            public byte CompositeU8;
            [FieldOffset(0)]
            public sbyte CompositeS8;

            [FieldOffset(0)]
            public float CompositeFloat;
        }
    }

    public class VvoParameterStructVvo1or2 : VvoParameterStruct
    {
        /// <summary>
        /// Resolves a variable reference, a block number and a block type to one index byte. When
        /// it is null, reference indexes are left out of the frame.
        /// </summary>
        public Func<string, int, string, byte> EvaluateVvoIndexFromVariableReference { get; set; }

        int vvoVersion { get; set; }

        public VvoParameterStructVvo1or2(VvoTransaction vvoTransaction, Func<string, int, string, byte> vvoIndexCallback, byte blockNo, byte itemNo , string blockType) : base()
        {
            EvaluateVvoIndexFromVariableReference = vvoIndexCallback;
            transaction = vvoTransaction;

            // Escape 1 selects the VVO2 frame, with its escape byte and 16-bit parameter number;
            // any other value selects VVO1.
            vvoVersion = (vvoTransaction.Escape == 1) ? 2 : 1;
            parameterNo = (uint)vvoTransaction.Number;
            vvoIndex = CalculateVvoIndex(vvoTransaction, blockNo, itemNo, blockType);
        }

        /// <summary>
        /// Builds the index bytes in IndexList order; a null or empty list gives an empty index.
        /// </summary>
        private byte[] CalculateVvoIndex(VvoTransaction vvoTransaction, byte blockNo, byte itemNo, string blockType)
        {
            List<byte> indexList = new List<byte>();
            if (vvoTransaction.IndexList != null && vvoTransaction.IndexList.Length > 0)
            {
                for (int i = 0; i < vvoTransaction.IndexList.Length; i++)
                {
                    if (vvoTransaction.IndexList[i] is VvoIndexConst)
                    {
                        indexList.Add((byte)(vvoTransaction.IndexList[i] as VvoIndexConst).IndexValue);
                    }
                    else if (vvoTransaction.IndexList[i] is VvoIndexEnum)
                    {
                        var indexEnum = (vvoTransaction.IndexList[i] as VvoIndexEnum);
                        var ind = 0;
                        // Calc and None add Offset to blockNo when blockNo is above 0, otherwise
                        // to itemNo. Other types always use itemNo, and SmgV2 adds 1 more. For
                        // example, Offset 10, itemNo 3 and blockNo 0 give 13 for Calc and 14 for
                        // SmgV2.
                        if (indexEnum.IndexType == VvoIndexEnum.IndexEnumType.Calc || indexEnum.IndexType == VvoIndexEnum.IndexEnumType.None)
                        {
                            if (blockNo > 0)
                                ind = indexEnum.Offset + blockNo;
                            else
                                ind = indexEnum.Offset + itemNo;
                        }
                        else
                        {
                            ind = indexEnum.Offset + itemNo;
                            if (indexEnum.IndexType == VvoIndexEnum.IndexEnumType.SmgV2)
                                ind++;

                        }
                        // Values outside 0..255 are dropped rather than wrapped, so the index
                        // becomes one byte shorter.
                        if (ind > 255 || ind < 0)
                            continue;
                        indexList.Add((byte)ind);
                    }
                    else if (vvoTransaction.IndexList[i] is VvoIndexRef)
                    {
                        string vref = (vvoTransaction.IndexList[i] as VvoIndexRef).VariableReference;
                        if (EvaluateVvoIndexFromVariableReference != null)
                            indexList.Add(EvaluateVvoIndexFromVariableReference(vref, (int)blockNo, blockType));
                    }
                }
            }

            return indexList.ToArray();
        }

        /// <summary>
        /// For an upload, ExpectedMaxResponseLen is 2 status bytes plus each item's array length or
        /// type size, plus 1 escape byte for VVO2. For example, VU16 and VFLT32 items in VVO2 give
        /// 2+2+4+1 = 9. For a download, the encoded item values become the frame content and the
        /// expected length stays 2.
        /// </summary>
        public override void CreateRequestData(VvoStack.VvoCmd cmd)
        {
            int expectedMaxResponseLength = 0;

            //HartAsStatus
            expectedMaxResponseLength += 2;

            List<byte> contentData = new List<byte>();
            //Vvo1 only upload data old and New
            List<byte> downloadData = new List<byte>();
            if (cmd == VvoStack.VvoCmd.upload)
            {
                //vvo 1 response (atomic values only according to doku
                foreach (var c in Items)
                {
                    if (c.TransactionContent.ArrayLength > 0)
                        expectedMaxResponseLength += c.TransactionContent.ArrayLength;
                    else
                        expectedMaxResponseLength += VvoTypeLength((VVO3DataTypes)c.TransactionContent.DataType);
                }
                if (vvoVersion == 2)
                {
                    //Escapecode
                    expectedMaxResponseLength++;
                }

            }
            if (cmd == VvoStack.VvoCmd.download)
            {
                //downloadData
                foreach (var c in Items)
                {
                    downloadData.AddRange(CreateVvo1DataBytes(c.Data, (VVO3DataTypes)c.TransactionContent.DataType,c.TransactionContent.ArrayLength));
                }
            }

            //create full request Data Array
            contentData.AddRange(CreateRequestDataBytes(parameterNo, vvoIndex, downloadData.ToArray(), vvoVersion));

            RequestData = contentData.ToArray();
            ExpectedMaxResponseLen = expectedMaxResponseLength;
        }

        /// <summary>
        /// Response layout: byte 0 is the length the device reports, byte 1 the parameter status,
        /// then one escape byte for VVO2, then the item values in Items order. The bounds checks
        /// below use resp[0], not resp.Length.
        /// </summary>
        public override void EvalResponseBytes(byte[] resp)
        {
            byte parameterStatus;

            // A response that is missing or too short is marked with status 0x87 on every item.
            // Items with no Data are skipped.
            if (resp == null || resp.Length < 2)
            {
                parameterStatus = VvoStack.StatusNoResponse;
                foreach (var c in Items)
                {
                    if (c.Data != null)
                        c.Data.VvoStatus = parameterStatus;
                }
                VvoStatus = parameterStatus;
                return;
            }

            var respLen = resp[0];
            parameterStatus = resp[1];

            //buffer index -> start behind two status byte
            var idx = 2;

            //if vvo2 plus one escapecode
            if (vvoVersion == 2)
            {
                idx++;
            }

            // A status-only response: every item with Data gets the parameter status and no values
            // are parsed.
            if (idx >= respLen)
            {
                foreach (var c in Items)
                {
                    if (c.Data != null)
                        c.Data.VvoStatus = parameterStatus;
                }
                VvoStatus = parameterStatus;
                return;
            }

            if (parameterStatus != 0)
            {
                //NON_MODIFIED_COVERED_BY_RELATION -> normal data , see documentation
                if (!((parameterStatus >= 0x1b)
                      && (parameterStatus <= 0x1d)))
                {
                    // Any other nonzero status is stored in VvoStatus only; the values and
                    // statuses of the items keep their old contents.
                    VvoStatus = parameterStatus;
                    return;
                }
            }

            // idx is shared through ref, so each item starts where the previous one ended. An item
            // that runs short sets parameterStatus to StatusNoResponse without setting its own
            // status. That changed value then goes to the later items and to VvoStatus.
            foreach (var c in Items)
            {
                EvalVvo1Data(c, respLen, resp, ref idx, ref parameterStatus);
            }
            VvoStatus = parameterStatus;
        }

        /// <summary>
        /// Encodes one value for a download frame. Integer and float types go through ConvertUnion,
        /// Byte0 first, and VCHAR becomes one byte per character with no terminator. BYTEARRAY is
        /// padded with zeros or cut to arrayLen, and unlisted types give nothing.
        /// </summary>
        private byte[] CreateVvo1DataBytes(VvoDataItem data, VVO3DataTypes vvoDataType, int arrayLen)
        {
            List<byte> result = new List<byte>();
            ConvertUnion u;
            u = new ConvertUnion();

            switch (vvoDataType)
            {
                case VVO3DataTypes.VU8:
                    u.CompositeU8 = (byte)(data as VvoDataItemInt).Value;
                    result.Add(u.Byte0);
                    break;
                case VVO3DataTypes.VS8:
                    u.CompositeS8 = (sbyte)(data as VvoDataItemInt).Value;
                    result.Add(u.Byte0);
                    break;
                case VVO3DataTypes.VU16:
                    u.CompositeU16 = (ushort)(data as VvoDataItemInt).Value;
                    result.Add(u.Byte0);
                    result.Add(u.Byte1);
                    break;
                case VVO3DataTypes.VS16:
                    u.CompositeS16 = (short)(data as VvoDataItemInt).Value;
                    result.Add(u.Byte0);
                    result.Add(u.Byte1);
                    break;
                case VVO3DataTypes.VU32:
                    u.CompositeU32 = (uint)(data as VvoDataItemLong).Value;
                    result.Add(u.Byte0);
                    result.Add(u.Byte1);
                    result.Add(u.Byte2);
                    result.Add(u.Byte3);
                    break;
                case VVO3DataTypes.VS32:
                    // VS32 accepts either a long or an int item; a long is narrowed to its low 32
                    // bits.
                    if (data is VvoDataItemLong)
                        u.CompositeS32 = (int)(data as VvoDataItemLong).Value;
                    else
                        u.CompositeS32 = (data as VvoDataItemInt).Value;
                    result.Add(u.Byte0);
                    result.Add(u.Byte1);
                    result.Add(u.Byte2);
                    result.Add(u.Byte3);
                    break;
                case VVO3DataTypes.VFLT32:
                    u.CompositeFloat = (data as VvoDataItemFloat).Value;
                    result.Add(u.Byte0);
                    result.Add(u.Byte1);
                    result.Add(u.Byte2);
                    result.Add(u.Byte3);
                    break;
                case VVO3DataTypes.VCHAR:
                    var charPart = (data as VvoDataItemString).Value.ToCharArray();
                    for (int i = 0; i < charPart.Length; i++)
                    {
                        // Each character is cast to a byte, so only the low 8 bits of each UTF-16
                        // code unit are sent.
                        result.Add((byte)charPart[i]);
                    }
                    break;
                case VVO3DataTypes.BYTEARRAY:
                    var bytes = (data as VvoDataItemByteArray).Value;
                    //rest is filled with 0
                    if (arrayLen == 0)
                        arrayLen = bytes.Length;
                    // arrayLen 0 means the value's own length; otherwise the result has exactly
                    // arrayLen bytes. For example, arrayLen 4 with {1, 2} gives {1, 2, 0, 0}, and
                    // arrayLen 2 with {1, 2, 3} gives {1, 2}.
                    for (int i = 0; i < arrayLen; i++)
                    {
                        if (i < bytes.Length)
                            result.Add(bytes[i]);
                        else
                            result.Add((byte)0);
                    }
                    break;
                default:
                    break;
            }

            return result.ToArray();
        }

        /// <summary>
        /// Reads one item at idx and advances idx by the size of the item's type; len is the length
        /// the device reported. A fixed-size value that would pass len sets StatusNoResponse and
        /// returns without moving idx. Items without Data are still stepped over, so later items
        /// keep their positions.
        /// </summary>
        private void EvalVvo1Data(VvoStructContent contentItem, int len, byte[] resp, ref int idx, ref byte parameterStatus)
        {
            // Any exception while an item is handled is caught here. That item keeps its previous
            // value and status, idx stays where it was, and the next item is still evaluated.
            try
            {
                var data = contentItem.Data;
                switch (contentItem.TransactionContent.DataType)
                {
                    case VvoTransaction.VVODataTypes.VS8:
                        // For example, with len 5 and idx 4 a VU8 fits (4+1 = 5) but a VU16 does
                        // not.
                        if (idx + 1 > len)
                        {
                            parameterStatus = VvoStack.StatusNoResponse;
                            return;
                        }
                        if (data != null)
                        {
                            (data as VvoDataItemInt).Value = ByteArray.ByteToSByte(resp[idx]);
                        }
                        idx += 1;
                        break;
                    case VvoTransaction.VVODataTypes.VU8:
                        if (idx + 1 > len)
                        {
                            parameterStatus = VvoStack.StatusNoResponse;
                            return;
                        }
                        if (data != null)
                        {
                            (data as VvoDataItemInt).Value = resp[idx];
                        }
                        idx += 1;
                        break;
                    case VvoTransaction.VVODataTypes.VS16:
                        if (idx + 2 > len)
                        {
                            parameterStatus = VvoStack.StatusNoResponse;
                            return;
                        }
                        if (data != null)
                        {
                            (data as VvoDataItemInt).Value = (int)ByteArray.BytesToLongVVO2(resp, idx, 2, true);
                        }
                        idx += 2;
                        break;
                    case VvoTransaction.VVODataTypes.VU16:
                        if (idx + 2 > len)
                        {
                            parameterStatus = VvoStack.StatusNoResponse;
                            return;
                        }
                        if (data != null)
                        {
                            (data as VvoDataItemInt).Value = (int)ByteArray.BytesToLongVVO2(resp, idx, 2, false);
                        }
                        idx += 2;
                        break;
                    case VvoTransaction.VVODataTypes.VS32:
                        if (idx + 4 > len)
                        {
                            parameterStatus = VvoStack.StatusNoResponse;
                            return;
                        }
                        if (data != null)
                        {
                            if (data is VvoDataItemInt)
                                (data as VvoDataItemInt).Value = (int)ByteArray.BytesToLongVVO2(resp, idx, 4, true);
                            else
                                (data as VvoDataItemLong).Value = ByteArray.BytesToLongVVO2(resp, idx, 4, true);
                        }
                        idx += 4;
                        break;
                    case VvoTransaction.VVODataTypes.VU32:
                        if (idx + 4 > len)
                        {
                            parameterStatus = VvoStack.StatusNoResponse;
                            return;
                        }
                        if (data != null)
                        {
                            (data as VvoDataItemLong).Value = (uint)ByteArray.BytesToLongVVO2(resp, idx, 4, false);
                        }
                        idx += 4;
                        break;
                    case VvoTransaction.VVODataTypes.VFLT32:
                        if (idx + 4 > len)
                        {
                            parameterStatus = VvoStack.StatusNoResponse;
                            return;
                        }
                        if (data != null)
                        {
                            (data as VvoDataItemFloat).Value = ByteArray.BytesToFloatVVO2(resp, idx);
                        }
                        idx += 4;
                        break;
                    case VvoTransaction.VVODataTypes.VCHAR:
                        // Variable-length types take everything from idx on and set idx to len.
                        // Any later fixed-size item then finds no bytes left and gets
                        // StatusNoResponse.
                        if (data != null)
                        {
                            var retBytes = ByteArray.Copy(resp, idx);
                            (data as VvoDataItemString).Value = ByteArray.ByteArrayToAscii(retBytes);
                        }
                        idx = len;
                        break;
                    case VvoTransaction.VVODataTypes.BYTEARRAY:
                        if (data != null)
                        {
                            var retBytes = ByteArray.Copy(resp, idx);
                            (data as VvoDataItemByteArray).Value = retBytes;
                        }
                        idx = len;
                        break;
                    default:
                        break;
                }
                // The item's status is set only after its value was read; the early returns above
                // skip this line.
                if (data != null) data.VvoStatus = parameterStatus;
            }
            catch (Exception)
            {

            }
        }

      
    }
}
