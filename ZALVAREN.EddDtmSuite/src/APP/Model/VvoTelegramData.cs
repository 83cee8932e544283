/*
 * Builds VVO request telegrams from a list of parameter structs and hands response data back to
 * them. The caller fills Items. CreateRequestDataForTelegram then frames the item count and each
 * item's request bytes with an address, version, function code, length and CRC.
 * CreateRequestDataForNestedCommunication emits only the count and item bytes. For a response,
 * CheckCrcAndLength extracts the payload and EvalVvoDataBytes slices it among the items in list
 * order; SetErrorCode instead marks every item with one code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class VvoStructContent
    {
        public Runtime.DeviceDescription.TransactionContent TransactionContent { get; set; }
        public VvoDataItem Data { get; set; }
    }
    
    public class VvoTelegramData
    {
        public byte[] RequestBytes { get; set; }
        public List<VvoParameterStruct> Items { get; private set; }
        public int NumParametersOfTelegram { get { return Items.Count; } }

        public VvoTelegramData()
        {
            Items = new List<VvoParameterStruct>();
        }

        public void CreateRequestDataForNestedCommunication()
        {
            List<byte> byteList = new List<byte>();
            // The count is stored in a single byte, so it holds as written only up to 255 items.
            byteList.Add((byte)Items.Count);                // number of parameter in telegram
            foreach (VvoParameterStruct tp in Items)
                byteList.AddRange(tp.RequestData);

            RequestBytes = byteList.ToArray();
        }

        internal void CreateRequestDataForTelegram(byte[] subaddress, VvoStack.VvoCmd vvoCmd)
        {
            List<byte> byteList = new List<byte>();
            byteList.Add(0);                // Device address
            byteList.Add(0);                // Device address
            byteList.Add(0);                // Device address
            byteList.Add(0);                // Device address

            byteList.Add(1);                // VVO / Protocol version
            byteList.Add((byte)vvoCmd);     // Function code

            // Placeholder, overwritten below once the full body is known.
            byteList.Add(0);                // LEN 
            byteList.Add((byte)subaddress.Length);     // Subaddress-Size
            if (subaddress.Length > 0)
                byteList.AddRange(subaddress);

            byteList.Add((byte)Items.Count);   // number of parameter in telegram
            foreach (VvoParameterStruct tp in Items)
                byteList.AddRange(tp.RequestData);
            // Index 6 is LEN; it counts from the function code onward. Example: no subaddress and
            // one item of 3 bytes gives 12 bytes, so LEN is 7.
            byteList[6] = (byte)(byteList.Count - 5);       // Length in protocol

            // Appended after LEN is set, so the CRC covers the final length value.
            byteList.Add(VvoStack.VvoCRC(byteList));        // CRC over whole telegram

            RequestBytes = byteList.ToArray();

        }

        internal void SetErrorCode(int errorCode)
        {
            foreach (VvoParameterStruct tp in Items)
                tp.SetErrorCode(errorCode);
        }

        
        /// <summary>
        /// Each item's slice starts at a length byte that counts itself. For data [3,a,b,2,c], the
        /// first item gets [3,a,b] and the second gets [2,c]. Items beyond the data, or whose
        /// length overruns it, get null.
        /// </summary>
        internal void EvalVvoDataBytes(byte[] responseData, VvoStack.VvoCmd cmd)
        {
            int indexPos = 0;
            foreach (VvoParameterStruct tp in Items)
            {
                byte[] respContent = null;

                if (indexPos < responseData.Length)
                {
                    int len = responseData[indexPos];
                    if (indexPos + len <= responseData.Length)
                        respContent = Runtime.DtmLibrary.ByteArray.Copy(responseData, indexPos, len);
                    indexPos += len;
                }

                tp.EvalResponseBytes(respContent);
            }
        }

        /// <summary>
        /// Byte 1 holds the length, which must be at least 4 and must fit in the array. The payload
        /// is length-1 bytes from index 2, so a length of 6 copies indices 2 through 6. On any
        /// failure, vvoData stays null.
        /// </summary>
        public static bool CheckCrcAndLength(byte[] responseTelegram, out byte[] vvoData)
        {
            vvoData = null;

            if (responseTelegram == null || responseTelegram.Length < 5)
                return false;

            byte length = responseTelegram[1];
            if (length < 4 || length + 1 > responseTelegram.Length)
                return false;

            // check CRC
            if (!VvoStack.CheckVvoCRC(responseTelegram))
                return false;

            vvoData = new byte[length - 1];
            for (int i=0; i < vvoData.Length; i++)
            {
                vvoData[i] = responseTelegram[i + 2];
            }

            return true;
        }
        
        /// <summary>
        /// Matches only when the first two payload bytes are 2 and 141; payloads shorter than two
        /// bytes never match.
        /// </summary>
        internal bool IsVvoState141(byte[] vvoData)
        {
            if (vvoData.Length >= 2)
            {
                if (vvoData[0] == 2 && vvoData[1] == 141)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Same two-byte check, accepting 2,139 or 2,137.
        /// </summary>
        internal bool IsVvoStateFrameError(byte[] vvoData)
        {
            if (vvoData.Length >= 2)
            {
                if ( (vvoData[0] == 2 && vvoData[1] == 139) || (vvoData[0] == 2 && vvoData[1] == 137))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Accepts 142 as the second byte when the first is either 2 or 3.
        /// </summary>
        internal bool IsVvoState142(byte[] vvoData)
        {
            if (vvoData.Length >= 2)
            {
                if ((vvoData[0] == 2 && vvoData[1] == 142) || (vvoData[0] == 3 && vvoData[1] == 142))
                    return true;
            }
            return false;
        }

    }


}
