/*
 * Moves the false echo curve blob in fixed-size packets over a VVO data-redirection session tagged
 * with a random GUI id. With WriteData set it sends FalseEchoCurveBlob to the device; otherwise it
 * reads the blob into data[0] as hex. Run writes a request (action 1 to write, 2 to read) and
 * retries while the device reports busy. It then polls the session status and reads or writes the
 * packets in order. The session is closed with TerminateRequest, and the returned commError flag
 * is true on success.
 */
using ModelLibrary.Communication;
using Zalvaren.App.VvoProtocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
  class FalseSignalStorageManagerP3 : CommunicationFunctionBase
  {
    /// <summary>
    /// Selects the direction of Run: true sends FalseEchoCurveBlob to the device, false reads the
    /// curve into data[0]; set it before calling Run.
    /// </summary>
    public bool WriteData { get; set; }

    /// <summary>
    /// These three fields are reassigned at the start of every Run: 100 data bytes per packet, the
    /// timeout value 60 sent in the request, and a fresh guiId used in every request, pointer and
    /// finish write.
    /// </summary>
    private int packetLen;
    private ushort guiId;
    private ushort timeout;

    enum deviceFamilyTypes
    {
      Puls = 0,
      Flex = 1,
      Fmcw = 2,
    }

    public override bool Run(object data, CancellationTokenSource cancelActivity)
    {
      // Random.Next excludes its upper bound, so the id lies in 1..65534 and is never 0.
      guiId = (ushort)new Random().Next(1, 65535);
      timeout = 60;
      packetLen = 100;

      TimeoutCheck timeoutCheck = new TimeoutCheck(60);
      List<byte> ResultDataL = new List<byte>();
      CommunicationActionStatus cas;

      // A write with an empty blob returns true at once, before any request is sent.
      if (WriteData)
      { // Write data to device
        byte[] FalseSignalData = ByteArray.HexToBytes(DevData.GetVariable("FalseEchoCurveBlob").ValueStr);
        if (FalseSignalData.Length == 0)
        {
          return true;
        }
      }

      // The packet transaction's second content element is sized to packetLen and typed as dstring
      // before any packet is exchanged in either direction.
      ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transaction pack = TransactionList.Items.GetItemByName("FalseSignalDataPacket");
      pack.Content[1].ArrayLength = packetLen;
      pack.Content[1].DataType = VvoTransaction.VVODataTypes.dstring;

      if (OnProgress != null) SendProgress(1, true);
      bool vvoOut1 = false;
      bool commError = false;

      do
      {
        // The requested packet size is packetLen + 2, which is 102, while the data field itself
        // was sized to packetLen above.
        List<VvoDataItem> vvoItems = new List<VvoDataItem>()
        {   new VvoDataItemInt("FalseSignalDataRequest_Action")      { Value = WriteData ? 1 : 2},
            new VvoDataItemInt("FalseSignalDataRequest_PacketSize") { Value = packetLen + 2},
            new VvoDataItemInt("FalseSignalDataRequest_GUI_Id")     { Value = guiId},
            new VvoDataItemInt("FalseSignalDataRequest_Timeout")    { Value = timeout},
        };

        cas = this.VvoStack.Write(vvoItems, this.Subaddress, cancelActivity.Token);


        // Only the first item's status decides the outcome. OK ends the loop as success. Busy or
        // too many requests waits one second and retries until the 60 second timer runs out, and
        // any other status ends the loop as failure.
        if (cas.Status == CommunicationActionStatus.StatusValue.Ok)
        {
          if (vvoItems[0].VvoStatus == (int)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK)
          {
            commError = true;
            vvoOut1 = true;
          }
          else if ((vvoItems[0].VvoStatus == (int)Zalvaren.App.VvoProtocol.Constants.CommunicationError.ERROR_DEVICE_BUSY) ||
                  (vvoItems[0].VvoStatus == (int)Zalvaren.App.VvoProtocol.Constants.CommunicationError.ERROR_TOO_MANY_REQUESTS))
          {
            System.Threading.Tasks.Task.Delay(1000).Wait();
          }
          else
          {
            vvoOut1 = true;
          }
        }
        else
        {
          vvoOut1 = true;
        }

      } while (!timeoutCheck.TimeOver && !vvoOut1 && !cancelActivity.IsCancellationRequested);

      if ((cancelActivity.IsCancellationRequested) || (!commError))
      {
        return false;
      }

      SendProgress(5);

      System.Threading.Tasks.Task.Delay(500).Wait();


      commError = false;
      vvoOut1 = false;
      do
      {
        VvoDataItemInt VvoGuiIdItem = new VvoDataItemInt("FalseSignalDataRequestStatus_GUI_Id");
        VvoDataItemInt VvoStatusItem = new VvoDataItemInt("FalseSignalDataRequestStatus_Status");
        cas = this.VvoStack.Read(new List<VvoDataItem> { VvoGuiIdItem, VvoStatusItem }, this.Subaddress, cancelActivity.Token);

        if (cas.Status == CommunicationActionStatus.StatusValue.Ok)
        {
          if (VvoStatusItem.VvoStatus == (int)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK)
          {
            // Here ACTIVE is accepted together with FINISHED, so the transfer starts while the
            // session still reports active; TERMIANTED, STALLED and unknown states fail.
            switch (VvoStatusItem.Value)
            {
              case (int)Zalvaren.App.VvoProtocol.Constants.DataRedirectionProcessState.FINISHED:
              case (int)Zalvaren.App.VvoProtocol.Constants.DataRedirectionProcessState.ACTIVE:
                {
                  commError = true;
                  vvoOut1 = true;
                  break;
                }
              case (int)Zalvaren.App.VvoProtocol.Constants.DataRedirectionProcessState.IDLE:
                // continue inside the switch jumps to the do-while condition, so IDLE polls again
                // at once with no delay; this loop has no timer, and only cancellation or another
                // state ends it.
                continue;
              case (int)Zalvaren.App.VvoProtocol.Constants.DataRedirectionProcessState.TERMIANTED:
              case (int)Zalvaren.App.VvoProtocol.Constants.DataRedirectionProcessState.STALLED:
              default:
                {
                  commError = false;
                  vvoOut1 = true;
                  break;
                }
            }
          }
          else
          {
            vvoOut1 = true;
          }
        }
        else
        {
          vvoOut1 = true;
        }
      } while (!vvoOut1 && !cancelActivity.IsCancellationRequested);


      // The session is closed here only on a cancel that interrupted polling or came after an
      // accepted status. A cancel after a failed status falls through to the return false below
      // without TerminateRequest.
      if ((cancelActivity.IsCancellationRequested) && (commError || !vvoOut1))
      {
        TerminateRequest(guiId);
        SendProgress(-1, false);
        return false;
      }

      SendProgress(10);
      if (!commError) return false;

      if (!WriteData)
      {
        VvoDataItemInt VvoItem1 = new VvoDataItemInt("FalseSignalDataPacketCount_PacketCount");
        // A communication error returns without closing the session; any other non-Ok status, or a
        // count of 0 or less, closes it and fails.
        cas = this.VvoStack.Read(VvoItem1, this.Subaddress, cancelActivity.Token);
        if (cas.Status == CommunicationActionStatus.StatusValue.CommunicationError)
        {
          return false;
        }

        if ((cas.Status != CommunicationActionStatus.StatusValue.Ok) || (VvoItem1.Value <= 0))
        {
          TerminateRequest(guiId);
          SendProgress(-1, false);
          return false;
        }

        if (cancelActivity.IsCancellationRequested)
        {
          TerminateRequest(guiId);
          SendProgress(-1, false);
          return false;
        }

        commError = false;
        vvoOut1 = false;
        int x = 0;
        do
        {
          VvoDataItemInt VvoItemPacketNumber = new VvoDataItemInt("FalseSignalDataPacket_PacketNumber");
          VvoDataItemByteArray VvoItemValue = new VvoDataItemByteArray("FalseSignalDataPacket_Data");

          if (VvoItemPacketNumber == null || VvoItemValue == null)
          {
            return false;
          }

          cas = this.VvoStack.Read(new List<VvoDataItem> { VvoItemPacketNumber, VvoItemValue }, this.Subaddress, cancelActivity.Token);
          if (cas.Status == CommunicationActionStatus.StatusValue.CommunicationError)
          {
            return false;
          }
          if (VvoItemValue.Value == null)
          {
            return false;
          }

          if (VvoItemPacketNumber.VvoStatus == (int)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK)
          {
            // Packets are accepted only in order: x is both the next expected number and the count
            // received so far. With 4 packets, the progress values sent are 10, 32, 55 and 77.
            if (VvoItemPacketNumber.Value == x)
            {
              SendProgress(10 + ((x * 90) / VvoItem1.Value));
              ResultDataL.AddRange(VvoItemValue.Value);
              ++x;
              if (x >= VvoItem1.Value)
              {
                vvoOut1 = true;
                commError = true;
              }
            }
            else
            {
              // On a packet number other than x, the device pointer is set back to x in up to
              // three write attempts; the loop then reads again whether or not any attempt
              // succeeded.
              bool SetPacketPtr = false;
              int i = 3;
              do
              {
                SetPacketPtr = SetPacketPointer(x, guiId, cancelActivity);
              } while ((!SetPacketPtr) && (--i > 0));
            }
          }
          else
          {
            vvoOut1 = true;
            commError = false;
          }


          if (cancelActivity.IsCancellationRequested)
          {
            vvoOut1 = true;
            commError = false;
          }
        } while (!vvoOut1);

        if (ResultDataL.Count > 3)
        {
          byte[] tmp1 = ResultDataL.ToArray();
          // The blob length is taken from the two bytes at offsets 1 and 2, plus three leading
          // bytes: a length of 40 turns the first 43 received bytes into hex. Nothing is stored
          // when 3 bytes or fewer arrived.
          long length = ByteArray.BytesToLongVVO2(tmp1, 1, 2);
          ((string[])data)[0] = ByteArray.BytesToHex(tmp1, (int)length + 3);
        }
      }

      if (WriteData)
      {
        int cnt = 0;
        byte[] FalseSignalData = ByteArray.HexToBytes(DevData.GetVariable("FalseEchoCurveBlob").ValueStr);

        // divide data into packets
        UInt32 packetCountTotal = ((UInt32)FalseSignalData.Length / (UInt32)packetLen) + 0x01;
        List<byte[]> sets = new List<byte[]>();
        // packetCountTotal is the blob length divided by packetLen, plus one. 250 bytes give 3
        // packets, with the last 50 bytes zero-filled; 200 bytes also give 3 packets, the last
        // being all zeros.
        for (int j = 0; j < packetCountTotal; j++)
        {
          byte[] loadChunk = new byte[packetLen];
          for (int k = 0; k < packetLen; k++)
          {
            if (cnt < FalseSignalData.Length) loadChunk[k] = FalseSignalData[cnt++]; else loadChunk[k] = 0;
          }
          sets.Add(loadChunk);
        }

        // send data packet by packet
        vvoOut1 = false;
        int ptrCount = 0;
        do
        {
          VvoDataItemInt VvoItemPacketNumber = new VvoDataItemInt("FalseSignalDataPacket_PacketNumber") { Value = ptrCount };
          VvoDataItemByteArray VvoItemValue = new VvoDataItemByteArray("FalseSignalDataPacket_Data") { Value = sets[ptrCount] };

          cas = this.VvoStack.Write(new VvoDataItem[] { VvoItemPacketNumber, VvoItemValue }, this.Subaddress, cancelActivity.Token);

          if (cas.Status == CommunicationActionStatus.StatusValue.Ok)
          {
            if ((ptrCount + 1) >= packetCountTotal)
            {
              vvoOut1 = true;
              commError = true;
            }
            else ptrCount++;
            // The timer restarts after every successful write, so the 60 seconds apply to each gap
            // between packets; a failed write is retried once per second until then.
            timeoutCheck = new TimeoutCheck(60);
          }
          else
          {
            if (timeoutCheck.TimeOver)
            {
              vvoOut1 = true;
              commError = false;
            }
            else if (!cancelActivity.IsCancellationRequested)
            {
              System.Threading.Tasks.Task.Delay(1000).Wait();
            }
          }

          if (cancelActivity.IsCancellationRequested)
          {
            vvoOut1 = true;
            commError = false;
          }
        } while (!vvoOut1);
      }
      // Reached after both the read and the write transfer, whether or not they succeeded;
      // progress -1 is sent with ShowProgress false.
      TerminateRequest(guiId);
      SendProgress(-1, false);

      return commError;
    }

    private void SendProgress(int percent, bool? showProgress = null)
    {
      if (OnProgress != null)
      {
        OnProgress(new ProgressInformation(percent) { Source = "EchoCurveLoader", ShowProgress = showProgress });
      }
    }

    /// <summary>
    /// Writes packetNo as the device packet pointer for session guiId; returns true when the
    /// write's overall status is Ok.
    /// </summary>
    private bool SetPacketPointer(int packetNo, ushort guiId, CancellationTokenSource cancelActivity)
    {
      CommunicationActionStatus cas = this.VvoStack.Write(new VvoDataItem[] {
                new VvoDataItemInt("FalseSignalDataPacketPointer_GUI_Id")    { Value = guiId },
                new VvoDataItemInt("FalseSignalDataPacketPointer_PacketNumber")    { Value = packetNo },
            }, this.Subaddress, cancelActivity.Token);

      return cas.Status == CommunicationActionStatus.StatusValue.Ok;
    }

    /// <summary>
    /// Uses a new CancellationTokenSource, so the finish write is still sent after the activity was
    /// cancelled; its status is not checked.
    /// </summary>
    private void TerminateRequest(ushort guiId)
    {
      CommunicationActionStatus cas = this.VvoStack.Write(new VvoDataItem[] {
                new VvoDataItemInt("FalseSignalDataTransmissionFinished_GUI_Id") { Value = guiId },
            }, this.Subaddress, new CancellationTokenSource().Token);
    }
  }
}
