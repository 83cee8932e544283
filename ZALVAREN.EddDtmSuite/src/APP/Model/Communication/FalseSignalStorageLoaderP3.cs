/*
 * Moves false-signal curve data between the application and a device over VvoStack in fixed-size
 * numbered packets. It either reads the data into a hex string or writes a stored hex blob. Run
 * writes a request with a random session id and polls the device status until it reports a read or
 * write state. It then transfers the packets and ends with a finish message that carries the same
 * id. SetPacketPointer and TerminateRequest reuse that id, and SendProgress reports steps through
 * OnProgress. Run returns true only when every packet went through, or when a write was asked for
 * with an empty blob.
 */
using ModelLibrary.Communication;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.APP.Model.CommunicationActionStatus;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    class FalseSignalStorageLoaderP3 : CommunicationFunctionBase
    {
        /// <summary>
        /// Total packet size sent in the request; each packet's data field is packetLen - 2 bytes,
        /// which is 98 for the 100 that Run sets.
        /// </summary>
        int packetLen;
        /// <summary>
        /// Session id drawn in Run and sent with the request, with every packet-pointer write and
        /// with the finish message.
        /// </summary>
        ushort guiId;
        ushort timeout;

        Dictionary<string, string> pn;
        deviceFamilyTypes deviceFamily;
        /// <summary>
        /// True writes the FalseEchoCurveBlob variable to the device; false reads from the device
        /// into element 0 of the string array passed to Run.
        /// </summary>
        public bool WriteData { get; set; }

        private enum deviceFamilyTypes { Puls, Flex, Fmcw }

        /// <summary>
        /// Blocks the calling thread through its Task.Delay(...).Wait() pauses. On the read path
        /// data must be a string array with at least one element; the write path does not touch
        /// data.
        /// </summary>
        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            CommunicationActionStatus status;
            // The upper bound of Random.Next is exclusive, so the id is 1 to 65534: never 0 and
            // always within ushort.
            guiId = (ushort)(new System.Random()).Next(1, 65535);
            timeout = 10;
            packetLen = 100;
            // Limits the request retries below. The write loop goes on using this same object, so
            // until its first successful packet the time already spent here counts against it.
            TimeoutCheck toret = new TimeoutCheck(60);
            List<byte> falseSignalShot = new List<byte>();
            
            // Writing an empty blob ends at once with success, before any request reaches the
            // device.
            if ((WriteData && ByteArray.HexToBytes(DevData.GetVariable("FalseEchoCurveBlob").ValueStr).Length == 0)) return true;

            Transaction t = TransactionList.Items.GetItemByName("FalseSignalDataPacket");
            // Sizes the second field of the named packet transaction to the 98-byte data part
            // before any packet traffic starts.
            t.Content[1].ArrayLength = packetLen - 2;
            t.Content[1].DataType = VvoTransaction.VVODataTypes.ByteArray;

            if (OnProgress != null)
            {
                SendProgress(1, true);
            }

            bool halt = false;
            bool checkReady = false;
            // The action item's own status decides the outcome. OK accepts the session, and a data
            // type or value fault is retried after a second. Any other item status, or a failed
            // write, stops the loop with halt false. Retries also end when the 60-second window
            // runs out or on a cancel.
            do
            {
                List<VvoDataItem> gs = new List<VvoDataItem>();

                // Action 1 is sent for writing and 2 for reading.
                gs.Add(new VvoDataItemInt("FalseSignalDataRequest_Action") { Value = (WriteData ? 1 : 2) });
                gs.Add(new VvoDataItemInt("FalseSignalDataRequest_PacketSize") { Value = packetLen });
                gs.Add(new VvoDataItemInt("FalseSignalDataRequest_GUI_Id") { Value = guiId });
                gs.Add(new VvoDataItemInt("FalseSignalDataRequest_Timeout") { Value = timeout });

                status = this.VvoStack.Write(gs, this.Subaddress, cancelActivity.Token, null);

                if (status.Status == CommunicationActionStatus.StatusValue.Ok)
                {
                    if (gs[0].VvoStatus == VvoDataItem.VvoStatusValues.Ok)
                    {
                        halt = true;
                        checkReady = true;
                    }
                    else if ((gs[0].VvoStatus == VvoDataItem.VvoStatusValues.ProcessDataTypeFault) || (gs[0].VvoStatus == VvoDataItem.VvoStatusValues.ProcessDataValueFault))
                    {
                        Task.Delay(1000).Wait();
                    }
                    else
                    {
                        checkReady = true;
                    }
                }
                else
                {
                    checkReady = true;
                }
            } while (!toret.TimeOver && !checkReady && !cancelActivity.IsCancellationRequested);

            // Returns false without sending the finish message.
            if (cancelActivity.IsCancellationRequested || !halt)
            {
                return false;
            }

            SendProgress(5);
            Task.Delay(500).Wait();

            halt = false;
            checkReady = false;
            // Status poll: fssReady polls again at once, and fssRead or fssWrite go on with halt
            // true. Any other state, a failed item read or a failed stack call stops with halt
            // false. Only a state change, an error or a cancel ends the loop.
            do
            {
                VvoDataItemInt vvoIdOut = new VvoDataItemInt("FalseSignalDataRequestStatus_GUI_Id");
                VvoDataItemInt vvoStateOut = new VvoDataItemInt("FalseSignalDataRequestStatus_Status");

                status = this.VvoStack.Read(new List<VvoDataItem>() { vvoIdOut, vvoStateOut }, this.Subaddress, cancelActivity.Token);
                if (status.Status == StatusValue.Ok)
                {
                    if (vvoStateOut.VvoStatus == VvoDataItem.VvoStatusValues.Ok)
                    {
                        switch ((FssStatus)vvoStateOut.Value)
                        {
                            case FssStatus.fssReady:
                                break;
                            case FssStatus.fssRead:
                            case FssStatus.fssWrite:
                                halt = true;
                                checkReady = true;
                                break;
                            default:
                                halt = false;
                                checkReady = true;
                                break;
                        }
                    }
                    else
                    {
                        checkReady = true;
                    }
                }
                else
                {
                    checkReady = true;
                }
            } while (!checkReady && !cancelActivity.IsCancellationRequested);

            // After a cancel, the finish message goes out only if the device reached a transfer
            // state or the poll was still waiting; a cancel after an error falls through to the
            // check below.
            if (cancelActivity.IsCancellationRequested)
            {
                if (halt || !checkReady)
                {
                    TerminateRequest(guiId);
                    SendProgress(-1, false);
                    return false;
                }
            }

            SendProgress(10);

            // An unexpected state or a failed status read returns here without the finish message.
            if (!halt)
            {
                return false;
            }

            if (!WriteData)
            {

                // get package count

                VvoDataItemInt vvoPackCount = new VvoDataItemInt("FalseSignalDataPacketCount_PacketCount");

                // A communication error stops here. A count that was not read finishes the session
                // and stops.
                status = this.VvoStack.Read(vvoPackCount, this.Subaddress, cancelActivity.Token);
                if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                {
                    return false;
                }
                else if (cancelActivity.IsCancellationRequested)
                {
                    TerminateRequest(guiId);
                    SendProgress(-1, false);
                    return false;
                }
                else if (vvoPackCount.VvoStatus != VvoDataItem.VvoStatusValues.Ok || vvoPackCount.Value <= 0)
                {
                    // A count of zero or less is handled like a count that could not be read.
                    TerminateRequest(guiId);
                    SendProgress(-1, false);
                    return false;
                }
                else
                {
                    // read packages
                    halt = false;
                    checkReady = false;
                    int packNo = 0;
                    // Each read fetches a packet number and its data together. A matching number
                    // appends the data and advances packNo, while a mismatch repositions the
                    // device pointer and reads again. A bad number status or a cancel ends the
                    // loop with halt false, and a communication error returns at once.
                    do
                    {
                        VvoDataItemInt vvoPackNumber = new VvoDataItemInt("FalseSignalDataPacket_PacketNumber");
                        VvoDataItemByteArray vvoPackData = new VvoDataItemByteArray("FalseSignalDataPacket_Data");
                        status = this.VvoStack.Read(new VvoDataItem[] { vvoPackNumber, vvoPackData }, this.Subaddress, cancelActivity.Token);
                        if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                        {
                            return false;
                        }
                        else
                        {
                            if (vvoPackNumber.VvoStatus == VvoDataItem.VvoStatusValues.Ok)
                            {
                                if (vvoPackNumber.Value == packNo)
                                {
                                   
                                    // Progress runs from 10 up to just under 100: with 4 packets,
                                    // packet 2 reports 10 + 180 / 4 = 55.
                                    SendProgress(10 + ((packNo * 90) / vvoPackCount.Value));
                                    falseSignalShot.AddRange(vvoPackData.Value);
                                    packNo++;
                                    if (packNo >= vvoPackCount.Value)
                                    {
                                        checkReady = true;
                                        halt = true;
                                    }
                                }

                                else
                                {
                                    // The device sent a different packet than expected: up to 3
                                    // pointer writes ask for packNo again, then the loop reads the
                                    // next packet with packNo unchanged.
                                    bool retOk = false;
                                    int cnt = 3;
                                    do
                                    {
                                        retOk = SetPacketPointer(packNo, guiId, cancelActivity);
                                        if (retOk)
                                        {
                                            break;
                                        };
                                    } while (--cnt > 0);
                                }
                            }
                            else
                            {
                                checkReady = true;
                                halt = false;
                            }

                            if (cancelActivity.IsCancellationRequested)
                            {
                                checkReady = true;
                                halt = false;
                            }
                        }
                    } while (!checkReady);

                    // Three bytes or fewer leave data[0] as it was, while Run can still return
                    // true.
                    if (falseSignalShot.Count > 3)
                    {

                        byte[] dataUncompressed = falseSignalShot.ToArray();
                        // Bytes 1 and 2 give the payload length, and the hex string is built with
                        // that length plus 3, covering the leading byte and the two length bytes.
                        // For example, a length of 150 from two 98-byte packets converts 153 of
                        // the 196 bytes and drops the padding.
                        int txlenOut = (int)ByteArray.BytesToLongVVO2(dataUncompressed, 1, 2, false);
                        ((string[])data)[0] = ByteArray.BytesToHex(dataUncompressed, txlenOut + 3);
                    }

                }
            }

            if (WriteData)
            {
                byte[] dataCompressed = ByteArray.HexToBytes(DevData.GetVariable("FalseEchoCurveBlob").ValueStr);
                byte[] data2Blocks;
                int count = 0;
                // This always adds one packet, so a length that is an exact multiple of the data
                // field size sends one all-zero packet at the end. Each packet's data is
                // zero-padded to packetLen - 2 bytes.
                int packets = (dataCompressed.Length / (packetLen - 2)) + 1;
                List<byte[]> list = new List<byte[]>();
                int datPtr;
                // A 200-byte blob gives 200 / 98 + 1 = 3 packets: two full ones and one holding 4
                // data bytes and 94 zero bytes.
                for (int i = 0; i < packets; i++)
                {
                    data2Blocks = new byte[packetLen - 2];
                    for (int j = 0; j < packetLen - 2; j++)
                    {
                        if (count < dataCompressed.Length)
                        {
                            data2Blocks[j] = dataCompressed[count++];
                        }
                        else
                        {
                            data2Blocks[j] = 0;
                        }
                    }
                    list.Add(data2Blocks);
                }
                // send packets
                checkReady = false;

                // Sends the packets in order and moves on only after an OK. A failed write is
                // repeated a second later until 60 seconds pass without any success, and each
                // success restarts that 60-second window; a cancel stops it.
                datPtr = 0;
                do
                {
                    // The packet number is the index into list, starting at 0, so packets go out
                    // in order as 0, 1, 2 and so on.
                    VvoDataItemInt vvoPackNumber = new VvoDataItemInt("FalseSignalDataPacket_PacketNumber") { Value = datPtr };
                    VvoDataItemByteArray vvoPackData = new VvoDataItemByteArray("FalseSignalDataPacket_Data") { Value = list[datPtr] };
                    status = this.VvoStack.Write(new List<VvoDataItem> { vvoPackNumber, vvoPackData }, this.Subaddress, cancelActivity.Token, null);
                    if (status.Status == CommunicationActionStatus.StatusValue.Ok)
                    {
                        if (datPtr + 1 >= packets)
                        {
                            checkReady = true;
                            halt = true;
                        }
                        else
                        {
                            datPtr++;
                        }
                        toret = new TimeoutCheck(60);
                    }
                    else if (toret.TimeOver)
                        {
                            checkReady = true;
                            halt = false;
                        }
                    else if (!cancelActivity.IsCancellationRequested)
                    {
                        Task.Delay(1000).Wait();
                    }

                    if (cancelActivity.IsCancellationRequested)
                    {
                        checkReady = true;
                        halt = false;
                    }
                } while (!checkReady);
            }

            // Both paths end here unless they returned earlier, also after a cancel or a timeout
            // inside a packet loop. The finish message is sent, progress -1 goes out with
            // ShowProgress false, and halt tells whether all packets went through.
            TerminateRequest(guiId);
            SendProgress(-1, false);

            return halt;
        }

        /// <summary>
        /// Does nothing when no OnProgress handler is set; every report carries the source
        /// EchoCurveLoader.
        /// </summary>
        private void SendProgress(int percent, bool? showProgress = null)
        {
            if (OnProgress != null)
            {
                OnProgress.Invoke(new ProgressInformation(percent) { Source = "EchoCurveLoader", ShowProgress = showProgress });
            }
        }

        /// <summary>
        /// Asks the device to send packet packetNo next for this session. True means only that the
        /// stack call returned Ok; the items' own statuses are not checked.
        /// </summary>
        private bool SetPacketPointer(int packetNo, ushort guiId, CancellationTokenSource cancelActivity)
        {
            CommunicationActionStatus status;
            status = this.VvoStack.Write(new List<VvoDataItem>() { 
                new VvoDataItemInt("FalseSignalDataPacketPointer_GUI_Id") { Value = guiId },
                new VvoDataItemInt("FalseSignalDataPacketPointer_PacketNumber") { Value = packetNo }
            }, this.Subaddress, cancelActivity.Token, null);

            return status.Status == CommunicationActionStatus.StatusValue.Ok;
        }

        /// <summary>
        /// Uses a new token that is never cancelled, so the finish message still goes out after the
        /// caller's token was cancelled; the write result is not checked.
        /// </summary>
        private void TerminateRequest(ushort guiId)
        {
            CommunicationActionStatus status;
            status = this.VvoStack.Write(new List<VvoDataItem>() {
                new VvoDataItemInt("FalseSignalDataTransmissionFinished_GUI_Id") { Value = guiId }
            }, this.Subaddress, new CancellationTokenSource().Token, null);
        }

    }
}
