/*
 * Reads and writes named parameters of the connected device through the VVO stack, with the shared
 * device data model supplying the description. Names are first narrowed by Existing to those the
 * device data holds. ItemsOf turns them into data items, and ReadNamed or WriteNamed then take a
 * CommunicationToken and call the stack with Subaddress, the fresh cancellation token and
 * OnProgress. Block jobs repeat this once per block index, and ProTrac table jobs build one item
 * per array element. Each token covers a single stack call, so jobs made of several reads let
 * other jobs run between their parts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The device jobs that read or write named parameters of the device description: versions,
    /// states, configurations and tables of the device families.
    /// </summary>
    public partial class VvoDeviceCommunication
    {
        /// <summary>
        /// Read once into a local by most jobs, so one call works on one model instance even if
        /// DeviceModel changes meanwhile.
        /// </summary>
        private static DeviceDataModel Model => DeviceDataModel.DeviceModel;

        /// <summary>
        /// The data items of the named parameters the description knows (a block's with blockType).
        /// </summary>
        private static List<VvoDataItem> ItemsOf(DtmContext context, InstanceVariables devData, IEnumerable<string> names, int blockIndex = 0, string blockType = default)
        {
            // Without the description's parameter and transaction lists no name can be resolved,
            // so every caller sees an empty list and reports false.
            if (Model?.ParameterList == null || Model.TransactionList == null)
                return new List<VvoDataItem>();
            // A null context falls back to the model's own context. Names the description does not
            // know give null and are dropped, so the list can be shorter than names.
            return names.Select(n => DeviceDataModel.GetDataItem(n, Model.ParameterList, Model.TransactionList, devData, context ?? Model.Context, blockIndex, blockType))
                .Where(i => i != null)
                .ToList();
        }

        /// <summary>
        /// Reads the named parameters into the device data; false when none is known or the read fails.
        /// </summary>
        private bool ReadNamed(DtmContext context, InstanceVariables devData, IEnumerable<string> names, int blockIndex = 0, string blockType = default)
        {
            // The items are built before the token is taken, so resolving names never holds up
            // another job.
            List<VvoDataItem> items = ItemsOf(context, devData, names, blockIndex, blockType);
            if (items.Count == 0)
                return false;
            // The token blocks until the job before has ended, then replaces cancelActivity.
            // Reading cancelActivity.Token below therefore gets the new source, which is why the
            // field is passed by ref.
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "ReadNamed"))
            {
                // No per-item progress filter is given; only the stack's progress callback reaches
                // OnProgress.
                var status = vvoStack.Read(items, Subaddress, cancelActivity.Token, null, OnProgress);
                // Read values are stored whatever the status, so items the device did answer still
                // reach devData.
                StoreReadValues(items, devData, null);
                // Only the overall stack status decides the result here; the items' own VvoStatus
                // is not checked.
                return status.Status == CommunicationActionStatus.StatusValue.Ok;
            }
        }

        /// <summary>
        /// Writes the values of the named parameters from the device data.
        /// </summary>
        private bool WriteNamed(DtmContext context, InstanceVariables devData, IEnumerable<string> names, int blockIndex = 0, string blockType = default)
        {
            List<VvoDataItem> items = ItemsOf(context, devData, names, blockIndex, blockType);
            if (items.Count == 0)
                return false;
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "WriteNamed"))
            {
                // The write counts as done only if the stack reports Ok and every item's VvoStatus
                // is 0, the OK status of VVO answers.
                var status = vvoStack.Write(items, Subaddress, cancelActivity.Token, OnProgress);
                return status.Status == CommunicationActionStatus.StatusValue.Ok && items.All(i => i.VvoStatus == 0);
            }
        }

        /// <summary>
        /// Keeps the names the device data has a variable for; a null devData keeps none, so the
        /// read or write that follows reports false.
        /// </summary>
        private static IEnumerable<string> Existing(InstanceVariables devData, params string[] names)
        {
            return names.Where(n => devData?.GetVariable(n) != null);
        }

        /// <summary>
        /// Forwards with null as the third argument to the three-argument overload.
        /// </summary>
        internal bool ReadPlicsmobileMeasurementValues(DtmContext context, InstanceVariables devData)
        {
            return ReadPlicsmobileMeasurementValues(context, devData, null);
        }

        /// <summary>
        /// Forwards with null as the third argument to the three-argument overload.
        /// </summary>
        internal bool ReadMetV2MeasurementValues(DtmContext context, InstanceVariables devData)
        {
            return ReadMetV2MeasurementValues(context, devData, null);
        }

        #region versions and states

        public bool ReadDeviceVersionP3(DtmContext context, InstanceVariables devData)
        {
            // Any of the four names missing from this device's data is left out; if none is
            // present the job reports false.
            return ReadNamed(context, devData, Existing(devData, "SoftwareVersion", "HardwareVersion", "DeviceRevision", "SerialNumberAscii_SerialNumberAscii"));
        }

        public bool ReadDeviceVersionP2(DtmContext context, InstanceVariables devData)
        {
            return ReadNamed(context, devData, Existing(devData, "SoftwareVersion", "HardwareVersion", "SoftwareVersionString"));
        }

        public bool ReadDeviceVersionProtrac(DtmContext context, InstanceVariables devData)
        {
            // A ProTrac reports its version through the same parameters as a P2 device.
            return ReadDeviceVersionP2(context, devData);
        }

        /// <summary>
        /// Reads the SIL state of a ProTrac; the context's lock state follows it.
        /// </summary>
        public bool CheckAndCorrectProtracSilState(DtmContext context, InstanceVariables devData)
        {
            IEnumerable<string> names = Existing(devData, "ParameterizationState_State");
            // A device without this parameter has no SIL state to read, which counts as success
            // rather than failure.
            if (!names.Any())
                return true;
            bool ok = ReadNamed(context, devData, names);
            // The lock state is copied only after a good read, so a failed read leaves the
            // previous lock state in place.
            if (ok && context?.OnlineInfo != null)
                context.OnlineInfo.LockState = (DtmContext.DeviceLockStates)devData.GetVariable("ParameterizationState_State").ValueInt;
            return ok;
        }

        /// <summary>
        /// The version of the PLICSCOM the device is reached through, as the device reports it.
        /// </summary>
        public string ReadPlicscomVersion()
        {
            // The item is built straight from the parameter constant rather than through ItemsOf,
            // so it does not depend on the loaded description.
            VvoDataItemString version = new VvoDataItemString(DeviceDataModel.PlicscomVersionParameter);
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "ReadPlicscomVersion"))
            {
                var status = vvoStack.Read(version, Subaddress, cancelActivity.Token);
                // Returns null on a stack failure and also when the device refuses the item.
                return status.Status == CommunicationActionStatus.StatusValue.Ok && version.VvoStatus == 0 ? version.Value : null;
            }
        }

        public bool ReadParametrizationStateP3V2(InstanceVariables devData, DtmContext context)
        {
            VvoDataItemInt state = new VvoDataItemInt("ParameterizationState_State");
            VvoDataItemInt connectionState = new VvoDataItemInt("ParameterizationState_ConnectionState");
            VvoDataItemInt busId = new VvoDataItemInt("ParameterizationState_BusId");
            CommunicationActionStatus status;
            // The token covers only the read; it is released before the model is updated below.
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "ReadParametrizationStateP3V2"))
            {
                status = vvoStack.Read(new VvoDataItem[] { state, connectionState, busId }, Subaddress, cancelActivity.Token);
            }
            // Only the state item's VvoStatus is checked; the connection state and bus id are
            // passed on as they were read.
            if (status.Status != CommunicationActionStatus.StatusValue.Ok || state.VvoStatus != 0)
                return false;
            DeviceDataModel.UpdateParamState(state, connectionState, busId, devData, context);
            return true;
        }

        public bool ReadDeviceStatusPM2(DtmContext context, InstanceVariables devData, out NamurStatus namurStatus, out string zalvarenStatus, out string battPercent, out float internalSupplyVoltage)
        {
            // The battery values are first taken from what devData already holds, so the out
            // values are set even when the status read fails.
            bool ok = ReadDeviceStatusMetV2(context, devData, out namurStatus, out zalvarenStatus);
            battPercent = devData.GetVariable("BatteryStatus")?.ValueStr;
            internalSupplyVoltage = devData.GetVariable("InternalSupplyVoltage")?.ValueFloat ?? 0f;
            if (ok)
            {
                // This second read takes its own token, and its outcome does not change the
                // result, which reflects the status read only.
                ReadNamed(context, devData, Existing(devData, "BatteryStatus", "InternalSupplyVoltage"));
                battPercent = devData.GetVariable("BatteryStatus")?.ValueStr;
                internalSupplyVoltage = devData.GetVariable("InternalSupplyVoltage")?.ValueFloat ?? 0f;
            }
            return ok;
        }

        /// <summary>
        /// Reads the device state; its NAMUR state follows the state code (see MetV2Functions).
        /// </summary>
        public bool ReadDeviceStatusMetV2(DtmContext context, InstanceVariables devData, out NamurStatus namurStatus, out string zalvarenStatus)
        {
            // SYNTAX_ERROR is what callers see when the read fails.
            namurStatus = NamurStatus.SYNTAX_ERROR;
            zalvarenStatus = null;
            if (!ReadNamed(context, devData, Existing(devData, "DeviceState", "NamurState")))
                return false;
            InstanceVariable namur = devData.GetVariable("NamurState");
            // A missing DeviceState counts as 0.
            int state = devData.GetVariable("DeviceState")?.ValueInt ?? 0;
            // A NamurState read from the device wins. Otherwise the state code is derived from
            // DeviceState padded to three digits, so a state of 7 is passed as "007".
            namurStatus = namur != null
                ? (NamurStatus)namur.ValueInt
                : (NamurStatus)new MetV2Functions().GetNamurStatusFromState(null, state.ToString("000"));
            // The raw state without padding, so 7 gives "7".
            zalvarenStatus = state.ToString(CultureInfo.InvariantCulture);
            return true;
        }

        /// <summary>
        /// Reads one measured value (and its unit) of a device with a measured value list of its own.
        /// </summary>
        public bool ReadSingleMeasurementValuePM2(DtmContext context, InstanceVariables devData, string measurementValueId, out MeasurementValue measurementValue)
        {
            measurementValue = null;
            // The measured value id itself is the parameter name read.
            if (!ReadNamed(context, devData, new[] { measurementValueId }))
                return false;
            InstanceVariable variable = devData.GetVariable(measurementValueId);
            measurementValue = new MeasurementValue
            {
                ID = measurementValueId,
                NumericValue = variable.ValueDbl,
                FormattedValue = variable.ValueStr,
                Unit = devData.GetVariable(measurementValueId + "Unit")?.ValueStr ?? "",
                MeasurementValueStatus = MeasurementValue.Status.OK
            };
            return true;
        }

        public bool ReadSingleMeasurementValueMetV2(DtmContext context, InstanceVariables devData, string measurementValueId, out MeasurementValue measurementValue)
        {
            return ReadSingleMeasurementValuePM2(context, devData, measurementValueId, out measurementValue);
        }

        /// <summary>
        /// The type number (P29) of a VVO2 device, null when it cannot be read.
        /// </summary>
        public int? ReadVvo2P29(CancellationToken cancel)
        {
            VvoDataItemInt typeNo = new VvoDataItemInt("P29");
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "ReadVvo2P29"))
            {
                // Cancelled through the caller's token, not the job's own, so CancelActivity does
                // not stop this read.
                var status = vvoStack.Read(typeNo, Subaddress, cancel);
                return status.Status == CommunicationActionStatus.StatusValue.Ok && typeNo.VvoStatus == 0 ? typeNo.Value : (int?)null;
            }
        }

        #endregion

        #region configurations

        private bool ReadBlocks(DtmMethodArgument arg, string blockType, string countVariable, bool skipLoaded)
        {
            // A missing count variable means no blocks, and the job then reports true without
            // talking to the device.
            int count = arg.Variables.GetVariable(countVariable)?.ValueInt ?? 0;
            bool ok = true;
            // Blocks are numbered from 1. With a count of 3, ReadNamed runs for blocks 1, 2 and 3,
            // each under its own token.
            for (int block = 1; block <= count; block++)
            {
                // All variables of the block type are read for every block, and skipLoaded leaves
                // out those already holding an IstwertOk value. The name list is rebuilt for each
                // block.
                IEnumerable<string> names = arg.Variables.Variables.Cast<InstanceVariable>()
                    .Where(v => v.BlockType == blockType && (!skipLoaded || v.Status != InstanceVariables.InstanceDataStatusTypes.IstwertOk))
                    .Select(v => v.ID).Distinct();
                if (names.Any())
                    ok &= ReadNamed(arg.Context, arg.Variables, names, block, blockType);
            }
            return ok;
        }

        public bool ReadMetV2EbConfiguration(DtmMethodArgument arg)
        {
            // EB blocks, counted by MaxEbCount.
            return ReadBlocks(arg, "EB", "MaxEbCount", false);
        }

        public bool ReadMetV2MeasurementLoopConfiguration(DtmMethodArgument arg, bool readProfileData)
        {
            // FB blocks, counted by MaxFbCount.
            return ReadBlocks(arg, "FB", "MaxFbCount", false);
        }

        public bool ReadMetV2AbConfiguration(DtmMethodArgument arg, Parameters parameterList, Transactions transactionList, bool readProfileData, bool skipLoadedParameter)
        {
            // AB blocks, counted by MaxAbCount; with skipLoadedParameter only the AB variables not
            // yet read successfully are requested.
            return ReadBlocks(arg, "AB", "MaxAbCount", skipLoadedParameter);
        }

        public bool ReadMetDeviceTrendMemoryManagement(DtmContext context, InstanceVariables devData)
        {
            // Every variable whose ID starts with "TrendMemory" is read in one job at block index
            // 0.
            return ReadNamed(context, devData, devData.Variables.Cast<InstanceVariable>().Select(v => v.ID).Where(id => id.StartsWith("TrendMemory")));
        }

        public bool ActivateDataLoggerMetV2(int activate, int maxTbCount, Action<ProgressInformation> progressCallback)
        {
            DeviceDataModel model = Model;
            if (model == null)
                return false;
            bool ok = true;
            // A maxTbCount of 0 writes nothing and returns true; a missing model returns false.
            for (int block = 1; block <= maxTbCount; block++)
            {
                // The value is placed as the offline value of that TB block's variable, which
                // WriteNamed then sends.
                model.DevData.GetVariable("TbActivate", "TB", block)?.SetOfflineValue(activate);
                ok &= WriteNamed(model.Context, model.DevData, new[] { "TbActivate" }, block, "TB");
                // Progress is reported after each block, for example block 2 of 4, whether or not
                // its write succeeded.
                progressCallback?.Invoke(new ProgressInformation(block, maxTbCount));
            }
            return ok;
        }

        /// <summary>
        /// Reads the additional electronics of a P3 device: serial number, variant and its index,
        /// software and hardware version.
        /// </summary>
        public bool ReadAddElectronicsP3(P3Functions functions, out string serialNr, out string variant, out string variantIndex, out string softVersion, out string hardVersion)
        {
            DeviceDataModel model = Model;
            serialNr = variant = variantIndex = softVersion = hardVersion = null;
            // The order of this array fixes which out value each name fills. The three names from
            // functions come first, then software and hardware version.
            string[] names = { functions.GetParNameAddElectronicsSerialNo(), functions.GetParNameAddElectronicsVariant(), functions.GetParNameAddElectronicsVariantIndex(), "AddElectronicsSoftwareVersion", "AddElectronicsHardwareVersion" };
            if (model == null || !ReadNamed(model.Context, model.DevData, Existing(model.DevData, names)))
                return false;
            // Lookups use the full array, not the filtered one, so positions stay aligned and a
            // parameter the data lacks yields null.
            serialNr = model.DevData.GetVariable(names[0])?.ValueStr;
            variant = model.DevData.GetVariable(names[1])?.ValueStr;
            variantIndex = model.DevData.GetVariable(names[2])?.ValueStr;
            softVersion = model.DevData.GetVariable(names[3])?.ValueStr;
            hardVersion = model.DevData.GetVariable(names[4])?.ValueStr;
            return true;
        }

        public bool SlaveActivationBarP3(DtmContext context, InstanceVariables devData, bool activate)
        {
            // The flag is written as 1 for active and 0 for inactive.
            devData.GetVariable("SensorSystemConfig_IsSlaveActive")?.SetOfflineValue(activate ? 1 : 0);
            return WriteNamed(context, devData, new[] { "SensorSystemConfig_IsSlaveActive" });
        }

        public bool WriteFrequencyBandPM2(DtmContext context, InstanceVariables devData)
        {
            // If the device data has no frequency band variable, nothing is written and false is
            // returned.
            return WriteNamed(context, devData, Existing(devData, "MobileRadioFrequencyBand"));
        }

        /// <summary>
        /// Writes the position of the phone (degrees, seconds since 1970) to the device.
        /// </summary>
        public bool WriteCurrentLocation(double latitude, double longitude, long timestamp)
        {
            DeviceDataModel model = Model;
            if (model == null)
                return false;
            // All three are staged as offline values first, then sent in one write; any of them
            // the data lacks is skipped.
            model.DevData.GetVariable("Location_Latitude")?.SetOfflineValue(latitude);
            model.DevData.GetVariable("Location_Longitude")?.SetOfflineValue(longitude);
            model.DevData.GetVariable("Location_Timestamp")?.SetOfflineValue(timestamp);
            return WriteNamed(model.Context, model.DevData, Existing(model.DevData, "Location_Latitude", "Location_Longitude", "Location_Timestamp"));
        }

        #endregion

        #region tables

        /// <summary>
        /// Reads the linearization documentation of a MET block.
        /// </summary>
        public bool ReadLinearizationDocuMet(int blockNo, InstanceVariables devData)
        {
            // Reads block blockNo of type FB. Without a model ItemsOf finds nothing and the job
            // reports false.
            return ReadNamed(Model?.Context, devData, new[] { "LinearizationDocu" }, blockNo, "FB");
        }

        public bool ReadFalseSignalStorageP2(out string[] result, InstanceVariables devData, DtmContext context)
        {
            result = null;
            string[] names = { "FalseSignalSuppression", "FalseSignal", "FalseSignalScanRate" };
            if (!ReadNamed(context, devData, Existing(devData, names)))
                return false;
            // The three results follow the order of names, with an empty string for any the data
            // lacks.
            result = names.Select(n => devData.GetVariable(n)?.ValueStr ?? "").ToArray();
            return true;
        }

        public bool ReadFalseSignalManualFalseEchoesP3(out string signalTable, DtmContext context)
        {
            signalTable = null;
            DeviceDataModel model = Model;
            // Reads into the model's device data, not one supplied by the caller.
            if (model == null || !ReadNamed(context, model.DevData, Existing(model.DevData, "FalseSignalManualFalseEchoes")))
                return false;
            signalTable = model.DevData.GetVariable("FalseSignalManualFalseEchoes").ValueStr;
            return true;
        }

        /// <summary>
        /// Reads every element of an array parameter of a ProTrac (values or input addresses), each
        /// by its item number.
        /// </summary>
        public bool ProtracReadArray(string name, bool isValue, DtmContext context, InstanceVariables devData, ProTracFunctions functions)
        {
            // Only an array variable with elements can be read element by element; anything else
            // gives false.
            if (!(devData?.GetVariable(name) is InstanceVariableArray array) || array.Variables == null)
                return false;
            // Every element is requested, since count is the array's full length.
            List<VvoDataItem> items = ArrayElementItems(context, devData, array, array.Variables.Count, isValue).ToList();
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "ProtracReadArray"))
            {
                var status = vvoStack.Read(items, Subaddress, cancelActivity.Token);
                StoreReadValues(items, devData, null);
                // Unlike ReadNamed, this also requires every element's VvoStatus to be 0.
                return status.Status == CommunicationActionStatus.StatusValue.Ok && items.All(i => i.VvoStatus == 0);
            }
        }

        /// <summary>
        /// The items of the first count elements of an array parameter, each by its item number and
        /// holding the element's value: of the type the description's transaction gives the
        /// parameter, else a float for a value and an integer for an address.
        /// </summary>
        private static IEnumerable<VvoDataItem> ArrayElementItems(DtmContext context, InstanceVariables devData, InstanceVariableArray array, int count, bool isValue)
        {
            // The description's item for the whole array fixes the element type; it is null when
            // the description has no such parameter.
            VvoDataItem typed = ItemsOf(context, devData, new[] { array.ID }).FirstOrDefault();
            // The enumeration is lazy, so items are built when the caller lists them. A count
            // larger than the array simply takes all elements.
            return array.Variables.Cast<InstanceVariable>().Take(count).Select((element, index) =>
            {
                VvoDataItem item;
                // A byte array element is sent as the bytes of its hex string.
                if (typed is VvoDataItemByteArray)
                    item = new VvoDataItemByteArray(array.ID) { Value = ByteArray.HexToBytes(element.ValueStr) };
                else if (typed is VvoDataItemFloat || (typed == null && isValue))
                    item = new VvoDataItemFloat(array.ID) { Value = element.ValueFloat };
                else
                    item = new VvoDataItemInt(array.ID) { Value = element.ValueInt };
                // The element's position in the array is its item number, so the third element is
                // item 2.
                item.ItemNo = (byte)index;
                // Linking the item to its element lets a read result be stored against that
                // element.
                item.Variable = element;
                return item;
            });
        }

        public bool ProtracReadAdjLinCurve(DtmContext context, InstanceVariables devData, bool weighColumn, bool yCompensation, Action<int> progressCallback)
        {
            // Each table is a separate job with its own token, so other jobs may run between X and
            // Y.
            bool ok = ProtracReadArray("LinTabX", true, context, devData, null);
            // Progress is reported as a percentage, 50 after the X column and 100 at the end.
            progressCallback?.Invoke(50);
            ok &= ProtracReadArray("LinTabY", true, context, devData, null);
            // The Y compensation column is read only when requested.
            if (yCompensation)
                ok &= ProtracReadArray("LinTabYComp", true, context, devData, null);
            progressCallback?.Invoke(100);
            return ok;
        }

        public bool ProtracReadWeighLinCurve(DtmContext context, InstanceVariables devData, Action<int> progressCallback)
        {
            // A weigh curve is read as X and Y without compensation.
            return ProtracReadAdjLinCurve(context, devData, true, false, progressCallback);
        }

        /// <summary>
        /// Writes a lin table of a ProTrac (tableName "Level", "Density" or "Weigh"): its point count
        /// (&lt;tableName&gt;CalibrationPoints) and, for each point, its elements of the point arrays
        /// (&lt;tableName&gt;CalibrationPoint...) that the device data holds.
        /// </summary>
        public bool WriteProtracLinTable(DtmContext context, InstanceVariables devData, string tableName)
        {
            string countName = tableName + "CalibrationPoints";
            // For "Level" the count comes from LevelCalibrationPoints, and a missing count gives
            // 0, so only the count item would be written.
            int count = devData.GetVariable(countName)?.ValueInt ?? 0;
            // The count item comes first in the list, followed by the point arrays' elements.
            List<VvoDataItem> items = ItemsOf(context, devData, new[] { countName });
            // Only array variables match here, so the count variable is never matched even though
            // its name shares the prefix. With a count of 5, the first five elements of each point
            // array are added.
            foreach (InstanceVariableArray array in devData.Variables.OfType<InstanceVariableArray>().Where(v => v.ID.StartsWith(tableName + "CalibrationPoint") && v.Variables != null))
                items.AddRange(ArrayElementItems(context, devData, array, count, true));
            // Nothing known to the description and no arrays means there is nothing to write.
            if (items.Count == 0)
                return false;
            // Count and all points go in one write under one token, so no other job runs between
            // them.
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "WriteProtracLinTable"))
            {
                var status = vvoStack.Write(items, Subaddress, cancelActivity.Token, OnProgress);
                return status.Status == CommunicationActionStatus.StatusValue.Ok && items.All(i => i.VvoStatus == 0);
            }
        }

        /// <summary>
        /// Writes the work in progress of an assistant (its data block) to the device file given;
        /// its callers hold the communication token.
        /// </summary>
        private bool DownloadWorkInProgress(byte[] data, int fileNo)
        {
            // The file number picks the parameter, so file 2 is written as "WorkInProgress_2".
            VvoDataItemByteArray item = new VvoDataItemByteArray("WorkInProgress_" + fileNo) { Value = data };
            // No token is taken here. The current cancellation source belongs to the caller's job,
            // so CancelActivity stops this write too.
            var status = vvoStack.Write(new VvoDataItem[] { item }, Subaddress, cancelActivity.Token);
            return status.Status == CommunicationActionStatus.StatusValue.Ok && item.VvoStatus == 0;
        }

        /// <summary>
        /// Reads the work in progress of an assistant from the device file given; null when there is none.
        /// </summary>
        private byte[] UploadWorkInProgress(InstanceVariables instanceVariables, int fileNo)
        {
            VvoDataItemByteArray item = new VvoDataItemByteArray("WorkInProgress_" + fileNo);
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "UploadWorkInProgress"))
            {
                var status = vvoStack.Read(item, Subaddress, cancelActivity.Token);
                // A failed read or a refused item gives null, the same as when there is no work in
                // progress.
                return status.Status == CommunicationActionStatus.StatusValue.Ok && item.VvoStatus == 0 ? item.Value : null;
            }
        }

        #endregion
    }
}
