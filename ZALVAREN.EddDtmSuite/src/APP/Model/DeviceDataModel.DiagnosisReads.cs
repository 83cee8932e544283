/*
 * The diagnosis reads of the device model turn requests of the diagnosis interface into reads of
 * device variables through VvoCommunication, then build their answers from DevData, Context and
 * the loaded description. ReadVariables is the common read path: it maps names to data items of
 * the description, drops those it cannot map and uploads the rest. Measurement values take one of
 * three ways by device type. ReadEventLog keeps the event generation that CheckForNewEventData
 * compares with. ReadEchoCurveData picks the P2 or P3 request by Context.Plattform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The reads of the diagnosis interface: device information, measurement values, the event
    /// log and the echo curve.
    /// </summary>
    public partial class DeviceDataModel
    {
        /// <summary>
        /// The curve sets a device can deliver; GetEchoDiagramBaseData picks this one for P2, and
        /// for P3 one of the next two, by whether P3Functions.IsFlex holds for the device type.
        /// </summary>
        private const EchoCurve.EchoCurvesSelection EchoCurvesP2 =
            EchoCurve.EchoCurvesSelection.EchoCurve | EchoCurve.EchoCurvesSelection.FalseSignalSuppressionCurve | EchoCurve.EchoCurvesSelection.EchoData;

        private const EchoCurve.EchoCurvesSelection EchoCurvesP3 =
            EchoCurve.EchoCurvesSelection.Raw | EchoCurve.EchoCurvesSelection.PullUpFiltered | EchoCurve.EchoCurvesSelection.Detection |
            EchoCurve.EchoCurvesSelection.FalseSignal | EchoCurve.EchoCurvesSelection.FixedParameter;

        private const EchoCurve.EchoCurvesSelection EchoCurvesFlexP3 =
            EchoCurve.EchoCurvesSelection.Raw | EchoCurve.EchoCurvesSelection.PullUpFiltered | EchoCurve.EchoCurvesSelection.Baseline |
            EchoCurve.EchoCurvesSelection.FixedParameter | EchoCurve.EchoCurvesSelection.BaselineDifference;

        /// <summary>
        /// Null when DevData is not loaded or has no such variable, so a missing identity field in
        /// the device information comes out null instead of throwing.
        /// </summary>
        private string ValueOf(string name)
        {
            return DevData?.GetVariable(name)?.ValueStr;
        }

        /// <summary>
        /// Reads the named variables from the device into DevData.
        /// </summary>
        private bool ReadVariables(IEnumerable<string> names, CancellationToken cancel)
        {
            // Distinct keeps a variable from being uploaded twice, e.g. a status reference shared
            // by two requested values; names GetDataItem cannot map give null and are dropped.
            List<VvoDataItem> items = names.Distinct()
                .Select(n => GetDataItem(n, ParameterList, TransactionList, DevData, Context))
                .Where(i => i != null)
                .ToList();
            // The token is checked once, before the upload, and is not handed to UploadParameter.
            if (cancel.IsCancellationRequested)
                return false;
            // With nothing mappable there is nothing to read, and that counts as success;
            // VvoCommunication is not checked for null here.
            return items.Count == 0 || VvoCommunication.UploadParameter(items, this);
        }

        public ServiceResult ReadDeviceInformation(out DeviceInformation deviceInformation)
        {
            deviceInformation = null;
            // Both are set by loading the device description, so without them there is no device
            // to report on.
            if (DevData == null || Context == null)
                return ServiceResult.DeviceCommunicationNotPossible;
            // May be null; IsEchoCurveAvailable is then false instead of a call on null.
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
            // All values come from DevData as last read; nothing is read from the device here.
            deviceInformation = new DeviceInformation
            {
                Name = ValueOf("DeviceName"),
                SerialNumber = GetSerialnumber(DevData, true),
                Tag = ValueOf("DeviceTag"),
                SoftwareVersion = ValueOf("SoftwareVersion"),
                HardwareVersion = ValueOf("HardwareVersion"),
                DeviceAddress = ValueOf("DeviceAddress"),
                TypeNumber = ValueOf("SubDeviceType"),
                IsEventLogAvailable = Context.Plattform == "P3" || IsPlicsmobile2(Context.DeviceTypeId),
                IsEchoCurveAvailable = functions != null && functions.EchoCurveAvailable(Context.DeviceTypeId),
                VvoGeneration = Context.Plattform == "P3" ? DeviceInformation.VvoGenerations.VVO3 : DeviceInformation.VvoGenerations.VVO2,
                PlicscomSerialnumber = ValueOf(PlicscomSerialnumberParameter),
                PlicscomVersion = ValueOf(PlicscomVersionParameter)
            };
            return ServiceResult.Success;
        }

        /// <summary>
        /// The measurement values the device description offers; the list is cached for the
        /// status bar and the trend.
        /// </summary>
        public ServiceResult ReadMeasurementValuesList(out IEnumerable<MeasurementValueDescriptor> measurementValues, bool useDtmFunction = false)
        {
            measurementValues = null;
            if (Context == null || ParameterList == null)
                return ServiceResult.Fail;
            // Only a P3Functions set offers the measurement value list; for any other set the cast
            // gives null and the result is Fail.
            MvItemInfoList list = (DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace) as P3Functions)?.MeasValueList(CreateDtmMethodArgument());
            if (list == null)
                return ServiceResult.Fail;
            // A list split into blocks is flattened into the items of all its blocks; otherwise
            // its own items are taken.
            IEnumerable<MvItemInfo> items = list.Blocks != null
                ? list.Blocks.Cast<MvItemInfoList>().SelectMany(b => b.Items)
                : list.Items;
            // Items whose name is no parameter of the description are left out.
            List<MeasurementValueDescriptor> descriptors = items
                .Where(i => ParameterList.Items.GetItemByName(i.Name) != null)
                .Select(i => new MeasurementValueDescriptor { ID = i.Name, Label = i.Label })
                .ToList();
            // The cache and its update flag are set together under _lockObject.
            lock (_lockObject)
            {
                _measurementValuesListCache = descriptors;
                _measurementValuesListCacheNeedsUpdate = false;
            }
            measurementValues = descriptors;
            return ServiceResult.Success;
        }

        public ServiceResult ReadMeasurementValues(IEnumerable<MeasurementValueRequest> requestedValues, out IEnumerable<MeasurementValue> values)
        {
            return ReadMeasurementValues(requestedValues, out values, CancellationToken.None);
        }

        /// <summary>
        /// Reads the requested values (and their status and peak parameters) from the device.
        /// </summary>
        public ServiceResult ReadMeasurementValues(IEnumerable<MeasurementValueRequest> requestedValues, out IEnumerable<MeasurementValue> values, CancellationToken cancel)
        {
            values = null;
            List<MeasurementValue> list = new List<MeasurementValue>();
            bool ok;
            // The device type chooses the reader; Context is used here without a null check.
            if (IsPlicsmobile2(Context.DeviceTypeId))
                ok = ReadMeasurementValuesPM(list, requestedValues, cancel);
            else if (IsMetV2(Context.DeviceTypeId))
                ok = ReadMeasurementValuesMetV2(list, requestedValues, cancel);
            else
            {
                List<string> names = new List<string>();
                foreach (MeasurementValueRequest request in requestedValues)
                {
                    Runtime.DeviceDescription.Parameter param = ParameterList.Items.GetItemByName(request.ID);
                    if (param == null)
                        continue;
                    names.Add(request.ID);
                    // The status reference is added whenever the parameter has one as a string;
                    // the four peak parameters only when the request asks for peak values. E.g. a
                    // request without peak values for a parameter whose StatusReference is
                    // "XStatus" reads the value and XStatus.
                    foreach (string related in new[] { "StatusReference", "PeakValueMin", "PeakValueMax", "PeakTimeMin", "PeakTimeMax" })
                    {
                        if ((related == "StatusReference" || request.ReadPeakValues) && param.GetPropertyValue(related, null) is string id)
                            names.Add(id);
                    }
                }
                ok = ReadVariables(names, cancel);
                // The answer list is filled only after a successful read that was not cancelled.
                if (ok && !cancel.IsCancellationRequested)
                    GetRequestedMeasurementValues(requestedValues, list, CreateDtmMethodArgument());
            }
            // A cancel after a successful read still gives Fail and leaves values null.
            if (!ok || cancel.IsCancellationRequested)
                return ServiceResult.Fail;
            values = list;
            return ServiceResult.Success;
        }

        public ServiceResult ReadEventLog(out EventLog eventLog, Action<int> ProgressCallback, CancellationToken cancel)
        {
            eventLog = null;
            HistoryStorage storage = new HistoryStorage();
            // The token is not passed to the read; it is checked only once the whole log has been
            // read.
            bool ok = VvoCommunication.ReadEventStorage(Context, DevData, storage, TransactionList, Dictionary, ParameterList, ProgressCallback);
            if (!ok || cancel.IsCancellationRequested)
                return ServiceResult.Fail;
            // Kept only on success; the generation is what CheckForNewEventData compares the
            // device's counter with.
            _accumulatedEventListCache = storage.Items;
            _eventLogGeneration = storage.Generation;
            eventLog = storage.ToEventLog(CreateDtmMethodArgument());
            return ServiceResult.Success;
        }

        /// <summary>
        /// Null until the first successful ReadEventLog.
        /// </summary>
        private long? _eventLogGeneration;

        /// <summary>
        /// New events are there when the device's event counter differs from the one of the last read log.
        /// </summary>
        public ServiceResult CheckForNewEventData(out bool newDataAvailable)
        {
            // Starts true, so a failed read returns Error with new data assumed.
            newDataAvailable = true;
            if (!ReadVariables(new[] { HistoryStorage.GenerationParameter }, CancellationToken.None))
                return ServiceResult.Error;
            long? generation = DevData.GetVariable(HistoryStorage.GenerationParameter)?.ValueLong;
            // Before any log was read the kept generation is null, so a read counter of, say, 5
            // differs and reports new data; a counter that could not be found reports new data
            // too.
            newDataAvailable = generation == null || generation != _eventLogGeneration;
            return ServiceResult.Success;
        }

        public EchoDiagramBaseData GetEchoDiagramBaseData()
        {
            bool p3 = Context?.Plattform == "P3";
            // Without a context p3 is false and the P2 set is taken, so Context.DeviceTypeId is
            // only reached for P3.
            EchoCurve.EchoCurvesSelection selectable = !p3 ? EchoCurvesP2 : P3Functions.IsFlex(Context.DeviceTypeId) ? EchoCurvesFlexP3 : EchoCurvesP3;
            // Labels go to single-bit curve values of the selectable set: c & (c - 1) is zero only
            // for one set bit, e.g. 0x0004 & 0x0003 = 0 is kept while 0x0006 & 0x0005 = 4 is
            // dropped; Distinct collapses enum names that share a value.
            return new EchoDiagramBaseData
            {
                YAxisType = EchoCurveTypes.YAxisType.DB,
                YRangeMin = 0,
                YRangeMax = 120,
                SelectableCurveTypes = selectable,
                DefaultCurve = EchoCurve.EchoCurvesSelection.EchoCurve,
                EchoCurveLabels = Enum.GetValues(typeof(EchoCurve.EchoCurvesSelection)).Cast<EchoCurve.EchoCurvesSelection>().Distinct()
                    .Where(c => (selectable & c) == c && ((ushort)c & ((ushort)c - 1)) == 0)
                    .ToDictionary(c => c, c => c.ToString())
            };
        }

        public ServiceResult ReadEchoCurveData(EchoCurve.EchoCurvesSelection curves, EchoCurveTypes.Resolution resolution, out EchoDiagram data, Action<int> ProgressCallback)
        {
            // The short overload loads the curves without preparing them for documentation.
            return ReadEchoCurveData(curves, resolution, out data, ProgressCallback, false);
        }

        /// <summary>
        /// Loads the selected curves through the echo loader of the device's platform.
        /// </summary>
        public ServiceResult ReadEchoCurveData(EchoCurve.EchoCurvesSelection curves, EchoCurveTypes.Resolution resolution, out EchoDiagram data, Action<int> ProgressCallback, bool prepareForDocumentation)
        {
            data = null;
            // Both the model's IsConnected and the adapter must be present and connected before
            // any upload starts.
            if (VvoCommunication == null || _bluetoothAdapter == null || !IsConnected)
                return ServiceResult.DeviceCommunicationNotPossible;
            bool ok;
            // Both branches hand the request to EchoUpload and take the curve from request.Data;
            // only the request type differs by platform.
            if (Context.Plattform == "P3")
            {
                EchoCurveRequestP3 request = new EchoCurveRequestP3 { Curves = curves, XResolution = resolution };
                ok = VvoCommunication.EchoUpload(Context, DevData, TransactionList, request, ProgressCallback, prepareForDocumentation);
                data = request.Data;
            }
            else
            {
                EchoCurveRequestP2 request = new EchoCurveRequestP2 { Curves = curves, XResolution = resolution };
                ok = VvoCommunication.EchoUpload(Context, DevData, TransactionList, request, ProgressCallback, prepareForDocumentation);
                data = request.Data;
            }
            // On failure the adapter's link tells a lost connection
            // (DeviceCommunicationNotPossible) from a failed read (Fail).
            if (!ok)
                return _bluetoothAdapter.IsConnected() ? ServiceResult.Fail : ServiceResult.DeviceCommunicationNotPossible;
            // Success needs both a successful upload and curve data left in the request.
            return data != null ? ServiceResult.Success : ServiceResult.Fail;
        }
    }
}
