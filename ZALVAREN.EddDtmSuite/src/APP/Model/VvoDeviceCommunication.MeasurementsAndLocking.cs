/*
 * Reads measurement, status, relay and provider data from devices over the Vvo stack, and locks
 * and unlocks devices, for a set of exported methods. Most methods run their device traffic inside
 * a CommunicationToken built from the shared cancelActivity and waitForActivity fields, and pass
 * cancelActivity.Token to every read and write. Some hand a whole sequence to a helper object (a
 * dynamic values loader, UnlockPlicsV2 or EchoCurveStorage) set up with the same stack, Subaddress
 * and transaction list. Others write a request item and then poll a device item every 100 ms until
 * it reaches its done value, a time limit passes or cancellation is requested. Results land in
 * instance variables, through SetOnlineValue or ValueInt, and in context.OnlineInfo.LockState.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
  /// <summary>
  /// Service für die Kommunikation mit Zalvaren Geräten
  /// </summary>
  public partial class VvoDeviceCommunication : MethodService<bool>
  {
    /// <summary>
    /// Reads one block's tag, its eight EbValueSel selections and its sensor and source settings in
    /// a single batch. Only when the cumulative status is Ok does it store them as online values
    /// and run PreEditFbSensorAddess. The method returns true whether or not the read succeeded.
    /// </summary>
    [ExportedMethod("ReadPlicsmobileMeasurementLoop")]
    public bool ReadPlicsmobileMeasurementLoop(DtmContext Context, InstanceVariables DevData, object dataContainer, int blockNo)
    {
      using (new CommunicationToken(ref cancelActivity, waitForActivity))
      {
        List<VvoDataItem> onlineVariables = new List<VvoDataItem>();

        // blockNo is cast to byte for each item's BlockNo, so a value above 255 wraps (257 becomes
        // 1), while GetVariable still receives the full int.
        int block = blockNo;
        // FbTag and the three Fb settings below come from the FB group, and the EbValueSel entries
        // 0 to 7 come from the EB group, all for the same block.
        onlineVariables.Add(new VvoDataItemString("FbTag") { BlockNo = (byte)block, Variable = DevData.GetVariable("FbTag", "FB", block) });
        onlineVariables.Add(new VvoDataItemInt("EbValueSel_0") { BlockNo = (byte)block, Variable = DevData.GetVariable("EbValueSel_0", "EB", block) });
        onlineVariables.Add(new VvoDataItemInt("EbValueSel_1") { BlockNo = (byte)block, Variable = DevData.GetVariable("EbValueSel_1", "EB", block) });
        onlineVariables.Add(new VvoDataItemInt("EbValueSel_2") { BlockNo = (byte)block, Variable = DevData.GetVariable("EbValueSel_2", "EB", block) });
        onlineVariables.Add(new VvoDataItemInt("EbValueSel_3") { BlockNo = (byte)block, Variable = DevData.GetVariable("EbValueSel_3", "EB", block) });
        onlineVariables.Add(new VvoDataItemInt("EbValueSel_4") { BlockNo = (byte)block, Variable = DevData.GetVariable("EbValueSel_4", "EB", block) });
        onlineVariables.Add(new VvoDataItemInt("EbValueSel_5") { BlockNo = (byte)block, Variable = DevData.GetVariable("EbValueSel_5", "EB", block) });
        onlineVariables.Add(new VvoDataItemInt("EbValueSel_6") { BlockNo = (byte)block, Variable = DevData.GetVariable("EbValueSel_6", "EB", block) });
        onlineVariables.Add(new VvoDataItemInt("EbValueSel_7") { BlockNo = (byte)block, Variable = DevData.GetVariable("EbValueSel_7", "EB", block) });
        onlineVariables.Add(new VvoDataItemInt("FbSensorType") { BlockNo = (byte)block, Variable = DevData.GetVariable("FbSensorType", "FB", block) });
        onlineVariables.Add(new VvoDataItemInt("FbSourceType") { BlockNo = (byte)block, Variable = DevData.GetVariable("FbSourceType", "FB", block) });
        onlineVariables.Add(new VvoDataItemInt("FbSourceBlock") { BlockNo = (byte)block, Variable = DevData.GetVariable("FbSourceBlock", "FB", block) });

        // One Read call transfers the whole list. Unless the cumulative status is Ok, none of the
        // variables below is updated.
        var status = VvoStack.Read(onlineVariables, Subaddress, cancelActivity.Token);
        if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.Ok)
        {
          foreach (var v in onlineVariables)
          {
            // Each item's ToString() text is stored, for the string item and the int items alike.
            v.Variable.SetOnlineValue(v.ToString());
          }
          // PreEditFbSensorAddess runs only after the online values are set, so it works on the
          // freshly read block. Its argument carries no text provider and this block number.
          Plicsmobile2Functions pm2Funcs = new Plicsmobile2Functions();
          pm2Funcs.PreEditFbSensorAddess(new DtmMethodArgument(DevData, Context, null, blockNo));
        }
      }

      return true;
    }


    /// <summary>
    /// PlicsMobile2 Hauptscreen
    /// </summary>
    [ExportedMethod("ReadPlicsmobileMeasurementValues")]
    internal bool ReadPlicsmobileMeasurementValues(DtmContext Context, InstanceVariables DevData, object dataContainer)
    {
      using (new CommunicationToken(ref cancelActivity, waitForActivity))
      {
        // The loader gets this service's parameter and transaction lists, text dictionary, stack
        // and Subaddress. Progress goes through a lambda that reads OnProgress each time it fires,
        // so a handler attached later still receives it and a null handler is skipped.
        var communication = new DynamicValuesLoaderPM2
        {
          Context = Context,
          DevData = DevData,
          ParameterList = DeviceDataModel.DeviceModel.ParameterList,
          Dictionary = TextManager.Dictionary,
          TransactionList = DeviceDataModel.DeviceModel.TransactionList,
          VvoStack = vvoStack,
          Subaddress = Subaddress,
          OnProgress = (p) => { if (null != OnProgress) OnProgress.Invoke(p); },
        };
        // The job key "loadStatusAndMv" selects status plus measured values. Run's result is
        // returned unchanged as the method result.
        return communication.Run("loadStatusAndMv", cancelActivity);
      }
    }

    /// <summary>
    /// MetV2 Hauptscreen
    /// </summary>
    [ExportedMethod("ReadMetV2MeasurementValues")]
    internal bool ReadMetV2MeasurementValues(DtmContext Context, InstanceVariables DevData, object dataContainer)
    {
      using (new CommunicationToken(ref cancelActivity, waitForActivity))
      {
        // Same setup as the PlicsMobile2 main screen, but with the MetV2 loader class.
        var communication = new DynamicValuesLoaderMetV2
        {
          Context = Context,
          DevData = DevData,
          ParameterList = DeviceDataModel.DeviceModel.ParameterList,
          Dictionary = TextManager.Dictionary,
          TransactionList = DeviceDataModel.DeviceModel.TransactionList,
          VvoStack = vvoStack,
          Subaddress = Subaddress,
          OnProgress = (p) => { if (null != OnProgress) OnProgress.Invoke(p); },
        };
        // Same job key as the PlicsMobile2 main screen; the loader class decides what it reads for
        // this device type.
        return communication.Run("loadStatusAndMv", cancelActivity);
      }
    }

    /// <summary>
    /// MetV2 Diagnose
    /// </summary>
    [ExportedMethod("ReadRelaisInfosMetV2")]
    internal bool ReadRelaisInfosMetV2(DtmContext context, InstanceVariables devData, object dataContainer)
    {
      // When MaxRelaisCount is 0, or RelaisOnTimeAvailable reports false below, the method returns
      // true without any device traffic, so having nothing to read counts as success.
      var textProvider = TextManager.Dictionary;
      if (devData.GetVariable("MaxRelaisCount").ValueInt == 0) return true;

      // Args carries item 0 and the parameter list. The functions object is looked up by the
      // context's namespace and cast with as.
      var Args = new DtmMethodArgument(devData, context, textProvider, 0, DeviceDataModel.DeviceModel.ParameterList);
      var funcClass = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;

      if (!funcClass.RelaisOnTimeAvailable(Args)) return true;

      using (new CommunicationToken(ref cancelActivity, waitForActivity))
      {
        List<VvoDataItemInt> onlineVariables = new List<VvoDataItemInt>();
        int maxRelaisCount = Args.Variables.GetVariable("MaxRelaisCount").ValueInt;
        // Relay numbers run from 1 to MaxRelaisCount inclusive, and each is mapped to its AB
        // block. Only blocks 1 to 254 get items. For example, three relays mapping to blocks 5, 0
        // and 7 yield four items, two for block 5 and two for block 7.
        for (int i = 1; i <= maxRelaisCount; i++)
        {
          int block = funcClass.BlockNoFromItemNo(i, "AB", "relais", Args.Context.DeviceTypeId);
          if (block > 0 && block < 255)
          {
            onlineVariables.Add(new VvoDataItemInt("RelaisStatisticOnTime") { BlockNo = (byte)block, Variable = devData.GetVariable("AbMwRelaisStatistic", "AB", block) });
            onlineVariables.Add(new VvoDataItemInt("RelaisStatisticSwitchCounter") { BlockNo = (byte)block, Variable = devData.GetVariable("AbMwRelaisSwitchOn", "AB", block) });
          }
        }

        // If no relay gave a usable block, the stack is not called and the method returns true.
        if (onlineVariables.Count > 0)
        {
          var status = vvoStack.Read(onlineVariables, Subaddress, cancelActivity.Token);
          // Only CommunicationError returns false. Otherwise each item is judged by its own
          // VvoStatus below.
          if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
            return false;
          foreach (var item in onlineVariables)
          {
            // Items with a nonzero VvoStatus, or with no bound variable, keep their previous
            // value.
            if (item.VvoStatus == 0 && item.Variable != null)
            {
              if (item.Id == "RelaisStatisticOnTime")
              {
                // The on-time value is taken as seconds. For example, 3725 becomes 1 h 2 min 5 s,
                // which FormatTimeSpan renders with the text provider. The switch counter is
                // stored as the raw int.
                var ts = new System.TimeSpan(0, 0, item.Value);
                item.Variable.SetOnlineValue(ts.FormatTimeSpan(textProvider));
              }
              else
              {
                item.Variable.SetOnlineValue(item.Value);
              }
            }
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Zustandsinformation von ein Plicsmobile2. -> Bei der Kommunikation das 2Byte ASCII Ende ausfitlern
    /// </summary>
    [ExportedMethod("ReadPlicsmobileStatusValues")]
    internal bool ReadPlicsmobileStatusValues(DtmContext Context, InstanceVariables DevData, object dataContainer)
    {
      // ReadDeviceStatusPM2 does the device read. On failure nothing is written and its false
      // result is returned.
      NamurStatus status;
      string ascii;
      string battery;
      float voltage;
      bool ok = ReadDeviceStatusPM2(Context, DevData, out status, out ascii, out battery, out voltage);
      if (ok)
      {
        // es wird hier nicht Zalvaren Status sondern PM2-Statuswert gesetzt!
        DevData.GetVariable("ZalvarenStateAscii").SetOnlineValue(ascii);
        DevData.GetVariable("BatteryStatus").SetOnlineValue(battery);
        DevData.GetVariable("InternalSupplyVoltage").SetOnlineValue(voltage);
      }

      return ok;
    }


    /// <summary>
    /// Diagnose-Seite Vegaplics 2
    /// </summary>
    [ExportedMethod("ReadPlicsmobileDiagnosisValues")]
    internal bool ReadPlicsmobileDiagnosisValues(DtmContext Context, InstanceVariables DevData, object dataContainer)
    {
      using (new CommunicationToken(ref cancelActivity, waitForActivity))
      {
        // Same loader as the PlicsMobile2 main screen, but with the "loadStatusOnly" job.
        var communication = new DynamicValuesLoaderPM2
        {
          Context = Context,
          DevData = DevData,
          ParameterList = DeviceDataModel.DeviceModel.ParameterList,
          Dictionary = TextManager.Dictionary,
          TransactionList = DeviceDataModel.DeviceModel.TransactionList,
          VvoStack = vvoStack,
          Subaddress = Subaddress,
          OnProgress = (p) => { if (null != OnProgress) OnProgress.Invoke(p); },
        };
        return communication.Run("loadStatusOnly", cancelActivity);
      }
    }

    /// <summary>
    /// Starts a provider scan on the device, waits for it to end, then reads up to ten provider
    /// names. providerInfo is assigned before any return, so it is never null; when false comes
    /// back partway, it can hold the names read so far.
    /// </summary>
    public bool ReadPlicsmobileProviderList(DtmContext Context, InstanceVariables DevData, out List<string> providerInfo)
    {
      providerInfo = new List<string>();

      using (new CommunicationToken(ref cancelActivity, waitForActivity))
      {
        // start the scan process first
        VvoDataItemInt scanState = new VvoDataItemInt("ProviderScanState") { Value = 1 };
        CommunicationActionStatus status = VvoStack.Write(new[] { scanState }, Subaddress, cancelActivity.Token);
        if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
          return false;

        #region wait until the scan is finished
        // Polls back to back, without a delay, for as long as the state reads 1. The loop ends
        // when the value changes or a read is not Ok.
        do
        {
          scanState = new VvoDataItemInt("ProviderScanState");
          status = VvoStack.Read(scanState, Subaddress, cancelActivity.Token);
          if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
            return false;
        } while (scanState.Value == 1);

        // After the scan, 2 is taken as a scan error and any value other than 0 as invalid data.
        // Only 0 goes on to read names.
        if (scanState.Value == 2)
        {
          return false;	// error occured
        }

        if (scanState.Value != 0)
        {
          return false;	// data is invalid
        }
        #endregion

        // Names sit at item numbers 42 to 51 (41 + i). The first null or empty name ends the
        // method with true, so a device with three providers yields three entries after four
        // reads.
        for (byte i = 1; i <= 10; ++i)
        {
          VvoDataItemString providerName = new VvoDataItemString("ProviderScanData") { ItemNo = (byte)(41 + i) };
          status = VvoStack.Read(providerName, Subaddress, cancelActivity.Token);
          if (status.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
            return false;

          if (string.IsNullOrEmpty(providerName.Value))
          {
            return true;
          }

          providerInfo.Add(providerName.Value);
        }
      }

      return true;
    }

    /// <summary>
    /// Sprerung von ProMax-G2
    /// </summary>
    /// <param name="context"></param>
    /// <param name="instanceVariables"></param>
    /// <param name="dataContainer"></param>
    /// <returns></returns>
    private bool LockNotSilProtrac(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
    {
      // Locks the device in three phases. First it writes the new PIN, then it writes the
      // activation flag and waits until DeviceNewPinActivate reads 0. Finally it writes the PIN to
      // DeviceLock and waits until SafeParamState maps to Locked. Each wait polls every 100 ms and
      // returns false once more than 60 seconds have passed. dataContainer must be a string
      // holding an int; anything else makes the cast or int.Parse throw.
      using (new CommunicationToken(ref cancelActivity, waitForActivity))
      {
        // Pin to R
        int lockPin = int.Parse((string)dataContainer);

        // The PIN is sent as a long item. A CommunicationError here stops the sequence before
        // activation.
        VvoDataItemLong newPin = new VvoDataItemLong("DeviceNewPin") { Value = lockPin };
        CommunicationActionStatus status = vvoStack.Write(new[] { newPin }, Subaddress, cancelActivity.Token);
        if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
          return false;

        // The activation flag is written in a second Write call, only after the PIN write has not
        // failed.
        VvoDataItemInt activatePin = new VvoDataItemInt("DeviceNewPinActivate") { Value = 1 };
        status = vvoStack.Write(new[] { activatePin }, Subaddress, cancelActivity.Token);
        if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
          return false;

        // dtTimeout marks the start of the wait. Elapsed time is checked only when the value is
        // not yet done, so the loop ends at the first poll after 60 seconds.
        DateTime dtTimeout = DateTime.Now;
        bool readBackOk = false;
        do
        {
          // A cancellation during the delay surfaces as an exception from Wait. The
          // IsCancellationRequested check catches a request that arrives after the wait has
          // finished.
          Task.Delay(100, cancelActivity.Token).Wait(cancelActivity.Token);
          if (cancelActivity.IsCancellationRequested)
            return false;

          var itemTest = new VvoDataItemInt("DeviceNewPinActivate");
          status = vvoStack.Read(itemTest, Subaddress, cancelActivity.Token);
          if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
            return false;

          // 0 means activation has finished; any other value keeps polling.
          if (itemTest.Value == 0)
          {
            readBackOk = true;
          }
          else
          {
            if (DateTime.Now.Subtract(dtTimeout).TotalSeconds > 60)
            {
              return false;
            }
          }
        } while (!readBackOk);

        // lock
        activatePin = new VvoDataItemInt("DeviceLock") { Value = lockPin };
        // The DeviceLock item carries the same PIN value. Writing it requests the lock itself.
        status = vvoStack.Write(new[] { activatePin }, Subaddress, cancelActivity.Token);
        if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
          return false;

        dtTimeout = DateTime.Now;
        readBackOk = false;
        do
        {
          Task.Delay(100, cancelActivity.Token).Wait(cancelActivity.Token);
          if (cancelActivity.IsCancellationRequested)
            return false;

          VvoDataItemInt item = new VvoDataItemInt("SafeParamState");
          status = vvoStack.Read(item, Subaddress, cancelActivity.Token);
          if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
            return false;

          // The raw SafeParamState is mapped together with the device's ApprovalSil value. Only
          // the mapped state Locked ends the wait; any other state keeps polling until the time
          // limit.
          ProTracFunctions funclib = new ProTracFunctions();
          var mapping = funclib.MappingDeviceLockStatesToP3(item.Value, instanceVariables.GetVariable("ApprovalSil").ValueInt);
          if (mapping == DtmContext.DeviceLockStates.Locked)
          {
            readBackOk = true;
          }
          else
          {
            if (DateTime.Now.Subtract(dtTimeout).TotalSeconds > 60)
            {
              return false;
            }
          }

        } while (!readBackOk);

        // Once the device confirms the lock, the context state, the parametrization-state variable
        // and SafeParamState are all set to Locked, so the stored state matches the online state.
        context.OnlineInfo.LockState = DtmContext.DeviceLockStates.Locked;

        // ensure state is consistent
        var item2 = GetParametrizationStateVariable(context, instanceVariables);
        item2.ValueInt = (int)DtmContext.DeviceLockStates.Locked;
        item2 = instanceVariables.GetVariable("SafeParamState");
        item2.ValueInt = (int)DtmContext.DeviceLockStates.Locked;
      }
      return true;
    }

    /// <summary>
    /// Entsperren Pincode
    /// </summary>
    [ExportedMethod("StartUnlockP3Assistent", "StartUnlockAssistent")]
    internal bool UnlockNotSilP3(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
    {
      // The family is compared in upper case. ProTrac G2, devices where IsDis82 is true and
      // lock/unlock-V2 devices each have their own path, checked in that order. All other devices
      // go to UnlockP3 with isSil false, which needs dataContainer to be a numeric string.
      string dtmFamily = context.DtmFamily.ToUpperInvariant();

      if (dtmFamily == "PROTRACG2")
      {
        return UnlockNotSilProtrac(context, instanceVariables, dataContainer);
      }
      else if (DeviceDataModel.IsDis82(context.DeviceTypeId))
      {
        return UnLockDis82(context, instanceVariables, dataContainer);
      }
      else if (P3Functions.IsLockUnlockV2(context.DeviceTypeId))
      {
        var communication = new UnlockPlicsV2
        {
          Context = context,
          DevData = instanceVariables,
          VvoStack = vvoStack,
          Subaddress = Subaddress,
          TransactionList = DeviceDataModel.DeviceModel.TransactionList
        };
        communication.OnProgress = (p) => { if (null != OnProgress) OnProgress.Invoke(p); };
        // For V2 devices, dataContainer goes to UnlockPlicsV2.Run unparsed.
        return communication.Run(dataContainer, cancelActivity);
      }

      // V2 devices were already handled above, so UnlockP3 takes its PIN-and-action path here.
      return UnlockP3(context, instanceVariables, dataContainer, false, int.Parse((string)dataContainer));
    }

    /// <summary>
    /// Fehlzähler beim Entsperren auslesen
    /// </summary>
    [ExportedMethod("ReadUnlockWaitTime")]
    internal bool ReadUnlockWaitTime(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
    {
      // If the variable does not exist, the method returns true without device traffic. Otherwise
      // the wait time is read as a long and stored as its decimal text in ValueStr.
      if (instanceVariables.Exists("AccessProtection_WaitTime_TimeToNextUnlock"))
      {
        using (new CommunicationToken(ref cancelActivity, waitForActivity))
        {
          VvoDataItemLong matchcode = new VvoDataItemLong("AccessProtection_WaitTime_TimeToNextUnlock");
          CommunicationActionStatus status = vvoStack.Read(new[] { matchcode }, Subaddress, cancelActivity.Token);
          if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
            return false;

          instanceVariables.GetVariable("AccessProtection_WaitTime_TimeToNextUnlock").ValueStr = matchcode.Value.ToString();
        }
      }

      return true;
    }
    /// <summary>
    /// Delete Verification and Lock SIL
    /// </summary>
    [ExportedMethod("CancelVerifyAndLockSil")]
    internal bool CancelVerifyAndLockSil(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
    {
      // Expects an object[] whose second element is a SilLockAndVerifyData with a non-null PIN;
      // any mismatch returns false. Element 0 acts as an output slot: when the PIN is not an int,
      // a fixed string is written there before false is returned.
      if (!(dataContainer is object[])) return false;
      var dataArray = (object[])dataContainer;
      if (dataArray.Length < 2) return false;

      var verifyAndLockData = dataArray[1] as SilLockAndVerifyData;
      if (verifyAndLockData == null) return false;
      if (verifyAndLockData.Pin == null) return false;

      int pinValue = 0;
      if (!int.TryParse(verifyAndLockData.Pin, out pinValue))
      {
        dataArray[0] = "Editor_sId_160113_110829";
        return false;
      }

      // ProTrac G2 receives the whole container. Other families go to UnlockP3 with isSil true and
      // the parsed PIN.
      if (context.DtmFamily.ToUpperInvariant() == "PROTRACG2")
      {
        return UnlockSilProtrac(context, instanceVariables, dataContainer);
      }
      else
      {
        return UnlockP3(context, instanceVariables, dataContainer, true, pinValue);
      }
    }

    /// <summary>
    /// Entsperren SIL
    /// </summary>
    private bool UnlockP3(DtmContext context, InstanceVariables instanceVariables, object dataContainer, bool isSil, int pinValue)
    {
      // V2 devices get the whole container through UnlockPlicsV2. For other devices, PIN and
      // action are written together and the action item is polled every 100 ms until it reads 0.
      // The parametrization state is then read back and mapped into LockState. The item names
      // depend on DtmFamily through DeviceDataModel.
      using (new CommunicationToken(ref cancelActivity, waitForActivity))
      {
        if (P3Functions.IsLockUnlockV2(context.DeviceTypeId))
        {
          // pincode und action In einem schreiben
          var communication = new UnlockPlicsV2
          {
            Context = context,
            DevData = instanceVariables,
            VvoStack = vvoStack,
            Subaddress = Subaddress,
            TransactionList = DeviceDataModel.DeviceModel.TransactionList
          };
          communication.OnProgress = (p) => { if (null != OnProgress) OnProgress.Invoke(p); };
          return communication.Run(dataContainer, cancelActivity);
        }

        // Pin to R
        VvoDataItemInt pin = new VvoDataItemInt(DeviceDataModel.ActionParametrizationPinName(context.DtmFamily)) { Value = pinValue };
        int parametrizationAction;
        // A non-SIL call uses action 4. A SIL call uses 6 when LockState is currently UnlockedSil
        // and 8 otherwise. For example, a SIL call on a device in state Locked writes 8.
        if (isSil)
        {
          parametrizationAction = context.OnlineInfo.LockState == DtmContext.DeviceLockStates.UnlockedSil ? 6 : 8;
        }
        else
        {
          parametrizationAction = 4;
        }

        VvoDataItemInt action = new VvoDataItemInt(DeviceDataModel.ActionParametrizationActionName(context.DtmFamily)) { Value = parametrizationAction };

        // PIN and action go in one Write call, PIN first in the array.
        CommunicationActionStatus status = vvoStack.Write(new[] { pin, action }, Subaddress, cancelActivity.Token);
        if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
          return false;

        bool unlockDone = false;
        // This wait has no time limit. It ends when the action reads 0, on a communication error,
        // or on cancellation.
        do
        {
          Task.Delay(100, cancelActivity.Token).Wait(cancelActivity.Token);
          if (cancelActivity.IsCancellationRequested)
            return false;

          action = new VvoDataItemInt(DeviceDataModel.ActionParametrizationActionName(context.DtmFamily));
          status = vvoStack.Read(action, Subaddress, cancelActivity.Token);
          if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
            return false;

          if (action.Value == 0) unlockDone = true;
        } while (!unlockDone);

        VvoDataItemInt stateReadback = new VvoDataItemInt(DeviceDataModel.ParametrizationStateName(context.DtmFamily));
        status = vvoStack.Read(stateReadback, Subaddress, cancelActivity.Token);
        if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
          return false;
        // The same readback value maps differently on the two paths. For example, 0 gives
        // UnlockedSil after a SIL call but Unlocked after a non-SIL call, and 2 gives LockedSil
        // versus Locked.
        if (isSil)
        {
          if (stateReadback.Value == 2) // LockedSIL
          {
            context.OnlineInfo.LockState = DtmContext.DeviceLockStates.LockedSil;
          }
          else if (stateReadback.Value == 4) // LockedFailure
          {
            context.OnlineInfo.LockState = DtmContext.DeviceLockStates.LockedFailure;
          }
          else // Unlocked
          {
            context.OnlineInfo.LockState = DtmContext.DeviceLockStates.UnlockedSil;
          }
        }
        else
        {
          if (stateReadback.Value == 0)
          {
            context.OnlineInfo.LockState = DtmContext.DeviceLockStates.Unlocked;
          }
          else
          {
            context.OnlineInfo.LockState = DtmContext.DeviceLockStates.Locked;
          }
        }

        // The resulting lock state is mirrored into the parametrization-state variable as its
        // integer value.
        var item = GetParametrizationStateVariable(context, instanceVariables);
        item.ValueInt = (int)context.OnlineInfo.LockState;
      }
      return true;
    }


    /// <summary>
    /// Schutzartverriegelung auf Fuzion ser lässt sie PM2 ignorieren
    /// </summary>
    /// <param name="context"></param>
    /// <param name="instanceVariables"></param>
    /// <param name="dataContainer"></param>
    /// <returns></returns>
    [ExportedMethod("StartAuthorizationLockPM2Assistent")]
    internal bool LockPM2(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
    {
      // Writes the authorization code, parsed as a long from the string container, to
      // AuthorizationStateWrite. It then polls AuthorizationState every 100 ms until it reads 0,
      // and on 0 sets the variable online to 0 and LockState to Unlocked.
      using (new CommunicationToken(ref cancelActivity, waitForActivity))
      {
        long authorizationCode = long.Parse((string)dataContainer);
        VvoDataItemLong AuthorizationState = new VvoDataItemLong("AuthorizationStateWrite") { Value = authorizationCode };
        CommunicationActionStatus status = vvoStack.Write(new[] { AuthorizationState }, Subaddress, cancelActivity.Token);
        if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
          return false;

        bool writeDone = false;
        // The UTC deadline is checked after each delay and before each read, which allows roughly
        // 100 polls. When the deadline passes, the method returns true without touching the
        // variable or LockState.
        var timeOut = DateTime.UtcNow.AddSeconds(10);
        do
        {
          Task.Delay(100, cancelActivity.Token).Wait(cancelActivity.Token);
          if (cancelActivity.IsCancellationRequested)
            return false;

          if (DateTime.UtcNow.CompareTo(timeOut) > 0) return true;

          AuthorizationState = new VvoDataItemLong("AuthorizationState");
          status = vvoStack.Read(AuthorizationState, Subaddress, cancelActivity.Token);
          if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
            return false;

          if (AuthorizationState.Value == 0) writeDone = true;
        } while (!writeDone);

        instanceVariables.GetVariable("AuthorizationState").SetOnlineValue(0);
        context.OnlineInfo.LockState = DtmContext.DeviceLockStates.Unlocked;
      }
      return true;
    }


    /// <summary>
    /// Schutzartverriegelung auf Fuzion ser lässt sie PM2 ignorieren
    /// </summary>
    /// <param name="context"></param>
    /// <param name="instanceVariables"></param>
    /// <param name="dataContainer"></param>
    /// <returns></returns>
    [ExportedMethod("StartAuthorizationUnlockPM2Assistent")]
    internal bool UnlockPM2(DtmContext context, InstanceVariables instanceVariables, object dataContainer)
    {
      // Same pattern as LockPM2, but the code is written straight to AuthorizationState and the
      // done value is 2. On success the variable is set online to 2 and LockState to Unlocked.
      using (new CommunicationToken(ref cancelActivity, waitForActivity))
      {
        long authorizationCode = long.Parse((string)dataContainer);
        VvoDataItemLong AuthorizationState = new VvoDataItemLong("AuthorizationState") { Value = authorizationCode };
        CommunicationActionStatus status = vvoStack.Write(new[] { AuthorizationState }, Subaddress, cancelActivity.Token);
        if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
          return false;

        bool writeDone = false;
        // After the 10-second deadline the method also returns true, leaving the variable and
        // LockState unchanged.
        var timeOut = DateTime.UtcNow.AddSeconds(10);
        do
        {
          Task.Delay(100, cancelActivity.Token).Wait(cancelActivity.Token);
          if (cancelActivity.IsCancellationRequested)
            return false;

          if (DateTime.UtcNow.CompareTo(timeOut) > 0) return true;

          AuthorizationState = new VvoDataItemLong("AuthorizationState");
          status = vvoStack.Read(AuthorizationState, Subaddress, cancelActivity.Token);
          if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
            return false;

          if (AuthorizationState.Value == 2) writeDone = true;
        } while (!writeDone);

        instanceVariables.GetVariable("AuthorizationState").SetOnlineValue(2);
        context.OnlineInfo.LockState = DtmContext.DeviceLockStates.Unlocked;
      }
      return true;
    }



    #region Echokurve speichern
    /// <summary>
    /// Read the echo signal storage 
    /// </summary>
    /// <param name="context"></param>
    /// <param name="data"></param>
    /// <param name="selection"></param>
    /// <returns></returns>
    public bool ReadComparisonCurve(DtmContext context, InstanceVariables data, string selection = null)
    {
      // All device work is done by EchoCurveStorage. The optional selection is passed through
      // unchanged (null by default), and Run's result becomes the return value.
      bool result = false;
      using (new CommunicationToken(ref cancelActivity, waitForActivity))
      {
        var communication = new EchoCurveStorage
        {
          Subaddress = Subaddress,
          Context = context,
          DevData = data,
          VvoStack = this.VvoStack,
          TransactionList = DeviceDataModel.DeviceModel.TransactionList
        };

        result = communication.Run(selection, cancelActivity);
      }

      return result;
    }
    #endregion
  }
}
