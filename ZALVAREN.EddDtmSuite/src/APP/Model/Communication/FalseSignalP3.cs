/*
 * Reads the list of manually entered false echoes from a device over the VVO stack and stores it,
 * serialized, in data[0]. There is one class per device family. FalseEchosP3Puls writes a prepare
 * command and polls a busy flag and an error code until the command finishes or 60 seconds pass.
 * It then reads entry after entry until the Valid item reads 0, converting begin and end to unit
 * code 45. FalseEchosP3Fmcw writes Reset, then for each entry waits for the action item to read
 * back 0, reads one entry and writes Next. Both build a FalseSignalsDataP3 with Status Unchanged,
 * and a cancelled or failed transfer returns false with data untouched.
 */
using ModelLibrary.Communication;
using Zalvaren.App.VvoProtocol;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
  public class FalseEchosP3Puls : CommunicationFunctionBase
  {
    public FalseEchosP3Puls()
    {

    }

    /// <summary>
    /// Codes for the FalseSignalCommand item; Run writes only PrepareManualListTransmission (13).
    /// </summary>
    public enum FalseSignalCmds
    {
      CreateFalseSignal = 2,
      DeleteFalseSignal = 3,
      ExtendFalseSignal = 4,
      DeleteRegion = 9,
      AddManualFalseEcho = 5,
      EditManualFalseEcho = 6,
      DeleteManualFalseEcho = 7,
      DeleteAllManualFalseEchos = 8,
      PrepareManualListTransmission = 13,
    }

    /// <summary>
    /// The caller must pass a string[] with at least one element, since the result goes into
    /// element 0. Every VVO call is followed by a check of the cancellation token and of the
    /// cumulative VVO status, so a cancel request takes effect only once the current call has
    /// returned.
    /// </summary>
    public override bool Run(object data, CancellationTokenSource cancelActivity)
    {
      VvoDataItemInt vvoValForSend;
      CommunicationActionStatus cas;

      // The device unit variable is mapped through the selected unit table to a HART unit code,
      // which is the source unit for the begin and end conversions below.
      int curveUnits = DevData.GetVariable("DeviceUnit").ValueInt;
      int hartUnit = new UnitList(Context.TypeData.UnitTableSelection).GetHartUnit(curveUnits);

      // Order false signals
      vvoValForSend = new VvoDataItemInt("FalseSignalCommand")
      {
        Value = (int)FalseSignalCmds.PrepareManualListTransmission
      };

      cas = this.VvoStack.Write(new VvoDataItemInt[] { vvoValForSend }, this.Subaddress, cancelActivity.Token, null);
      if (cancelActivity.IsCancellationRequested || cas.CummulativeVvoStatus != (uint)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK)
        return false;

      // Wait until order is executed
      TimeoutCheck timer = new TimeoutCheck(60);
      // ready is shared by both loops and is reset before the second one.
      bool ready = false;
      do
      {
        VvoDataItemInt cmdState = new VvoDataItemInt("FalseSignalCommandStateBusy");
        VvoDataItemInt cmdError = new VvoDataItemInt("FalseSignalCmdStateErrorcode");

        List<VvoDataItemInt> vvoValsForReceive = new List<VvoDataItemInt>() { cmdState,cmdError };
        cas = this.VvoStack.Read(vvoValsForReceive, this.Subaddress, cancelActivity.Token, null, null);
        if (cancelActivity.IsCancellationRequested || cas.CummulativeVvoStatus != (uint)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK)
          return false;


        // Any busy value other than 1 counts as finished, and the command then succeeds only if
        // the error code reads 0; busy 0 with error 3, for example, returns false.
        if (cmdState.Value != 1)
        {
          ready = true;

          if (cmdError.Value != 0)
            return false;
        }

        // timeout check
        if (timer.TimeOver)
        {
          return false;
        }
      } while (!ready);

      FalseSignalsDataP3 dataSet = new FalseSignalsDataP3();
      List<FalseSignalDataElementP3> dataList = new List<FalseSignalDataElementP3>();


      // Get False Signals one by one
      ready = false;
      // This loop has no timer: it ends on the first read whose Valid is 0, or on a cancelled or
      // failed read, and every read with a nonzero Valid appends one element.
      do
      {
        VvoDataItemInt valid = new VvoDataItemInt("FalseSignalGetManualFalseEchoes_Valid");
        VvoDataItemInt id = new VvoDataItemInt("FalseSignalGetManualFalseEchoes_ManualFalseEchoID");
        VvoDataItemInt amplitude = new VvoDataItemInt("FalseSignalGetManualFalseEchoes_ManualFalseEchoAmplitude"); // value in dB
        VvoDataItemFloat begin = new VvoDataItemFloat("FalseSignalGetManualFalseEchoes_ManualFalseEchoBeginning");
        VvoDataItemFloat end = new VvoDataItemFloat("FalseSignalGetManualFalseEchoes_ManualFalseEchoEnding");

        List<VvoDataItem> vvoValsForReceive = new List<VvoDataItem>() { valid,id,amplitude,begin,end };
        cas = this.VvoStack.Read(vvoValsForReceive, this.Subaddress, cancelActivity.Token, null, null);
        if (cancelActivity.IsCancellationRequested || cas.CummulativeVvoStatus != (uint)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK)
          return false;

        // if only value 0 read, then exit loop
        if (valid.Value == 0)
        {
          ready = true;
        }
        else
        {
          FalseSignalDataElementP3 element = new FalseSignalDataElementP3();
          element.IdNr = id.Value;
          // Begin and end arrive as floats in hartUnit and are stored converted to unit code 45;
          // the amplitude is stored as read.
          double val = UnitConversionTable.ConvertUnit(begin.Value, hartUnit, 45);
          element.Begin = val;
          val = UnitConversionTable.ConvertUnit(end.Value, hartUnit, 45);
          element.End = val;
          element.Amplitude = amplitude.Value;
          dataList.Add(element);
        }
      } while (!ready);

      // The count is taken from the list, so it always matches the length of the array stored
      // next.
      dataSet.FalseSignalsCount = dataList.Count;
      dataSet.Status = FalseSignalsDataP3.CurveStates.Unchanged;
      dataSet.FalseSignalDataP3 = dataList.ToArray();

      ((string[])data)[0] = dataSet.Serialize();
      return true;
    }
  }

  public class FalseEchosP3Fmcw : CommunicationFunctionBase
  {
    public FalseEchosP3Fmcw()
    {

    }
    /// <summary>
    /// Values 5, 6 and 7 are the same codes as AddManualFalseEcho, EditManualFalseEcho and
    /// DeleteManualFalseEcho in FalseEchosP3Puls.FalseSignalCmds.
    /// </summary>
    public enum FalseSignalManualAction
    {
      None = 0,
      Add = 5,
      Edit = 6,
      Delete = 7
    }

    /// <summary>
    /// Values written to FalseSignalGetManualFalseEchoesAction_Action. Reset (1) starts the listing
    /// and Next (2) requests the following entry; Run waits for the same item to read back 0 before
    /// reading an entry.
    /// </summary>
    enum FalseEchoesAction
    {
      None = 0,
      Reset = 1,
      Next = 2
    }

    /// <summary>
    /// Same contract as the Puls variant: data must be a string[] with at least one element. False
    /// is returned on cancellation, on any non-OK cumulative status, or when a wait exceeds 60
    /// seconds.
    /// </summary>
    public override bool Run(object data, CancellationTokenSource cancelActivity)
    {
      VvoDataItemInt vvoValForSend;
      CommunicationActionStatus cas;

      // Reset search for all false signals
      vvoValForSend = new VvoDataItemInt("FalseSignalGetManualFalseEchoesAction_Action")
      {
        Value = (int)FalseEchoesAction.Reset
      };

      cas = this.VvoStack.Write(new VvoDataItemInt[] { vvoValForSend }, this.Subaddress, cancelActivity.Token, null);
      if (cancelActivity.IsCancellationRequested || cas.CummulativeVvoStatus != (uint)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK)
        return false;

      FalseSignalsDataP3 dataSet = new FalseSignalsDataP3();
      List<FalseSignalDataElementP3> dataList = new List<FalseSignalDataElementP3>();


      bool ready;

      // Get false signals one by one
      do
      {
        // Wait until order is executed
        TimeoutCheck timer = new TimeoutCheck(60);
        // A new 60 second timer starts for each entry, so the limit applies to each Reset or Next
        // action rather than to the whole list.
        ready = false;
        do
        {
          VvoDataItemInt state = new VvoDataItemInt("FalseSignalGetManualFalseEchoesAction_Action");

          List<VvoDataItemInt> vvoValsForReceive = new List<VvoDataItemInt>() { state };
          cas = this.VvoStack.Read(vvoValsForReceive, this.Subaddress, cancelActivity.Token, null, null);
          if (cancelActivity.IsCancellationRequested || cas.CummulativeVvoStatus != (uint)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK)
            return false;

          if (state.Value == 0)
          {
            ready = true;
          }

          // timeout check
          if (timer.TimeOver)
          {
            return false;
          }
        } while (!ready);

        // Get one False Signal
        VvoDataItemInt valid = new VvoDataItemInt("FalseSignalGetManualFalseEchoes_Valid");
        VvoDataItemInt id = new VvoDataItemInt("FalseSignalGetManualFalseEchoes_ManualFalseEchoID");
        VvoDataItemInt amplitude = new VvoDataItemInt("FalseSignalGetManualFalseEchoes_ManualFalseEchoAmplitude"); // value in dB
        VvoDataItemFloat begin = new VvoDataItemFloat("FalseSignalGetManualFalseEchoes_ManualFalseEchoBeginning");
        VvoDataItemFloat end = new VvoDataItemFloat("FalseSignalGetManualFalseEchoes_ManualFalseEchoEnding");

        List<VvoDataItem> vvoValsForRead = new List<VvoDataItem>() { valid,id,amplitude,begin,end };
        cas = this.VvoStack.Read(vvoValsForRead, this.Subaddress, cancelActivity.Token, null, null);
        if (cancelActivity.IsCancellationRequested || cas.CummulativeVvoStatus != (uint)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK)
          return false;

        // if only value 0 read, then exit loop
        if (valid.Value == 0)
        {
          ready = true;
        }
        else
        {
          // ready must be cleared here because the wait loop above left it true; otherwise the
          // outer loop would stop after the first entry.
          ready = false;
          FalseSignalDataElementP3 element = new FalseSignalDataElementP3();
          element.IdNr = id.Value;
          // Unlike the Puls variant, begin and end are stored as read, with no unit conversion.
          element.Begin = begin.Value;
          element.End = end.Value;
          element.Amplitude = amplitude.Value;
          dataList.Add(element);

          // Ask for next false signal
          vvoValForSend = new VvoDataItemInt("FalseSignalGetManualFalseEchoesAction_Action")
          {
            Value = (int)FalseEchoesAction.Next
          };
          // Next is written only after an entry was taken; a read with Valid 0 ends the list
          // without another action write.
          cas = this.VvoStack.Write(new VvoDataItemInt[] { vvoValForSend }, this.Subaddress, cancelActivity.Token, null);
          if (cancelActivity.IsCancellationRequested
              || cas.CummulativeVvoStatus != (uint)Zalvaren.App.VvoProtocol.Constants.CommunicationError.OK)
          {
            return false;
          }
        }
      } while (!ready);


      dataSet.FalseSignalsCount = dataList.Count;
      dataSet.Status = FalseSignalsDataP3.CurveStates.Unchanged;
      dataSet.FalseSignalDataP3 = dataList.ToArray();

      ((string[])data)[0] = dataSet.Serialize();
      return true;
    }
  }
}
