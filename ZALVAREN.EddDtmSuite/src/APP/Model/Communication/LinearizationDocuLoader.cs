/*
 * Moves a byte block between the host and the device's persistent storage partition as a
 * packet-based request, in either direction. Run first checks, for a read, whether the partition
 * holds data. It then registers a request tagged with a random id and polls its status until the
 * device has prepared it. After that it either reads packets in order into the caller's list, or
 * splits the list into fixed-size packets and writes them. SetPacketPointer repositions the
 * device's packet pointer when a read returns the wrong packet, TerminateRequest closes the
 * request under the same id, and SendProgress reports 1, 5, 10, per-packet values and finally -1.
 */
using ModelLibrary;
using ModelLibrary.Communication;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    /// <summary>
    /// Run is the only entry point; its data argument is a LinearizationData whose Action picks the
    /// direction and whose Data list is the source for a write and the target that read packets are
    /// appended to.
    /// </summary>
    class LinearizationDocuLoader : CommunicationFunctionBase
    {
        /// <summary>
        /// Carries the direction and the byte buffer into Run; Data must be non-null for both
        /// directions, because Run returns false on a null list.
        /// </summary>
        public class LinearizationData
        {
            public enum Actions { read, write }

            public Actions Action { get; set; }

            public List<byte> Data { get; set; }
        }

        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            LinearizationData dataObj = data as LinearizationData;
            List<byte> content = dataObj.Data;

            // A null buffer or an already cancelled token stops the run before any device traffic
            // and before any progress is sent.
            if (content == null || cancelActivity.IsCancellationRequested)
                return false;

            Random rnd = new Random();
            // Random.Next excludes its upper bound, so the id lies in 1..65534; the same id goes
            // into the request, the status read, pointer writes and the termination of this one
            // transfer.
            ushort guiId = (ushort)rnd.Next(1, UInt16.MaxValue);
            int timeout = 10; // in sek.

            int packetSize = 30;

            // Devices with integrated BLE get 128-byte packets instead of 30; the same size goes
            // into the start request, the transaction layout and the split of write data.
            if (DeviceDataModel.DeviceModel.IsDeviceWithIntegratedBle)
            {
                packetSize = 128;
            }


            // Bounds only the retry loop of the start request below; the status poll and the
            // packet loops later on do not check it.
            TimeoutCheck timeCheck = new TimeoutCheck(60);
            var transaction = TransactionList.GetItemForContent("PersistentStorageDTMPartitionPacket_PacketNumber");
            if (transaction == null)
            {
                return false;
            }

            // Sets the array length of the packet transaction's second content entry to the chosen
            // packet size; if the transaction list has no such transaction, the run returns false
            // before any request is sent.
            transaction.Content[1].ArrayLength = packetSize;

            bool actionDone = false; // done when exact one of the actions "read/write partition", "getting packet count", "reading packet", "writing packet" has been executed successfully
            bool actionOk = false; // ok when irrespective of actionDone: no timeout and/or cancel and/or comumnication-error appeared and/or package has been rejected

            if (OnProgress != null)
                SendProgress(1, true);

            #region Starte Lesung / Schreibung
            bool startPacketRequestOk = false;
            int length = 0;
            List<byte[]> sendDataPackets = new List<byte[]>();

            if (dataObj.Action == LinearizationData.Actions.write)
            {
                // For a write the request length is the byte count of the buffer; an empty buffer
                // counts as success without any request being sent.
                length = dataObj.Data.Count;

                if (content == null || content.Count == 0)
                {
                    return true;
                }
            }
            else // action == lesen
            {
                // pruefen, ob kurve codiert ist
                VvoDataItemInt containsDataItem = new VvoDataItemInt("PersistentStorageDTMPartitionStorageStatus_ContainsData");
                VvoDataItemLong startAddressMaxItem = new VvoDataItemLong("PersistentStorageDTMPartitionStorageStatus_AddressMax");

                List<VvoDataItem> list = new List<VvoDataItem>();
                list.Add(containsDataItem);
                list.Add(startAddressMaxItem);

                // Both status items are read in one call; a ContainsData value of 0 means the
                // partition is empty, which ends the read as a success with nothing appended.
                var res = VvoStack.Read(list, Subaddress, cancelActivity.Token);
                if (res.Status == CommunicationActionStatus.StatusValue.Ok)
                {
                    if (containsDataItem.Value == 0)
                    {
                        SendProgress(-1, false);
                        return true;
                    }
                }
                else
                {
                    // A failed status read hides progress and fails the run.
                    SendProgress(-1, false);
                    return false;
                }

            }

            do
            {
                // The start request carries action code 2 for read and 1 for write, the packet
                // size, the id, the device-side timeout, start address 0 and the length, which
                // stays 0 for a read.
                List<VvoDataItem> pkgRequestList = new List<VvoDataItem>()
                {
                    new VvoDataItemInt("PersistentStorageDTMPartitionRequest_Action")
                    {
                        Value = (dataObj.Action == LinearizationData.Actions.read) ? 2 : 1
                    },
                    new VvoDataItemInt("PersistentStorageDTMPartitionRequest_PacketSize")
                    {
                        Value = packetSize
                    },
                    new VvoDataItemInt ("PersistentStorageDTMPartitionRequest_GUI_Id")
                    {
                        Value = guiId
                    },
                    new VvoDataItemInt("PersistentStorageDTMPartitionRequest_Timeout")
                    {
                        Value = timeout
                    },
                    new VvoDataItemLong("PersistentStorageDTMPartitionRequest_StartAddress")
                    {
                        Value =  0
                    },
                    new VvoDataItemLong("PersistentStorageDTMPartitionRequest_Length")
                    {
                        Value = length
                    }
                };
                var communicationState = VvoStack.Write(pkgRequestList, Subaddress, cancelActivity.Token); // erzeuge read/write packet request

                if (communicationState.Status == CommunicationActionStatus.StatusValue.Ok)
                {
                    // Acceptance is judged by the VvoStatus of the first item, the action code,
                    // not by the other items of the request.
                    if (pkgRequestList[0].VvoStatus == 0) // ok
                    {
                        startPacketRequestOk = true;
                        actionOk = true;
                    }
                    // Busy (Sensor beschaeftigt): 143; Memory Busy: 142 -> wieder versuchen
                    else if ((pkgRequestList[0].VvoStatus == 143) || (pkgRequestList[0].VvoStatus == 142))
                    {
                        // Waits a second before the next attempt; busy answers repeat the request
                        // until the TimeoutCheck expires or the token is cancelled.
                        System.Threading.Tasks.Task.Delay(1000).Wait();
                    }
                    else // pkgRequestList[0].OperationSuccessful == false: Auftrag abgelehnt
                    {
                        actionOk = true; // ==> ausstieg, (aber nicht ausgefuehrt)
                    }
                }
                else
                {
                    // A transport failure also ends the loop, leaving startPacketRequestOk false
                    // so that the run returns false right after it.
                    actionOk = true;
                }


            } while (!timeCheck.TimeOver && !actionOk && !cancelActivity.IsCancellationRequested);

            // The loop can end through acceptance, rejection, a transport failure, cancellation or
            // the TimeoutCheck running out while the device stays busy; only acceptance continues.
            if (cancelActivity.IsCancellationRequested || !startPacketRequestOk) //request was not accepted or action has been cancelled
                return false;
            #endregion


            #region fuehre Aktion aus
            SendProgress(5);
            actionOk = false;
            actionDone = false;

            // den Status (Fertig?) des Packet requests abfragen
            do
            {
                var pkgStatus = new VvoDataItemInt("PersistentStorageDTMPartitionStatus_GUI_Id");
                var pkgState = new VvoDataItemInt("PersistentStorageDTMPartitionStatus_Status");

                List<VvoDataItem> pkgReqStatusList = new List<VvoDataItem>()
                {
                    pkgStatus,
                    pkgState
                };

                // This poll has no time limit: while the device reports state 0 it reads again, so
                // it ends only on a final state, an item or transport error, or cancellation.
                var cs = VvoStack.Read(pkgReqStatusList, Subaddress, cancelActivity.Token);

                if (cs.Status == CommunicationActionStatus.StatusValue.Ok)
                {
                    if (pkgState.VvoStatus == 0) // ok
                    {
                        // States 1 and 2 both count as done and let the transfer proceed; state 3
                        // and any unknown value end the poll with actionDone false.
                        switch (pkgState.Value)
                        {
                            case 0: // request wird noch abgearbeitet -> bitte abwarten
                                break;

                            case 1: // Fertig, kein Fehler
                                actionDone = true;
                                actionOk = true;
                                break;

                            case 2: // Fertig, Fehler. -> aber durch  ignorieren von 'Ungueltige Adresse', kommt das nun als Erfolg durch
                                actionDone = true; 
                                actionOk = true;
                                break;
                            case 3: // Aktion konnte nicht abgeschlossen werden.
                                actionDone = false;
                                actionOk = true;
                                break;

                            default:
                                actionDone = false;
                                actionOk = true;
                                break;
                        }
                    }
                    else // OperationSuccessful == false?
                    {
                        actionOk = true;
                    }
                }
                else
                {
                    actionOk = true;
                }
            } while (!actionOk && !cancelActivity.IsCancellationRequested);

            // falls der Auftrag abgelehnt wurde oder ein Fehler auftrat, kann TerminateRequest weggelassen werden
            if (cancelActivity.IsCancellationRequested && (actionDone || !actionOk))
            {
                // After a cancel, the request is closed only when the device had finished it or
                // the poll was still waiting; a cancel after a rejection or an error falls through
                // and returns false at the actionDone check.
                TerminateRequest(guiId);
                SendProgress(-1, false);
                return false;
            }
            #endregion

            SendProgress(10);
            // Rejection, an item or transport error, state 3 or an unknown state end the run here
            // with false.
            if (!actionDone)
                return false;


            if (dataObj.Action == LinearizationData.Actions.read)
            {
                #region Anzahl der Paktete holen
                VvoDataItemInt packetCountItem = new VvoDataItemInt("PersistentStorageDTMPartitionPacketCount_PacketCount");
                // A communication error aborts the read; a count the device did not give ends the
                // request.
                if (VvoStack.Read(packetCountItem, Subaddress, cancelActivity.Token).Status != CommunicationActionStatus.StatusValue.Ok)
                {
                    return false;
                }

                // The count is both the end condition of the packet loop and the divisor in the
                // progress formula, so zero or a negative value must stop the run before the loop.
                if (cancelActivity.IsCancellationRequested || packetCountItem.VvoStatus != 0 || packetCountItem.Value <= 0)
                {
                    TerminateRequest(guiId);
                    SendProgress(-1, false);
                    return false;
                }

                // jetzt hole Paket fuer Paket die Daten ab
                actionDone = false;
                actionOk = false;

                // Packets are expected strictly in order from 0; readPacketNo is both the next
                // expected number and the count of packets already appended.
                int readPacketNo = 0;
                do
                {
                    var receiveDataItem1 = new VvoDataItemInt("PersistentStorageDTMPartitionPacket_PacketNumber");
                    var receiveDataItem2 = new VvoDataItemByteArray("PersistentStorageDTMPartitionPacket_Data");

                    // Only a CommunicationError aborts here; other statuses fall through to the
                    // item status check below.
                    if (VvoStack.Read(new List<VvoDataItem>() { receiveDataItem1, receiveDataItem2 }, Subaddress, cancelActivity.Token).Status == CommunicationActionStatus.StatusValue.CommunicationError) // lies packet nr
                    {
                        return false;
                    }

                    if (receiveDataItem1.VvoStatus == 0)
                    {
                        if (receiveDataItem1.Value == readPacketNo)
                        {
                            // Progress runs from 10 toward 100 in integer steps; with 4 packets
                            // the values are 10, 32, 55 and 77.
                            SendProgress(10 + readPacketNo * 90 / packetCountItem.Value);

                            // Bytes are appended to the caller's list, so a read delivers its
                            // result through LinearizationData.Data.
                            content.AddRange(receiveDataItem2.Value);
                            readPacketNo++;

                            if (readPacketNo >= packetCountItem.Value)
                            {
                                actionDone = true;
                                actionOk = true;
                            }
                        }
                        else // falsches packet wurde automatisch am Sensor angefordert
                        {
                            // When the device returned another packet number, the pointer is set
                            // back to the expected packet with up to 3 write attempts; the outer
                            // loop then reads again, whatever the outcome.
                            bool packetRead = false;
                            int tries = 3;
                            do
                            {
                                packetRead = SetPacketPointer(readPacketNo, guiId, cancelActivity);
                                tries--;
                            } while (!packetRead && tries > 0);
                        }
                    }
                    else // irgend ein Fehler bei der Packetnummer: kann aber auch auf Rechenzeit zurueckzufuehren sein
                    {
                        // A packet-number item error ends the read as not done.
                        actionDone = false;
                        actionOk = true;
                    }

                    // Cancellation is checked after each packet and ends the loop as not done; the
                    // request is still closed after the branch.
                    if (cancelActivity.IsCancellationRequested)
                    {
                        actionDone = false;
                        actionOk = true;
                    }


                } while (!actionOk);
                #endregion
            }
            else
            {
                #region schreibe die daten in kleinere packets
                // Example: 65 bytes with 30-byte packets give 65 % 30 = 5, so 65 / 30 + 1 = 3
                // packets.
                length = content.Count;

                int index = 0;
                int packetCount;
                if (length % packetSize == 0)
                {
                    packetCount = dataObj.Data.Count / packetSize;
                }
                else
                {
                    packetCount = dataObj.Data.Count / packetSize + 1;
                }

                for (int packet = 0; packet < packetCount; packet++)
                {
                    byte[] data1 = new byte[packetSize];
                    // Bytes past the end of the buffer are filled with 0, so every packet is
                    // packetSize long; the third packet in the example carries 5 data bytes and 25
                    // zeros.
                    for (int i = 0; i < packetSize; i++)
                    {
                        if (index < content.Count)
                            data1[i] = content[index++];
                        else
                            data1[i] = 0;
                    }
                    sendDataPackets.Add(data1);
                }


                int packetNoToTransfer = 0;
                actionDone = false;
                actionOk = false;

                do
                {
                    // Each packet goes out with its number, counted from 0, in the same write as
                    // its bytes.
                    var item1 = new VvoDataItemInt("PersistentStorageDTMPartitionPacket_PacketNumber")
                    {
                        Value = packetNoToTransfer
                    };

                    var item2 = new VvoDataItemByteArray("PersistentStorageDTMPartitionPacket_Data")
                    {
                        Value = sendDataPackets[packetNoToTransfer]
                    };
                    // Only a CommunicationError stops the transfer; the device's per-item status
                    // is not checked here.
                    if (VvoStack.Write(new List<VvoDataItem>() { item1, item2 }, Subaddress, cancelActivity.Token).Status == CommunicationActionStatus.StatusValue.CommunicationError)
                    {
                        actionDone = false;
                        actionOk = true;
                    }

                    packetNoToTransfer++;
                    if (cancelActivity.IsCancellationRequested)
                    {
                        actionDone = false;
                        actionOk = true;
                    }

                    // Reaching the last packet without an earlier error or cancel marks the write
                    // as done.
                    if (!actionOk && packetNoToTransfer >= sendDataPackets.Count)
                    {
                        actionDone = true;
                        actionOk = true;
                    }

                } while (!actionOk);

                #endregion
            }

            // Both directions end here by closing the request and hiding progress; success needs
            // the last step done and no cancellation.
            TerminateRequest(guiId);
            SendProgress(-1, false);
            return actionDone && !cancelActivity.IsCancellationRequested;
        }

        /// <summary>
        /// Asks the device to serve packetNo next for the request with this id; returns true only
        /// when the write's transport status is Ok.
        /// </summary>
        private bool SetPacketPointer(int packetNo, ushort guiId, CancellationTokenSource cancelActivity)
        {
            var communicationState = VvoStack.Write(new List<VvoDataItem>()
                    {
                        new VvoDataItemInt("PersistentStorageDTMPartitionPacketPointer_GUI_Id") { Value = guiId },
                        new VvoDataItemInt("PersistentStorageDTMPartitionPacketPointer_PacketNumber") { Value = packetNo }
                    }, Subaddress, cancelActivity.Token);

            return communicationState.Status == CommunicationActionStatus.StatusValue.Ok;
        }

        private void TerminateRequest(ushort guiId)
        {
            List<VvoDataItem> pkgTerminateRequest = new List<VvoDataItem>()
            {
                new VvoDataItemInt("PersistentStorageDTMPartitionTransmissionFinished_GUI_Id")
                {
                    Value = guiId
                }
            };
            // Uses the token of a new source that is never cancelled, so the closing write still
            // goes out after the caller cancelled.
            var cs = VvoStack.Write(pkgTerminateRequest, Subaddress, new CancellationTokenSource().Token);
        }

        /// <summary>
        /// Does nothing when no handler is attached; otherwise it sends the percent, a fixed source
        /// name and the optional visibility flag.
        /// </summary>
        private void SendProgress(int percent, bool? showProgress = null)
        {
            if (OnProgress != null)
            {
                OnProgress(new ProgressInformation(percent)
                {
                    Source = "LinCurveDocuLoader",
                    ShowProgress = showProgress
                });
            }
        }
    }
}
