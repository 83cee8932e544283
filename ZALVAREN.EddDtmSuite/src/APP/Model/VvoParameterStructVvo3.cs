/*
 * Builds and decodes a parameter-252 struct transaction. CreateRequestData sends the transaction
 * index, an optional extra index byte and, for a download, every struct element's value, and it
 * records the longest reply to expect. EvalResponseBytes checks the reply's echoed index. When the
 * device status is zero, it walks the elements in order through EvalVvo3Data, which shares a
 * running read offset and a status by reference. Multi-byte values are written and read with the
 * union bytes reversed, so the two directions mirror each other. Every path ends by stamping a
 * status on the struct and on each element whose data item is not null.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class VvoParameterStructVvo3 : VvoParameterStruct
    {
        /// <summary>
        /// When nonzero, CreateRequestData appends its low byte as a third index byte, so values
        /// above 255 are cut by the mask, e.g. 260 is sent as 4.
        /// </summary>
        public int CommunicateSeparatlyIndex { get; set; }

        /// <summary>
        /// Copied from the transaction once in the constructor, so later changes to
        /// transaction.Index do not reach requests. EvalResponseBytes compares the echoed reply
        /// index against this copy.
        /// </summary>
        private int vvo3Index;

        /// <summary>
        /// Every instance uses parameter number 252. The index must fit in 16 bits, since only its
        /// two low bytes are sent, e.g. 0x1234 goes out as 0x12, 0x34.
        /// </summary>
        public VvoParameterStructVvo3(VvoG3Transaction transaction) : base()
        {
            this.transaction = transaction;
            vvo3Index = transaction.Index;
            parameterNo = 252U;
        }

        /// <summary>
        /// Must run before the request is sent, since it fills RequestData and
        /// ExpectedMaxResponseLen. For a download the element values are serialized in Items order;
        /// otherwise the payload is empty.
        /// </summary>
        public override void CreateRequestData(VvoStack.VvoCmd cmd)
        {
            // e.g. index 0x0105 with separate index 7 gives {0x01, 0x05, 0x07}, and with 0 it
            // gives {0x01, 0x05}.
            if (CommunicateSeparatlyIndex != 0)
            {
                vvoIndex = new byte[3]
                {
                    (byte)((ulong)(vvo3Index >> 8) & (ulong)byte.MaxValue),
                    (byte)((ulong)vvo3Index & (ulong)byte.MaxValue),
                    (byte)((ulong)CommunicateSeparatlyIndex & (ulong)byte.MaxValue)
                };
            }
            else
            {
                vvoIndex = new byte[]{ (byte) ((ulong) (vvo3Index >> 8) & (ulong) byte.MaxValue),
                    (byte) ((ulong) vvo3Index & (ulong) byte.MaxValue)};
            }


            // The reply budget is 2 bytes for length and status, each element's size, 4 for
            // parameter number and index, and 1 more for a separate index. e.g. a single element
            // with ArrayLength 10 and separate index 3 gives 2+10+4+1=17.
            int expectedReplyLength = 0;
            expectedReplyLength = expectedReplyLength + 2;//Responslength + Status
            List<byte> requestBytes = new List<byte>();
            List<byte> totalBytes = new List<byte>();
            foreach (VvoStructContent item in Items)
            {
                // A positive ArrayLength takes precedence over the size of the data type, so
                // fixed-length strings and byte arrays count their full declared length.
                if (item.TransactionContent.ArrayLength > 0)
                    expectedReplyLength += item.TransactionContent.ArrayLength;
                else
                    expectedReplyLength += VvoTypeLength((VVO3DataTypes)item.TransactionContent.DataType);
            }
            expectedReplyLength = expectedReplyLength + 4;//Parameterno + VVO-Index
            if (CommunicateSeparatlyIndex > 0)
                expectedReplyLength += 1;//asynchronous index

            // Upload requests carry no element data, only the parameter number and the index
            // bytes.
            if (cmd == VvoStack.VvoCmd.download)
            {
                foreach (VvoStructContent item in Items)
                {
                    totalBytes.AddRange(CreateVvo3DataBytes(item.Data, item.TransactionContent.DataType, item.TransactionContent.ArrayLength));
                }
            }

            requestBytes.AddRange(VvoParameterStruct.CreateRequestDataBytes(this.parameterNo, this.vvoIndex, totalBytes.ToArray(), 3));
            this.RequestData = requestBytes.ToArray();
            this.ExpectedMaxResponseLen = expectedReplyLength;
        }

        /// <summary>
        /// Byte 0 of the reply is read as the data length and byte 1 as the device status. Byte 2
        /// feeds the data start offset, and bytes 4 and 5 carry the transaction index, high byte
        /// first.
        /// </summary>
        public override void EvalResponseBytes(byte[] resp)
        {
            // Six bytes is the minimum needed to read the index at bytes 4 and 5. A missing or
            // shorter reply marks every element and the struct as not answered.
            if (resp == null || resp.Length < 6)
            {
                byte parameterStatus = VvoStack.StatusNoResponse;
                // Items whose Data is null are skipped here and in every later status loop.
                foreach (VvoStructContent item in Items)
                {
                    if (item.Data != null)
                    {
                        item.Data.VvoStatus = parameterStatus;
                    }
                }
                VvoStatus = parameterStatus;
            }
            else
            {
                int respDataLen = (int)resp[0];
                byte parameterStatus = resp[1];
                // e.g. bytes 4 and 5 holding 0x01, 0x05 give 1*256+5=261.
                int transactionIndexResponse = resp[4] * 256 + resp[5];
                // A reply for a different transaction index gets status 128, and no element value
                // is touched.
                if (vvo3Index != transactionIndexResponse)
                {
                    parameterStatus = 128;
                    foreach (VvoStructContent item in Items)
                    {
                        if (item.Data != null)
                        {
                            item.Data.VvoStatus = parameterStatus;
                        }
                    }
                    VvoStatus = parameterStatus;
                }
                else
                {
                    // Element data starts at 2 plus the value of byte 2 plus 1, e.g. byte 2
                    // holding 3 puts the first element byte at offset 6.
                    int idxRespDataBytes = 2 + resp[2] + 1; //len + parStatus + received index
                    // If that start is not below the length in byte 0, nothing is decoded and the
                    // device status is passed on as is, even when it is zero.
                    if (idxRespDataBytes < respDataLen)
                    {
                        // A nonzero device status skips decoding, so element values keep whatever
                        // they held before.
                        if (parameterStatus == 0)
                        {
                            foreach (VvoStructContent item in Items)
                            {
                                // Offset and status are shared by reference, so each element reads
                                // where the previous one stopped. Once an element runs short, the
                                // offset stays put and the not-answered status carries into every
                                // later element. The last-element flag lets an unsized VCHAR or
                                // BYTEARRAY take the remaining bytes.
                                this.EvalVvo3Data(item, respDataLen, resp, ref idxRespDataBytes, ref parameterStatus, (item == Items.Last<VvoStructContent>()));
                                if (item.Data != null) { 
                                    // The status is stamped here as well because EvalVvo3Data
                                    // returns early on short data without setting the item status.
                                    item.Data.VvoStatus = parameterStatus;
                                }
                            }
                        }
                        else
                        {
                            foreach (VvoStructContent item in Items)
                            {
                                if (item.Data != null) 
                                {
                                    item.Data.VvoStatus = parameterStatus;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (VvoStructContent item in Items)
                        {
                            if (item.Data != null) 
                            {
                                item.Data.VvoStatus = parameterStatus;
                            }
                        }
                    }
                    // The struct's status ends as the final shared status, so one short element
                    // marks the whole struct as not answered.
                    VvoStatus = parameterStatus;
                }
            }
        }

        /// <summary>
        /// Serializes one element value for a download. The data item must be the subclass that
        /// matches its type (VU32 expects a long item, VS32 an int item), or the cast throws
        /// InvalidCastException. Types outside the listed cases produce no bytes.
        /// </summary>
        private byte[] CreateVvo3DataBytes(VvoDataItem data, VvoTransaction.VVODataTypes vvoDataType, int arrayLen)
        {
            List<byte> responseBytes = new List<byte>();
            ConvertUnion u = new ConvertUnion();
            switch (vvoDataType)
            {
                case VvoTransaction.VVODataTypes.VU8:
                    // In an unchecked context, out-of-range values are truncated by the cast, e.g.
                    // 300 as VU8 becomes 44.
                    u.CompositeU8 = (byte)((VvoDataItemInt)data).Value;
                    responseBytes.Add(u.Byte0);
                    break;
                case VvoTransaction.VVODataTypes.VS8:
                    u.CompositeS8 = (sbyte)((VvoDataItemInt)data).Value;
                    responseBytes.Add(u.Byte0);
                    break;
                case VvoTransaction.VVODataTypes.VU16:
                    u.CompositeU16 = (ushort)((VvoDataItemInt)data).Value;
                    // Union bytes are emitted highest-numbered first, and EvalVvo3Data reads them
                    // back in the same reversed order.
                    responseBytes.Add(u.Byte1);
                    responseBytes.Add(u.Byte0);
                    break;
                case VvoTransaction.VVODataTypes.VS16:
                    u.CompositeS16 = (short)((VvoDataItemInt)data).Value;
                    responseBytes.Add(u.Byte1);
                    responseBytes.Add(u.Byte0);
                    break;
                case VvoTransaction.VVODataTypes.VU32:
                    u.CompositeU32 = (uint)((VvoDataItemLong)data).Value;
                    responseBytes.Add(u.Byte3);
                    responseBytes.Add(u.Byte2);
                    responseBytes.Add(u.Byte1);
                    responseBytes.Add(u.Byte0);
                    break;
                case VvoTransaction.VVODataTypes.VS32:
                    u.CompositeS32 = ((VvoDataItemInt)data).Value;
                    responseBytes.Add(u.Byte3);
                    responseBytes.Add(u.Byte2);
                    responseBytes.Add(u.Byte1);
                    responseBytes.Add(u.Byte0);
                    break;
                case VvoTransaction.VVODataTypes.VFLT32:
                    u.CompositeFloat = ((VvoDataItemFloat)data).Value;
                    responseBytes.Add(u.Byte3);
                    responseBytes.Add(u.Byte2);
                    responseBytes.Add(u.Byte1);
                    responseBytes.Add(u.Byte0);
                    break;
                // Strings need a declared length. A shorter or empty string is zero-padded to it,
                // a longer one throws, and each char keeps only its low byte.
                case VvoTransaction.VVODataTypes.VCHAR:
                    if (arrayLen == 0)
                    {
                        throw new System.Exception("Struct element with data type VCHAR must have defined data length for VVO download: " + data.Id);
                    }
                    string charVal = ((VvoDataItemString)data).Value;
                    if (charVal.Length > arrayLen) {
                        throw new System.Exception("Struct element with key " + data.Id + ": string too long");
                    }
                    char[] chars = charVal.ToCharArray();
                    for (int i = 0; i < arrayLen; i++)
                    {
                        if (i < chars.Length) 
                            responseBytes.Add((byte)chars[i]);
                        else
                            responseBytes.Add((byte)0); //fill beyond string
                    }
                    break;
                // Arrays are cut or zero-padded to exactly arrayLen bytes. A length of 0 sends
                // nothing, and input bytes beyond the length are dropped.
                case VvoTransaction.VVODataTypes.BYTEARRAY:
                    byte[] bytes = ((VvoDataItemByteArray)data).Value;
                    for (int i = 0; i < arrayLen; i++)
                    {
                        if (i < bytes.Length)
                            responseBytes.Add(bytes[i]);
                        else
                            responseBytes.Add((byte)0); //fill beyond array
                    }
                    break;
            }
            return responseBytes.ToArray();
        }

        /// <summary>
        /// Decodes one element at idxRespDataBytes and advances the offset by the bytes consumed.
        /// When too few bytes remain, it sets the shared status to no response and returns without
        /// advancing or touching the item. Bounds are measured against the whole array length
        /// rather than against the len argument.
        /// </summary>
        private void EvalVvo3Data(VvoStructContent contentItem, int len, byte[] respDataBytes, ref int idxRespDataBytes, ref byte parameterStatus, bool isLastElement)
        {
            ConvertUnion u = new ConvertUnion();
            VvoDataItem vvoData = contentItem.Data;

            // e.g. a 12-byte reply read from offset 9 leaves 3 bytes, enough for VU16 but not for
            // VU32.
            int bytesLeft = respDataBytes.Length - idxRespDataBytes;
            switch (contentItem.TransactionContent.DataType)
            {
                case VvoTransaction.VVODataTypes.VU8:
                    if (bytesLeft < 1)
                    {
                        parameterStatus = VvoStack.StatusNoResponse;
                        return;
                    }
                    else
                    {
                        u.Byte0 = respDataBytes[idxRespDataBytes];
                        if (vvoData != null)
                        {
                            // A wrongly typed data item is tolerated only for VU8, where the value
                            // is skipped but the offset still advances. The other cases let
                            // InvalidCastException escape to the caller.
                            try
                            {
                                ((VvoDataItemInt)vvoData).Value = u.CompositeU8;
                            }
                            catch (InvalidCastException) { }
                        }
                        idxRespDataBytes = idxRespDataBytes + 1;
                    }
                    break;
                case VvoTransaction.VVODataTypes.VU16:
                    if (bytesLeft < 2)
                    {
                        parameterStatus = VvoStack.StatusNoResponse;
                        return;
                    }
                    else
                    {
                        // The reversed assembly mirrors CreateVvo3DataBytes, so the byte at the
                        // current offset lands in Byte1.
                        u.Byte0 = respDataBytes[idxRespDataBytes + 1];
                        u.Byte1 = respDataBytes[idxRespDataBytes];
                        if (vvoData != null)
                        {
                            ((VvoDataItemInt)vvoData).Value = u.CompositeU16;
                        }
                        idxRespDataBytes = idxRespDataBytes + 2;
                    }
                    break;
                case VvoTransaction.VVODataTypes.VU32:
                    if (bytesLeft < 4)
                    {
                        parameterStatus = VvoStack.StatusNoResponse;
                        return;
                    }
                    else
                    {
                        // For four-byte types, the byte at the offset goes into Byte3 and the
                        // fourth byte into Byte0.
                        u.Byte0 = respDataBytes[idxRespDataBytes + 3];
                        u.Byte1 = respDataBytes[idxRespDataBytes + 2];
                        u.Byte2 = respDataBytes[idxRespDataBytes + 1];
                        u.Byte3 = respDataBytes[idxRespDataBytes];
                        if (vvoData != null)
                        {
                            ((VvoDataItemLong)vvoData).Value = u.CompositeU32;
                        }
                        idxRespDataBytes = idxRespDataBytes + 4;
                    }
                    break;
                case VvoTransaction.VVODataTypes.VS8:
                    if (bytesLeft < 1)
                    {
                        parameterStatus = VvoStack.StatusNoResponse;
                        return;
                    }
                    else
                    {
                        u.Byte0 = respDataBytes[idxRespDataBytes];
                        if (vvoData != null)
                        {
                            ((VvoDataItemInt)vvoData).Value = u.CompositeS8;
                        }
                        idxRespDataBytes = idxRespDataBytes + 1;
                    }
                    break;
                case VvoTransaction.VVODataTypes.VS16:
                    if (bytesLeft < 2)
                    {
                        parameterStatus = VvoStack.StatusNoResponse;
                        return;
                    }
                    else
                    {
                        u.Byte0 = respDataBytes[idxRespDataBytes + 1];
                        u.Byte1 = respDataBytes[idxRespDataBytes];
                        if (vvoData != null)
                        {
                            ((VvoDataItemInt)vvoData).Value = u.CompositeS16;
                        }
                        idxRespDataBytes = idxRespDataBytes + 2;
                    }
                    break;
                case VvoTransaction.VVODataTypes.VS32:
                    if (bytesLeft < 4)
                    {
                        parameterStatus = VvoStack.StatusNoResponse;
                        return;
                    }
                    else
                    {
                        u.Byte0 = respDataBytes[idxRespDataBytes + 3];
                        u.Byte1 = respDataBytes[idxRespDataBytes + 2];
                        u.Byte2 = respDataBytes[idxRespDataBytes + 1];
                        u.Byte3 = respDataBytes[idxRespDataBytes];
                        if (vvoData != null)
                        {
                            ((VvoDataItemInt)vvoData).Value = u.CompositeS32;
                        }
                        idxRespDataBytes = idxRespDataBytes + 4;
                    }
                    break;
                case VvoTransaction.VVODataTypes.VFLT32:
                    if (bytesLeft < 4)
                    {
                        parameterStatus = VvoStack.StatusNoResponse;
                        return;
                    }
                    else
                    {
                        u.Byte0 = respDataBytes[idxRespDataBytes + 3];
                        u.Byte1 = respDataBytes[idxRespDataBytes + 2];
                        u.Byte2 = respDataBytes[idxRespDataBytes + 1];
                        u.Byte3 = respDataBytes[idxRespDataBytes];
                        if (vvoData != null)
                        {
                            ((VvoDataItemFloat)vvoData).Value = u.CompositeFloat;
                        }
                        idxRespDataBytes = idxRespDataBytes + 4;
                    }
                    break;
                case VvoTransaction.VVODataTypes.VCHAR:
                    int charStringLength = contentItem.TransactionContent.ArrayLength;
                    // An unsized string may only close the struct, where it takes every remaining
                    // byte; anywhere else it throws.
                    if (charStringLength == 0) {
                        if (!isLastElement) 
                            throw new Exception("Struct element with data type VCHAR with undefined data length is only allowed as last struct element");
                        //assume rest of bytes is data until zero
                        charStringLength = bytesLeft;
                    }
                    if (bytesLeft < charStringLength)
                    {
                        parameterStatus = VvoStack.StatusNoResponse;
                        return;
                    }
                    else
                    {
                        string value = "";
                        // Text ends at the first zero byte, and control bytes below 32 become
                        // spaces, e.g. 'A', 0x09, 'B', 0 reads as "A B". The offset still moves by
                        // the full length.
                        for (int i = 0; i < charStringLength; i++)
                        {
                            if (respDataBytes[idxRespDataBytes + i] == 0)
                                break;
                            if (respDataBytes[idxRespDataBytes + i] < 32)
                                value = value + " ";
                            else
                                value = value + Convert.ToChar(respDataBytes[idxRespDataBytes + i]).ToString();
                        }
                        if (vvoData != null)
                        {
                            ((VvoDataItemString)vvoData).Value = value;
                        }
                        idxRespDataBytes = idxRespDataBytes + charStringLength;
                    }
                    break;
                case VvoTransaction.VVODataTypes.BYTEARRAY:
                    int arrayLength = contentItem.TransactionContent.ArrayLength;
                    // The VCHAR rule applies here too: an unsized array must be the last element,
                    // and it takes all bytes from the offset to the end.
                    if (arrayLength == 0)
                    {
                        if (!isLastElement)
                            throw new Exception("Struct element with data type BYTEARRAY with undefined data length is only allowed as last struct element");
                        //assume rest of bytes is data
                        arrayLength = respDataBytes.Length - idxRespDataBytes;
                    }
                    // An unsized array takes exactly bytesLeft, so this check can only fail for a
                    // declared length larger than what remains.
                    if (bytesLeft < arrayLength)
                    {
                        parameterStatus = VvoStack.StatusNoResponse;
                        return;
                    }
                    else
                    {
                        byte[] valueArray = new byte[arrayLength];
                        for (int i = 0; i < arrayLength; i++)
                        {
                            valueArray[i] = respDataBytes[idxRespDataBytes+i];
                        }
                        if (vvoData != null)
                        {
                            ((VvoDataItemByteArray)vvoData).Value = valueArray;
                        }
                        idxRespDataBytes = idxRespDataBytes + arrayLength;
                    }
                    break;
            }
            //finally inform data item of status
            if (vvoData != null)
                vvoData.VvoStatus = parameterStatus;
        }
    }
}
