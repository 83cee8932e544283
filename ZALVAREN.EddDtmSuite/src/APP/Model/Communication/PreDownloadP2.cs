/*
 * Sends selected changed settings to the device before the full download, and picks the steps from
 * the measuring type read from the device type id. Level devices (hydrostatic pressure, flow and
 * laser) write the adjustment min and max values in an order that depends on the device's current
 * maxima. Hydrostatic devices also run a tube diameter correction and wait for it to finish.
 * Hydrostatic and flow devices write application selections while the service flag reads 0, and
 * laser devices request several echo curve channels. Capacitive devices write only medium type and
 * dielectric constant. Every device access passes Subaddress and the cancellation token to
 * VvoStack, and Run returns false as soon as a checked status fails or cancellation is seen.
 */
using System;
using System.Timers;
using ModelLibrary.Communication;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    /// <summary>
    /// Writes modified settings that must reach the device before the full download, in a fixed
    /// order, and stops at the first communication failure or cancellation.
    /// </summary>
    class PreDownloadP2 : CommunicationFunctionBase
    {
        /// <summary>
        /// Returns true only when every step that applies has finished or had nothing to send.
        /// Cancellation is checked after each device call returns, so a call that is under way
        /// finishes before Run returns false. Settings already written stay on the device, because
        /// nothing is rolled back.
        /// </summary>
        public override bool Run(object data, System.Threading.CancellationTokenSource cancelActivity)
        {
            // The hydrostatic and flow block writes these names in this array order. It writes
            // only those that exist, are Modified and resolve to a data item.
            string[] ApplicationVariables = new string[] { "MediumSolidSel", "ApplicationTypeSel", "FastChangeOfLevelSel", "VesselLiquidSel", "VesselSolidSel", "MediumLiquidSel" };
            // Besides being read, variables is written here: the statuses of TubeDiameter and
            // FalseSignal and the echo loader reference values change. These changes happen before
            // the later download runs.
            InstanceVariables variables = DevData;
            // All flags start false. A measuring type that the switch does not list leaves them
            // false, so nothing is written and Run returns true.
            bool isLevel = false;
            bool isFlow = false;
            bool isDistance = false;
            bool isHydrostatic = false;
            bool isCapacitive = false;

            // The measuring type decides which groups below run; flow and distance also count as
            // level, while capacitance runs only its own group.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(Context.DeviceTypeId);
            // The switch has no default branch. Only the four listed types set any flag.
            switch (zalvarenSubDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.HydrostaticPressure:
                    isLevel = true;
                    isHydrostatic = true;
                    break;

                case ZalvarenSubDeviceId.MeasuringTypes.Flow:
                    isLevel = true;
                    isFlow = true;
                    break;

                case ZalvarenSubDeviceId.MeasuringTypes.laser:
                    isLevel = true;
                    isDistance = true;
                    break;

                // Capacitive does not set isLevel, so the whole level block, including the min/max
                // adjustment, is skipped for it.
                case ZalvarenSubDeviceId.MeasuringTypes.Capacitive:
                    isCapacitive = true;
                    break;
            }

            // Everything up to the closing brace of this block applies only to hydrostatic
            // pressure, flow and laser devices.
            if (isLevel)
            {
                #region Adjust MinMax

                // Runs when any of min percent, max percent or min physical is modified, or when
                // max physical is modified.
                if (!(variables.GetVariable("AdjustMinPercent").Status != InstanceVariables.InstanceDataStatusTypes.Modified
                    && variables.GetVariable("AdjustMaxPercent").Status != InstanceVariables.InstanceDataStatusTypes.Modified
                    && variables.GetVariable("AdjustMinPhysical").Status != InstanceVariables.InstanceDataStatusTypes.Modified)
                     || variables.GetVariable("AdjustMaxPhysical").Status == InstanceVariables.InstanceDataStatusTypes.Modified)
                {
                    // These items are built with only a name. The Read below fills their Value
                    // with the device's current maxima, and those values then drive all four
                    // ordering choices.
                    VvoDataItemFloat ceMaxPercent1 = new VvoDataItemFloat("AdjustMaxPercent");
                    VvoDataItemFloat ceMaxPhysical1 = new VvoDataItemFloat("AdjustMaxPhysical");
                    // The current device maxima are read first so the writes can be ordered
                    // without the device seeing min above max in between.
                    CommunicationActionStatus status1 = VvoStack.Read(new VvoDataItemFloat[] { ceMaxPercent1, ceMaxPhysical1 }, Subaddress, cancelActivity.Token);
                    // A read is accepted only when the summed item status is Ok. A partial item
                    // failure therefore aborts the step just as a communication error would.
                    if (status1.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                        return false;
                    // Cancellation is checked even after a successful call, so a request made
                    // during the read stops the sequence before the first write.
                    if (cancelActivity.IsCancellationRequested)
                        return false;
                    // If the device max percent is at least the new min, the min goes first;
                    // otherwise the max goes first. For example, device max 80 and new min 20
                    // writes min first, then max.
                    VvoDataItemFloat value = ceMaxPercent1.Value >= variables.GetVariable("AdjustMinPercent").ValueFloat ? value = new VvoDataItemFloat("AdjustMinPercent") { Value = variables.GetVariable("AdjustMinPercent").ValueFloat } : value = new VvoDataItemFloat("AdjustMaxPercent") { Value = variables.GetVariable("AdjustMaxPercent").ValueFloat };
                    // Each value is written on its own, so the device checks every single change
                    // against the pair's current state.
                    status1 = VvoStack.Write(new VvoDataItemFloat[] { value }, Subaddress, cancelActivity.Token);
                    if (status1.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                        return false;
                    if (cancelActivity.IsCancellationRequested)
                        return false;
                    // Same ordering decision for the physical pair, based on the device max
                    // physical read above.
                    value = ceMaxPhysical1.Value >= variables.GetVariable("AdjustMinPhysical").ValueFloat ? new VvoDataItemFloat("AdjustMinPhysical") { Value = variables.GetVariable("AdjustMinPhysical").ValueFloat } : new VvoDataItemFloat("AdjustMaxPhysical") { Value = variables.GetVariable("AdjustMaxPhysical").ValueFloat };
                    // Both physical writes use the device max physical from the first read. The
                    // percent writes done in between do not change that decision.
                    status1 = VvoStack.Write(new VvoDataItemFloat[] { value }, Subaddress, cancelActivity.Token);
                    // This write and the later physical one only abort on a communication error,
                    // while the percent writes abort on any non-Ok item status.
                    if (status1.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                        return false;
                    // The check is made at once, so a cancel between the physical write and the
                    // second percent write leaves one pair only half updated.
                    if (cancelActivity.IsCancellationRequested)
                        return false;
                    // Second write of each pair is the opposite member of the first, so both min
                    // and max are always written.
                    value = ceMaxPercent1.Value >= variables.GetVariable("AdjustMinPercent").ValueFloat ? new VvoDataItemFloat("AdjustMaxPercent") { Value = variables.GetVariable("AdjustMaxPercent").ValueFloat } : new VvoDataItemFloat("AdjustMinPercent") { Value = variables.GetVariable("AdjustMinPercent").ValueFloat };
                    // Worked case: if the device max percent is 80 and the new min is 20, the min
                    // was written first and the max is written now. If the device max is 10 and
                    // the new min is 20, the max went first and the min is written now.
                    status1 = VvoStack.Write(new VvoDataItemFloat[] { value }, Subaddress, cancelActivity.Token);
                    if (status1.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                        return false;
                    if (cancelActivity.IsCancellationRequested)
                        return false;
                    // The physical pair mirrors the percent pair: whichever member was not written
                    // at the earlier physical step is written here.
                    value = ceMaxPhysical1.Value >= variables.GetVariable("AdjustMinPhysical").ValueFloat ? new VvoDataItemFloat("AdjustMaxPhysical") { Value = variables.GetVariable("AdjustMaxPhysical").ValueFloat } : new VvoDataItemFloat("AdjustMinPhysical") { Value = variables.GetVariable("AdjustMinPhysical").ValueFloat };
                    status1 = VvoStack.Write(new VvoDataItemFloat[] { value }, Subaddress, cancelActivity.Token);
                    if (status1.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                        return false;
                    if (cancelActivity.IsCancellationRequested)
                        return false;
                }

                #endregion

                //Level specific parameters
                if (isHydrostatic)
                {
                    // Indexed access here throws if TubeDiameter is absent, unlike GetVariable
                    // elsewhere.
                    if (variables.Variables["TubeDiameter"].Status == InstanceVariables.InstanceDataStatusTypes.Modified)
                    {
                        // The value comes from the instance variables, even though the status
                        // check above reads the same entry by indexer.
                        VvoDataItemFloat val = new VvoDataItemFloat("TubeDiameter") { Value = variables.GetVariable("TubeDiameter").ValueFloat };

                        CommunicationActionStatus status = VvoStack.Write(new VvoDataItemFloat[] { val }, Subaddress, cancelActivity.Token);
                        if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                            return false;
                        if (cancelActivity.IsCancellationRequested)
                            return false;

                        // intval is reassigned before each write and each poll, so it is left
                        // unset here.
                        VvoDataItemInt intval;
                        // The correction transaction is registered on demand, once per transaction
                        // list, so the write below can resolve its name.
                        if (TransactionList.Items.GetItemByName("TubeDiameterCorrection") == null)
                        {
                            // All fields are fixed constants. The transaction holds one Byte
                            // parameter with the same name as the transaction, so the item name
                            // used below resolves through this entry.
                            TransactionList.Items.Add(new VvoTransaction()
                            {
                                Name = "TubeDiameterCorrection",
                                Protocol = "vvo",
                                Escape = 1,
                                Number = 16,
                                IndexList = new VvoIndex[]
                                    {
                                        new VvoIndexConst() { IndexValue = 1 },
                                        new VvoIndexConst() { IndexValue = 0 },
                                        new VvoIndexConst() { IndexValue = 0 },
                                        new VvoIndexConst() { IndexValue = 0 },
                                    },
                                Content = new TransactionContent[] {
                                        new TransactionContent()
                                        {
                                            ParameterName = "TubeDiameterCorrection",
                                            DataType = VvoTransaction.VVODataTypes.Byte,
                                            Version = 1
                                        }
                                    },
                            });
                        }

                        // Writing 1 asks the device to apply the tube diameter correction.
                        intval = new VvoDataItemInt("TubeDiameterCorrection") { Value = 1 };

                        // The correction write is checked only for a communication error. Other
                        // item statuses let the polling go ahead.
                        status = VvoStack.Write(new VvoDataItem[] { intval }, Subaddress, cancelActivity.Token);
                        if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                            return false;
                        if (cancelActivity.IsCancellationRequested)
                            return false;

                        // Marked complete before polling so the later download does not send the
                        // diameter again.
                        variables.GetVariable("TubeDiameter").Status = InstanceVariables.InstanceDataStatusTypes.DownloadComplete;

                        // Polls until the device resets the flag to 0; there is no timeout, only
                        // cancellation or a communication error ends it early.
                        do
                        {
                            // A fresh item is built on every pass, so each loop test uses only the
                            // value from the read just made.
                            intval = new VvoDataItemInt("TubeDiameterCorrection");
                            status = VvoStack.Read(intval, Subaddress, cancelActivity.Token);
                            if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                                return false;
                            if (cancelActivity.IsCancellationRequested)
                                return false;
                        }
                        while (intval.Value != 0);

                    }
                }

                //Hydrostatic and Flow
                if ((isHydrostatic | isFlow) == true)
                {
                    // This read happens for every hydrostatic or flow device, whether or not the
                    // tube diameter step ran.
                    VvoDataItemInt IntServiceFlag = new VvoDataItemInt("ServiceFlag");
                    CommunicationActionStatus status = VvoStack.Read(IntServiceFlag, Subaddress, cancelActivity.Token);
                    if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                        return false;
                    if (cancelActivity.IsCancellationRequested)
                        return false;

                    // Application settings are written only when the service flag reads 0.
                    if (IntServiceFlag.Value == 0)
                    {
                        // Failures end Run at once, so the names after a failed write are neither
                        // tried nor reported.
                        foreach (string varName in ApplicationVariables)
                        {
                            InstanceVariable var = variables.GetVariable(varName);
                            // A name missing from the instance variables is skipped without error.
                            if (var != null)
                            {
                                if (var.Status == InstanceVariables.InstanceDataStatusTypes.Modified)
                                {
                                    // A null result skips the variable without error, so a name
                                    // with no matching item is simply not sent here.
                                    VvoDataItem item = DeviceDataModel.GetDataItem(varName, ParameterList, TransactionList, DevData, Context);
                                    if (item != null)
                                    {
                                        // The variable's status is not changed after this write,
                                        // unlike TubeDiameter above.
                                        status = VvoStack.Write(new VvoDataItem[] { item }, Subaddress, cancelActivity.Token);
                                        if (status.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                                            return false;
                                        if (cancelActivity.IsCancellationRequested)
                                            return false;
                                    }
                                }
                            }
                        }
                    }
                }

                //Extended Echoloader channels (if required)
                if (isDistance)
                {
                    // When PropagationVelocityCorrection is missing, the whole echo curve request
                    // sequence and the FalseSignal change are skipped.
                    if (variables.GetVariable("PropagationVelocityCorrection") != null)
                    {
                        // When the velocity correction is not yet downloaded, FalseSignal is
                        // forced to Modified so it is downloaded too.
                        if (variables.GetVariable("PropagationVelocityCorrection").Status != InstanceVariables.InstanceDataStatusTypes.DownloadComplete)
                        {
                            variables.GetVariable("FalseSignal").Status = InstanceVariables.InstanceDataStatusTypes.Modified;
                        }

                        // Each block selects a curve channel with compression 3 before requesting
                        // it; the reference variables must be set before the items are built.
                        int compression = 3;
                        // The channels are requested in the fixed order 7, 8, 1, 6 and then 0. The
                        // reference variable is updated before each request's items are built.
                        int channel = 7;
                        variables.GetVariable("EchoLoaderCurveIdRef").ValueInt = channel;
                        variables.GetVariable("EchoLoaderCurveCompressionRef").ValueInt = compression;
                        // Range limits are reread from the variables for every channel request.
                        VvoDataItemFloat CurveStart = new VvoDataItemFloat("BereichseingrenzungStart") { Value = variables.GetVariable("EchoCurveRangeLimitStart").ValueFloat };
                        VvoDataItemFloat CurveEnd = new VvoDataItemFloat("BereichseingrenzungEnd") { Value = variables.GetVariable("EchoCurveRangeLimitEnd").ValueFloat };
                        // Every curve request sends raster 1 and its request flag set to 1,
                        // together with the current range start and end.
                        VvoDataItemFloat CurveRaster = new VvoDataItemFloat("EchoLoaderCurveRaster") { Value = 1 };
                        VvoDataItemInt InitCurveCompressed = new VvoDataItemInt("EchoLoaderCurveRequestSwk") { Value = 1 };
                        // The four items go in one write, so the range, the raster and the request
                        // flag reach the device together.
                        CommunicationActionStatus status1 = VvoStack.Write(new VvoDataItem[] { CurveStart, CurveEnd, CurveRaster, InitCurveCompressed }, Subaddress, cancelActivity.Token);
                        if (status1.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                            return false;
                        if (cancelActivity.IsCancellationRequested)
                            return false;

                        // The compression reference still holds 3 from the first block. Only the
                        // channel reference changes for this request and the next two.
                        channel = 8;
                        variables.GetVariable("EchoLoaderCurveIdRef").ValueInt = channel;
                        CurveStart = new VvoDataItemFloat("BereichseingrenzungStart") { Value = variables.GetVariable("EchoCurveRangeLimitStart").ValueFloat };
                        CurveEnd = new VvoDataItemFloat("BereichseingrenzungEnd") { Value = variables.GetVariable("EchoCurveRangeLimitEnd").ValueFloat };
                        CurveRaster = new VvoDataItemFloat("EchoLoaderCurveRaster") { Value = 1 };
                        InitCurveCompressed = new VvoDataItemInt("EchoLoaderCurveRequestBlp") { Value = 1 };
                        status1 = VvoStack.Write(new VvoDataItem[] { CurveStart, CurveEnd, CurveRaster, InitCurveCompressed }, Subaddress, cancelActivity.Token);
                        if (status1.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                            return false;
                        if (cancelActivity.IsCancellationRequested)
                            return false;

                        // As before, the range limits are read from the variables again, so the
                        // current start and end are sent with channel 1.
                        channel = 1;
                        variables.GetVariable("EchoLoaderCurveIdRef").ValueInt = channel;
                        CurveStart = new VvoDataItemFloat("BereichseingrenzungStart") { Value = variables.GetVariable("EchoCurveRangeLimitStart").ValueFloat };
                        CurveEnd = new VvoDataItemFloat("BereichseingrenzungEnd") { Value = variables.GetVariable("EchoCurveRangeLimitEnd").ValueFloat };
                        CurveRaster = new VvoDataItemFloat("EchoLoaderCurveRaster") { Value = 1 };
                        InitCurveCompressed = new VvoDataItemInt("EchoLoaderCurveRequestRwkLogOld") { Value = 1 };
                        status1 = VvoStack.Write(new VvoDataItem[] { CurveStart, CurveEnd, CurveRaster, InitCurveCompressed }, Subaddress, cancelActivity.Token);
                        if (status1.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                            return false;
                        if (cancelActivity.IsCancellationRequested)
                            return false;

                        // This is the last compressed request. After it the compression reference
                        // is set to 0.
                        channel = 6;
                        variables.GetVariable("EchoLoaderCurveIdRef").ValueInt = channel;
                        CurveStart = new VvoDataItemFloat("BereichseingrenzungStart") { Value = variables.GetVariable("EchoCurveRangeLimitStart").ValueFloat };
                        CurveEnd = new VvoDataItemFloat("BereichseingrenzungEnd") { Value = variables.GetVariable("EchoCurveRangeLimitEnd").ValueFloat };
                        CurveRaster = new VvoDataItemFloat("EchoLoaderCurveRaster") { Value = 1 };
                        InitCurveCompressed = new VvoDataItemInt("EchoLoaderCurveRequestRwkLin") { Value = 1 };
                        status1 = VvoStack.Write(new VvoDataItem[] { CurveStart, CurveEnd, CurveRaster, InitCurveCompressed }, Subaddress, cancelActivity.Token);
                        if (status1.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                            return false;
                        if (cancelActivity.IsCancellationRequested)
                            return false;

                        // The echo list request uses channel 0 with no compression, and sends only
                        // the request flag.
                        compression = 0;
                        // Both references are changed before the echo list request flag is sent,
                        // so channel 0 uses compression 0.
                        channel = 0;
                        variables.GetVariable("EchoLoaderCurveIdRef").ValueInt = channel;
                        variables.GetVariable("EchoLoaderCurveCompressionRef").ValueInt = compression;
                        InitCurveCompressed = new VvoDataItemInt("EchoLoaderCurveRequestEchos") { Value = 1 };
                        status1 = VvoStack.Write(new VvoDataItem[] { InitCurveCompressed }, Subaddress, cancelActivity.Token);
                        if (status1.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                            return false;
                        if (cancelActivity.IsCancellationRequested)
                            return false;
                    }
                }
            }


            //Capacitive specific data
            if (isCapacitive)
            {
                // Medium type and dielectric constant are always written together when either one
                // changed.
                if (variables.GetVariable("MediumTypeSel").Status == InstanceVariables.InstanceDataStatusTypes.Modified ||
                    variables.GetVariable("DielectricConstant").Status == InstanceVariables.InstanceDataStatusTypes.Modified)
                {
                    // Both values come from the instance variables, so the unchanged member of the
                    // pair is sent with its current value.
                    VvoDataItemInt ceMediumTypeSelect = new VvoDataItemInt("MediumTypeSel") { Value = variables.GetVariable("MediumTypeSel").ValueInt };
                    VvoDataItemFloat ceDielectricConstant = new VvoDataItemFloat("DielectricConstant") { Value = variables.GetVariable("DielectricConstant").ValueFloat };
                    // The pair goes in one write and is checked only for a communication error,
                    // and this is the last device access in Run.
                    CommunicationActionStatus status1 = VvoStack.Write(new VvoDataItem[] { ceMediumTypeSelect, ceDielectricConstant }, Subaddress, cancelActivity.Token);
                    if (status1.Status == CommunicationActionStatus.StatusValue.CommunicationError)
                        return false;
                    if (cancelActivity.IsCancellationRequested)
                        return false;
                }
            }

            // Reached when all applicable steps succeeded or had nothing to write.
            return true;
        }
    }
}
