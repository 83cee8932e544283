using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The VVO protocol stack: finds the transaction of each data item in the device description,
    /// packs the items into telegrams no longer than the VVO length, sends them through the
    /// Bluetooth adapter and puts the answers back into the items.
    /// </summary>
    public class VvoStack : IVvoCommunication
    {
        /// <summary>
        /// Function codes: upload reads from the device, download writes to it.
        /// </summary>
        public enum VvoCmd : byte
        {
            upload = 1,
            download = 2
        }

        /// <summary>
        /// Status given to an item whose name no transaction of the device description carries.
        /// </summary>
        public const int StatusUnknownParameter = 0x80;

        /// <summary>
        /// Status given to the items of a telegram that got no valid answer.
        /// </summary>
        public const int StatusNoResponse = 0x87;

        private const int DefaultRetryAttempts = 3;
        private const int HeaderLength = 4 + 1 + 1 + 1 + 1 + 1;
        private const int BusyDelayMs = 100;

        private int _maxVvoLen = 250;
        private volatile bool _sleeping;

        public IBluetoothAdapter BluetoothAdapter { get; set; }
        public DeviceDataModel DeviceModel { get; set; }
        public Action<ProgressInformation> ProgressCallback { get; set; }
        public Func<string, int, string, byte> EvaluateVvoIndexFromVariableReference { get; set; }
        public Func<string, string, int, VvoDataItem> GetVvoItemFromVariable { get; set; }

        public string DtmId { get; private set; }

        public bool SetDeviceType(string DtmId)
        {
            this.DtmId = DtmId;
            return !string.IsNullOrEmpty(DtmId);
        }

        public void SetMaxVvoLen(int maxVvoLen)
        {
            // The length byte of a telegram limits it to 255 bytes.
            _maxVvoLen = Math.Max(HeaderLength + 8, Math.Min(255, maxVvoLen));
        }

        /// <summary>
        /// While the app sleeps, no telegram is sent; requests end with a communication error.
        /// </summary>
        public void AppSleep()
        {
            _sleeping = true;
        }

        public void AppResume()
        {
            _sleeping = false;
        }

        public virtual CommunicationActionStatus Read(VvoDataItem item, byte[] subaddress, CancellationToken cancel, int? retryAttempts = null, Action<ProgressInformation> progressCallback = null)
        {
            return Read(new[] { item }, subaddress, cancel, retryAttempts, progressCallback);
        }

        public virtual CommunicationActionStatus Read(IEnumerable<VvoDataItem> items, byte[] subaddress, CancellationToken cancel, int? retryAttempts = null, Action<ProgressInformation> progressCallback = null)
        {
            return Communicate(VvoCmd.upload, items, subaddress, cancel, retryAttempts ?? DefaultRetryAttempts, progressCallback);
        }

        public virtual CommunicationActionStatus Write(IEnumerable<VvoDataItem> items, byte[] subaddress, CancellationToken cancel, Action<ProgressInformation> progressCallback = null)
        {
            return Communicate(VvoCmd.download, items, subaddress, cancel, DefaultRetryAttempts, progressCallback);
        }

        /// <summary>
        /// Sums the item states: a communication error wins, then any item with a status other
        /// than 0.
        /// </summary>
        protected static CommunicationActionStatus CreateStatus(bool communicationError, IEnumerable<VvoDataItem> items)
        {
            var result = new CommunicationActionStatus
            {
                Status = communicationError ? CommunicationActionStatus.StatusValue.CommunicationError : CommunicationActionStatus.StatusValue.Ok
            };
            result.SetCummulativeVvoStatus(items.Any(i => i != null && i.VvoStatus != 0)
                ? CommunicationActionStatus.VvoStatusSum.ParameterStatus
                : CommunicationActionStatus.VvoStatusSum.Ok);
            return result;
        }

        private CommunicationActionStatus Communicate(VvoCmd cmd, IEnumerable<VvoDataItem> items, byte[] subaddress, CancellationToken cancel, int attempts, Action<ProgressInformation> progressCallback)
        {
            var itemList = items.Where(i => i != null).ToList();
            subaddress = subaddress ?? new byte[0];
            foreach (var item in itemList)
                item.VvoStatus = 0;

            var separateStructs = new HashSet<VvoParameterStruct>();
            var structs = CreateParameterStructs(cmd, itemList, separateStructs);
            var telegrams = PackTelegrams(structs, separateStructs, subaddress, cmd);

            bool communicationError = false;
            int done = 0;
            foreach (var telegram in telegrams)
            {
                if (cancel.IsCancellationRequested || _sleeping || BluetoothAdapter == null)
                {
                    telegram.SetErrorCode(StatusNoResponse);
                    communicationError = true;
                    continue;
                }

                if (!Transfer(telegram, cmd, cancel, Math.Max(1, attempts)))
                {
                    telegram.SetErrorCode(StatusNoResponse);
                    communicationError = true;
                }

                done++;
                (progressCallback ?? ProgressCallback)?.Invoke(new ProgressInformation(done, telegrams.Count));
            }

            return CreateStatus(communicationError, itemList);
        }

        /// <summary>
        /// Sends one telegram until a valid answer arrives; a busy or frame error answer is sent
        /// again, as is a missing one, up to the given number of attempts.
        /// </summary>
        private bool Transfer(VvoTelegramData telegram, VvoCmd cmd, CancellationToken cancel, int attempts)
        {
            for (int attempt = 0; attempt < attempts && !cancel.IsCancellationRequested; attempt++)
            {
                byte[] response;
                var state = BluetoothAdapter.Communicate(telegram.RequestBytes, out response);
                if (state == CommunicationExecutionResultState.NoConnection)
                    return false;
                if (state != CommunicationExecutionResultState.Ok)
                    continue;

                byte[] vvoData;
                if (!VvoTelegramData.CheckCrcAndLength(response, out vvoData))
                    continue;

                if (telegram.IsVvoState141(vvoData) || telegram.IsVvoState142(vvoData) || telegram.IsVvoStateFrameError(vvoData))
                {
                    cancel.WaitHandle.WaitOne(BusyDelayMs);
                    continue;
                }

                telegram.EvalVvoDataBytes(vvoData, cmd);
                return true;
            }
            return false;
        }

        /// <summary>
        /// One struct per transaction, block and item number; the items that share one are
        /// decoded from the same answer. Contents of the transaction that were not asked for are
        /// taken from the device variables when a provider is set.
        /// </summary>
        private List<VvoParameterStruct> CreateParameterStructs(VvoCmd cmd, List<VvoDataItem> items, HashSet<VvoParameterStruct> separateStructs)
        {
            var result = new List<VvoParameterStruct>();
            var byKey = new Dictionary<string, VvoParameterStruct>();
            Transactions transactions = DeviceModel?.TransactionList;

            foreach (var item in items)
            {
                Transaction transaction = transactions?.GetItemForContent(item.Id);
                if (transaction == null || transaction.Content == null || transaction.Content.Length == 0)
                {
                    item.VvoStatus = StatusUnknownParameter;
                    continue;
                }

                string key = transaction.Name + "|" + item.BlockType + "|" + item.BlockNo + "|" + item.ItemNo;
                VvoParameterStruct parameterStruct;
                if (byKey.TryGetValue(key, out parameterStruct))
                {
                    var content = parameterStruct.Items.FirstOrDefault(c => c.Data == null && IsContentOf(c.TransactionContent, item.Id));
                    if (content != null)
                        content.Data = item;
                    continue;
                }

                if (transaction is VvoG3Transaction g3Transaction)
                    parameterStruct = new VvoParameterStructVvo3(g3Transaction);
                else if (transaction is VvoTransaction vvoTransaction)
                    parameterStruct = new VvoParameterStructVvo1or2(vvoTransaction, EvaluateVvoIndexFromVariableReference, item.BlockNo, item.ItemNo, item.BlockType);
                else
                {
                    item.VvoStatus = StatusUnknownParameter;
                    continue;
                }

                parameterStruct.Items = transaction.Content
                    .Select(c => new VvoStructContent
                    {
                        TransactionContent = c,
                        Data = IsContentOf(c, item.Id) ? item : GetVvoItemFromVariable?.Invoke(BaseName(c.ParameterName), item.BlockType, item.BlockNo)
                    })
                    .ToArray();

                // A write needs a value for every content of the transaction.
                if (cmd == VvoCmd.download && parameterStruct.Items.Any(c => c.Data == null))
                {
                    item.VvoStatus = StatusUnknownParameter;
                    continue;
                }

                byKey.Add(key, parameterStruct);
                result.Add(parameterStruct);
                if ((transaction as VvoG3Transaction)?.CommunicateSeparately == true)
                    separateStructs.Add(parameterStruct);
            }

            foreach (var parameterStruct in result)
                parameterStruct.CreateRequestData(cmd);
            return result;
        }

        private static string BaseName(string parameterName)
        {
            int bracket = (parameterName ?? "").IndexOf('[');
            return bracket > 0 ? parameterName.Substring(0, bracket) : parameterName;
        }

        private static bool IsContentOf(TransactionContent content, string id)
        {
            return content.ParameterName == id || BaseName(content.ParameterName) == id;
        }

        /// <summary>
        /// Fills telegrams in order until the next request or its expected answer would make one
        /// longer than the VVO length; a struct that alone is too long still gets a telegram, and
        /// one of a transaction sent separately gets one of its own.
        /// </summary>
        private List<VvoTelegramData> PackTelegrams(List<VvoParameterStruct> structs, HashSet<VvoParameterStruct> separateStructs, byte[] subaddress, VvoCmd cmd)
        {
            var telegrams = new List<VvoTelegramData>();
            var current = new VvoTelegramData();
            int requestLength = HeaderLength + subaddress.Length + 1;
            int responseLength = 3;
            bool currentIsSeparate = false;
            foreach (var parameterStruct in structs)
            {
                bool separate = separateStructs.Contains(parameterStruct);
                bool tooLong = requestLength + parameterStruct.RequestData.Length > _maxVvoLen
                               || responseLength + parameterStruct.ExpectedMaxResponseLen > _maxVvoLen;
                if (current.Items.Count > 0 && (tooLong || separate || currentIsSeparate || current.Items.Count == byte.MaxValue))
                {
                    telegrams.Add(current);
                    current = new VvoTelegramData();
                    requestLength = HeaderLength + subaddress.Length + 1;
                    responseLength = 3;
                }
                current.Items.Add(parameterStruct);
                currentIsSeparate = separate;
                requestLength += parameterStruct.RequestData.Length;
                responseLength += parameterStruct.ExpectedMaxResponseLen;
            }
            if (current.Items.Count > 0)
                telegrams.Add(current);

            foreach (var telegram in telegrams)
                telegram.CreateRequestDataForTelegram(subaddress, cmd);
            return telegrams;
        }

        /// <summary>
        /// CRC-8 (polynomial 0x07, start value 0) over the given bytes.
        /// </summary>
        public static byte VvoCRC(IList<byte> bytes)
        {
            byte crc = 0;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (byte)((crc & 0x80) != 0 ? (crc << 1) ^ 0x07 : crc << 1);
            }
            return crc;
        }

        /// <summary>
        /// True when the last byte of the telegram is the CRC of all bytes before it.
        /// </summary>
        public static bool CheckVvoCRC(byte[] telegram)
        {
            if (telegram == null || telegram.Length < 2)
                return false;
            return VvoCRC(new ArraySegment<byte>(telegram, 0, telegram.Length - 1)) == telegram[telegram.Length - 1];
        }
    }
}
