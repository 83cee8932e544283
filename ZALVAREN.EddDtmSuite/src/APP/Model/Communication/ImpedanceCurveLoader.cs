/*
 * Fetches an impedance curve from the device and decodes it into an ImpedanceCurveShot, which is
 * stored in the request's Data. Run writes a request tagged with a random GUI id, retrying while
 * the device is busy. It then polls the session status, reads the packet count, and reads the
 * packets in order, repositioning the device pointer on a mismatch. Only a complete transfer is
 * passed to EvalResultData, which parses a fixed header followed by two-byte curve points.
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
  class ImpedanceCurveLoader : CommunicationFunctionBase
  {

    public ImpedanceCurveLoader()
    {

    }

    /// <summary>
    /// data must be a RequestImpedanceCurvesPoint; anything else, or an already cancelled token,
    /// returns false before any device access. True is returned only when the token is still
    /// uncancelled at the end, and request.Data then holds the decoded curve.
    /// </summary>
    public override bool Run(object data, CancellationTokenSource cancelActivity)
    {
      if (!(data is RequestImpedanceCurvesPoint request) || cancelActivity.IsCancellationRequested)
        return false;

      // The session id lies in 1..65534, packets carry 128 data bytes, and the timeout value sent
      // in the request is 10.
      ushort guiId = (ushort)new Random().Next(1, 65535);
      int timeout = 10;
      int packetLen = 128;

      TimeoutCheck timeoutCheck = new TimeoutCheck(60);
      List<byte> ResultDataL = new List<byte>();
      CommunicationActionStatus cas;

      // The packet transaction is found by its PacketNumber item, and its second content element
      // is sized to packetLen before any packet is read.
      Transaction pack = TransactionList.GetItemForContent("ImpedanceCurvePacketRead_PacketNumber");
      pack.Content[1].ArrayLength = packetLen;

      if (OnProgress != null) SendProgress(1, true);
      bool vvoOut1 = false;
      bool commError = false;

      do
      {
        // CurveSelection is fixed at 1 and XResolution comes from the request; the same resolution
        // later sets the point count and spacing in EvalResultData.
        List<VvoDataItem> vvoItems = new List<VvoDataItem>()
        {
          new VvoDataItemInt("ImpedanceCurveRequest_CurveSelection") { Value = 1},
          new VvoDataItemInt("ImpedanceCurveRequest_XResolution") { Value = (int)request.XResolution},
          new VvoDataItemInt("ImpedanceCurveRequest_PacketSize") { Value = packetLen},
          new VvoDataItemInt("ImpedanceCurveRequest_GUI_Id") { Value = guiId},
          new VvoDataItemInt("ImpedanceCurveRequest_Timeout") { Value = timeout},
        };

        cas = this.VvoStack.Write(vvoItems, this.Subaddress, cancelActivity.Token);


        // Only the first item's status decides: OK accepts, busy or too many requests retries
        // after one second until 60 seconds pass, and anything else fails.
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


      // wait until ready
      commError = false;
      vvoOut1 = false;
      do
      {
        VvoDataItemInt VvoGuiIdItem = new VvoDataItemInt("ImpedanceCurveStatus_GUI_Id");
        VvoDataItemInt VvoStatusItem = new VvoDataItemInt("ImpedanceCurveStatus_Status");
        cas = this.VvoStack.Read(new List<VvoDataItem> { VvoGuiIdItem, VvoStatusItem }, this.Subaddress, cancelActivity.Token);

        if (cas.Status == CommunicationActionStatus.StatusValue.Ok)
        {
          if (VvoStatusItem.VvoStatus == (int)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK)
          {
            // Unlike the false signal storage transfer, only FINISHED counts as ready here;
            // ACTIVE, STALLED and unknown states fail at once.
            switch (VvoStatusItem.Value)
            {
              case (int)Zalvaren.App.VvoProtocol.Constants.DataRedirectionProcessState.FINISHED:
                {
                  vvoOut1 = true;
                  commError = true;
                  break;
                }
              case (int)Zalvaren.App.VvoProtocol.Constants.DataRedirectionProcessState.IDLE:
                // continue jumps to the loop condition, so IDLE polls again immediately. This loop
                // has no timer and ends only on another state, a failed read or cancellation.
                continue;
              // A terminated session is closed before failing. For the other failure states, the
              // method returns false at the commError check below without closing the session.
              case (int)Zalvaren.App.VvoProtocol.Constants.DataRedirectionProcessState.TERMIANTED:
                {
                  TerminateRequest(guiId);
                  commError = false;
                  vvoOut1 = true;
                  break;
                }
              case (int)Zalvaren.App.VvoProtocol.Constants.DataRedirectionProcessState.ACTIVE:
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


      if ((cancelActivity.IsCancellationRequested) && (commError || !vvoOut1))
      {
        TerminateRequest(guiId);
        SendProgress(-1, false);
        return false;
      }

      SendProgress(10);
      if (!commError) return false;


      VvoDataItemInt VvoItem1 = new VvoDataItemInt("ImpedanceCurvePacketCount_PacketCount");
      cas = this.VvoStack.Read(VvoItem1, this.Subaddress, cancelActivity.Token);
      if (cas.Status == CommunicationActionStatus.StatusValue.CommunicationError)
      {
        return false;
      }

      // The packet count's own VVO status is checked here as well, and a count of 0 or less closes
      // the session and fails.
      if (VvoItem1.VvoStatus != (int)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK || VvoItem1.Value <= 0)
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
        VvoDataItemInt VvoItemPacketNumber = new VvoDataItemInt("ImpedanceCurvePacketRead_PacketNumber");
        VvoDataItemByteArray VvoItemValue = new VvoDataItemByteArray("ImpedanceCurvePacketRead_Data");

        cas = this.VvoStack.Read(new List<VvoDataItem> { VvoItemPacketNumber, VvoItemValue }, this.Subaddress, cancelActivity.Token);
        if (cas.Status == CommunicationActionStatus.StatusValue.CommunicationError)
        {
          return false;
        }

        if (VvoItemPacketNumber.VvoStatus == (int)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK)
        {
          // x is both the next expected packet number and the number received so far. Progress is
          // 10 + x*90/count, so 3 packets send 10, 40 and 70.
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
            // A different packet number triggers up to three pointer writes back to x. The next
            // iteration then reads again; only cancellation or a non-OK packet status ends the
            // loop early.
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

      // Always ends the session, then decodes the buffer only when all packets arrived; otherwise
      // the result is false.
      TerminateRequest(guiId);
      SendProgress(-1, false);

      if (!commError) return false;
      EvalResultData(ResultDataL, request);
      // Even after a complete decode, a cancel request that arrived in the meantime makes the
      // result false, although request.Data has already been set.
      return !cancelActivity.IsCancellationRequested;
    }

    private bool SetPacketPointer(int packetNo, ushort guiId, CancellationTokenSource cancelActivity)
    {
      CommunicationActionStatus cas = this.VvoStack.Write(new VvoDataItem[] {
                new VvoDataItemInt("ImpedanceCurvePacketPointer_GUI_Id")    { Value = guiId },
                new VvoDataItemInt("ImpedanceCurvePacketPointer_PacketNumber")    { Value = packetNo },
            }, this.Subaddress, cancelActivity.Token);

      return cas.Status == CommunicationActionStatus.StatusValue.Ok;
    }

    private void TerminateRequest(ushort guiId)
    {
      CommunicationActionStatus cas = this.VvoStack.Write(new VvoDataItem[] {
                new VvoDataItemInt("ImpedanceCurveTransmissionFinished_GUI_Id") { Value = guiId },
            }, this.Subaddress, new CancellationTokenSource().Token);
    }

    private void SendProgress(int percent, bool? showProgress = null)
    {
      if (OnProgress != null)
      {
        OnProgress(new ProgressInformation(percent) { Source = "ImpedanceCurveLoader", ShowProgress = showProgress });
      }
    }

    /// <summary>
    /// Parses the joined packet bytes in order with a running index. It first reads a 39-byte
    /// header: curve selection 2, status 1, three application bytes, twelve two-byte adjustment
    /// values, the impedance point 4, two switching states 4 and the covered state 1. Curve points
    /// follow until the data ends or the nominal count is reached. The timestamp is the current UTC
    /// time as an OLE Automation date.
    /// </summary>
    private void EvalResultData(List<byte> responseData, RequestImpedanceCurvesPoint request)
    {
      ImpedanceCurveShot data = new ImpedanceCurveShot();
      data.DateValue = OsSpecificMethods.ToOADate(DateTime.UtcNow);

      byte[] dataArray = responseData.ToArray();
      int idx = 0;

      data.CurveSelection = (ImpedanceCurveShot.BitEnumImpedanceCurveSelection)readInteger(dataArray, ref idx, 2);
      data.Status = (int)readInteger(dataArray, ref idx, 1);

      data.Application.Application = (int)readInteger(dataArray, ref idx, 1);
      data.Application.OutputMode1 = (int)readInteger(dataArray, ref idx, 1);
      data.Application.OutputMode2 = (int)readInteger(dataArray, ref idx, 1);

      // Two-byte values are hundredths: a raw 1234 becomes 12.34.
      data.EmtpyAdjustment.SwitchPoint1 = readInteger(dataArray, ref idx, 2) / 100.0f;
      data.EmtpyAdjustment.AmplitudeThresholdLeft = readInteger(dataArray, ref idx, 2) / 100.0f;
      data.EmtpyAdjustment.SwitchPoint2 = readInteger(dataArray, ref idx, 2) / 100.0f;
      data.EmtpyAdjustment.AmplitudeThresholdRight = readInteger(dataArray, ref idx, 2) / 100.0f;

      data.Switch1Adjustment.SwitchPoint1 = readInteger(dataArray, ref idx, 2) / 100.0f;
      data.Switch1Adjustment.AmplitudeThresholdLeft = readInteger(dataArray, ref idx, 2) / 100.0f;
      data.Switch1Adjustment.SwitchPoint2 = readInteger(dataArray, ref idx, 2) / 100.0f;
      data.Switch1Adjustment.AmplitudeThresholdRight = readInteger(dataArray, ref idx, 2) / 100.0f;

      data.Switch2Adjustment.SwitchPoint1 = readInteger(dataArray, ref idx, 2) / 100.0f;
      data.Switch2Adjustment.AmplitudeThresholdLeft = readInteger(dataArray, ref idx, 2) / 100.0f;
      data.Switch2Adjustment.SwitchPoint2 = readInteger(dataArray, ref idx, 2) / 100.0f;
      data.Switch2Adjustment.AmplitudeThresholdRight = readInteger(dataArray, ref idx, 2) / 100.0f;

      // impedance point
      data.ImpedancePoint.ValueX = readInteger(dataArray, ref idx, 2) / 100.0f;
      data.ImpedancePoint.ValueY = readInteger(dataArray, ref idx, 2) / 100.0f;

      // state switch 1
      data.SwitchingState1.SwitchingState = (int)readInteger(dataArray, ref idx, 1);
      data.SwitchingState1.SwitchingStatus = (int)readInteger(dataArray, ref idx, 1);

      // state switch 2
      data.SwitchingState2.SwitchingState = (int)readInteger(dataArray, ref idx, 1);
      data.SwitchingState2.SwitchingStatus = (int)readInteger(dataArray, ref idx, 1);

      // cover detection
      data.CoveredState.CoveredState = (int)readInteger(dataArray, ref idx, 1);


      // curve points
      int xCount = 0;
      // XResolution05mm gives up to 201 points spaced 0.5 apart on x (x = index / 2, so point 3 is
      // at 1.5). Any other resolution gives up to 101 points at whole steps, so both span 0 to
      // 100.
      int xNomMaxValue = request.XResolution == EnumImpedanceCurveXResolution.XResolution05mm ? 201 : 101;
      float xResolution = request.XResolution == EnumImpedanceCurveXResolution.XResolution05mm ? 2.0f : 1.0f;
      // The loop stops at whichever comes first, the end of the buffer or the nominal point count,
      // so a short buffer yields fewer points and surplus bytes are ignored.
      while (idx < dataArray.Length && data.GetPointCount() < xNomMaxValue)
      {
        data.AddCurvePoint(xCount++ / xResolution, readInteger(dataArray, ref idx, 2) / 100.0f);
      }

      request.Data = data;
    }

    /// <summary>
    /// Reads length bytes at idx and advances idx by length. Length 1 yields ByteToSByte of the
    /// single byte; longer lengths replace that value with BytesToLongVVO3 over length bytes, with
    /// its flag set to true. data[idx] is read for every length, so idx must lie inside the array.
    /// </summary>
    private long readInteger(byte[] data, ref int idx, int length)
    {
      long value = ByteArray.ByteToSByte(data[idx]);
      if (length > 1) value = ByteArray.BytesToLongVVO3(data, idx, length, true);

      idx += length;

      return value;
    }
  }
}
