/*
 * Reads device parameters over VVO communication into the instance-variable store DevData, and
 * turns stored values into typed items or backups. GetDataItem and GetFileParameterDataItem look
 * up one parameter by name in ParameterList and map it either to a transaction-based data item or
 * to a file-number definition. ReadInitialDeviceParameter reads the device version for the
 * platform, then the clock difference, then the start page's variables. For MetV2 devices it then
 * continues into ReadInitialDeviceParameterMetV2. Other entry points read block, documentation or
 * file-parameter sets, check a CancellationToken and advance ProgressPhaseDefinition between
 * steps, while StoreBackupAsync stamps export metadata into DevData before copying it, so those
 * stamps end up in the saved or uploaded backup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model.Interfaces;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class DeviceDataModel : IDiagnosis
    {
        #region lesen und schreiben einzelner Elemente
        /// <summary>
        /// Builds a typed VvoDataItem for parameter id from its current value in DevData, using the
        /// data type its transaction declares for it. Returns null in several cases: the parameter
        /// is unknown or has no transaction name, the transaction is missing or is a command, the
        /// variable does not exist for blockType/blockIndex, or the transaction has no content
        /// entry for id. Data types not listed in the switch also give null.
        /// </summary>
        internal static VvoDataItem GetDataItem(
            string id,
            Parameters ParameterList,
            Transactions TransactionList,
            InstanceVariables DevData,
            DtmContext Context,
            int blockIndex = 0,
            string blockType = default)
        {
            VvoDataItem result = null;


            // The argument is built before any early return because the PreWriteAction function
            // and the property lookups below are evaluated against it. The shared DeviceModel
            // supplies it when present; otherwise it is built from the lists passed in.
            DtmMethodArgument dtmParameter;
            if (DeviceModel != null)
                dtmParameter = DeviceModel.CreateDtmMethodArgument(blockIndex);
            else
                dtmParameter = new DtmMethodArgument(DevData, Context, default, blockIndex, ParameterList);

            Parameter parameter = ParameterList.Items.GetItemByName(id);

            // Parameters without a transaction name produce no item here; the file-based ones
            // among them are handled by GetFileParameterDataItem.
            if (parameter != null && String.IsNullOrEmpty(parameter.TransactionName))
            {
                return null;
            }

            if (parameter != null && !String.IsNullOrEmpty(parameter.TransactionName))
            {
                Transaction transaction = TransactionList.Items.GetItemByName(parameter.TransactionName);

                if (transaction == null)
                    return null;

                // Transactions flagged as commands never produce a data item.
                if (transaction.IsCommand)
                    return null;

                // dataItem ist hier die selben daten, nur nochmal in der VVO Variable. 
                InstanceVariable dataItem = DevData.GetVariable(id, blockType, blockIndex);

                if (dataItem == null)
                    return null;

                // Only the first content entry whose ParameterName equals id is used, and its
                // DataType selects the item class below.
                TransactionContent transactionItem = transaction.Content.Where(c => c.ParameterName == id).FirstOrDefault();

                if (transactionItem == null)
                    return null;

                switch (transactionItem.DataType)
                {
                    // Bin0 and all integer widths up to 32 bits share VvoDataItemInt and read
                    // ValueInt. Int64 has its own case because it reads ValueLong.
                    case VvoTransaction.VVODataTypes.Bin0:
                    case VvoTransaction.VVODataTypes.Int8:
                    case VvoTransaction.VVODataTypes.Int16:
                    case VvoTransaction.VVODataTypes.Int32:
                    case VvoTransaction.VVODataTypes.UInt32:
                        result = new VvoDataItemInt(id);
                        (result as VvoDataItemInt).Value = dataItem.ValueInt;
                        break;

                    case VvoTransaction.VVODataTypes.Ascii:
                        result = new VvoDataItemString(id);
                        (result as VvoDataItemString).Value = dataItem.ValueStr;

                        // D21400354: Bevor der String auf den Device geschrieben wird, muss geprüft werden, ob das Feld ASCII Code (z.B. AlphanumericEntry)
                        // hinterlegt hat. Ist dem so, wird es entsprechend codiert.
                        // Hintergrund: Die Color Parameter müssen wegen der Kompatiblität (Darstellung im Message Log) auf den Device geschrieben werden.
                        // Ist aber oft ASCII Coded. Wird nun gewünscht den Typ String aus der EDD zu lesen werden diese Zeichen also falsch interpretiert.
                        // Der Default Wert enthält hier dann z.B. {84}{68}{50}{83}, das ist bereits korrekt ASCII-Coded. Muss also hier codiert werden.
                        ElementProperty preWriteAction = parameter.PropertyList.GetItemByName("PreWriteAction");
                        // The function result is cast to string, so a non-string return from the
                        // PreWriteAction function would throw InvalidCastException here.
                        if (preWriteAction != null && preWriteAction is ElementPropertyMethod)
                        {
                            ElementPropertyMethod preWriteMethod = preWriteAction as ElementPropertyMethod;
                            (result as VvoDataItemString).Value = (string)Context.FunctionCall.InvokeFunction(preWriteMethod.Function, dtmParameter, ".");
                        }
                        break;

                    case VvoTransaction.VVODataTypes.Octet:
                        // Octet values are held in DevData as a string and turned into bytes
                        // through ByteArray.HexToBytes.
                        result = new VvoDataItemByteArray(id);
                        (result as VvoDataItemByteArray).Value = ByteArray.HexToBytes(dataItem.ValueStr);
                        break;

                    case VvoTransaction.VVODataTypes.Float:
                        // Convert.ToSingle narrows the stored double to float, so extra digits are
                        // rounded off. For example, 0.1234567891 becomes about 0.1234568.
                        result = new VvoDataItemFloat(id);
                        (result as VvoDataItemFloat).Value = Convert.ToSingle(dataItem.ValueDbl);
                        break;

                    case VvoTransaction.VVODataTypes.Int64:
                        result = new VvoDataItemLong(id);
                        (result as VvoDataItemLong).Value = dataItem.ValueLong;
                        break;

                    default:
                        break;
                }

                // Each flag below is evaluated for blockType through dtmParameter. When the
                // property is absent the default is false or 0, and the casts expect bool and int
                // values.
                if (result != null)
                {
                    // The version check reads Context.OnlineInfo.FirmwareVersion, so the result
                    // depends on OnlineInfo having been filled before this call.
                    result.IsCompatibleWithDeviceVersion = parameter.CheckVersion(Context.OnlineInfo.FirmwareVersion);
                    result.IsDynamic = (bool)parameter.GetPropertyValue("Dynamic", false, blockType, dtmParameter);
                    result.IsReadonly = (bool)parameter.GetPropertyValue("Readonly", false, blockType, dtmParameter);
                    result.UploadException = (int)parameter.GetPropertyValue("UploadException", 0, blockType, dtmParameter);
                    result.DownloadException = (int)parameter.GetPropertyValue("DownloadException", 0, blockType, dtmParameter);
                    result.DownloadOrder = (int)parameter.GetPropertyValue("DownloadOrder", 0, blockType, dtmParameter);

                    // BlockNo is a byte, so only indices 0 to 255 are kept. For example,
                    // blockIndex 300 takes the else branch, is stored as block 0 and leaves
                    // BlockType unset.
                    if (blockIndex < 256)
                    {
                        result.BlockNo = (byte)blockIndex;

                        // Wir holen Performancebedingt immer die Werte des ersten Block, wir müssen uns den Typ extra holen
                        ElementPropertyConst blockTypeProperty = parameter.PropertyList.GetItemByName("BlockType") as ElementPropertyConst;

                        // BlockType is taken only from a constant property with a non-empty value;
                        // otherwise the item keeps its own default.
                        if (blockTypeProperty != null && !String.IsNullOrEmpty(blockTypeProperty.ConstValue))
                        {
                            result.BlockType = blockTypeProperty.ConstValue;
                        }
                    }
                    else
                    {
                        result.BlockNo = 0;
                    }

                    // The item keeps a reference to the InstanceVariable it was built from.
                    result.Variable = dataItem;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a VariableDefinition only for a parameter that exists, has no transaction name
        /// and has a FileNo property greater than zero. Otherwise it returns null.
        /// </summary>
        internal static VariableDefinition GetFileParameterDataItem(
            string id,
            Parameters ParameterList,
            Transactions TransactionList,
            InstanceVariables DevData,
            DtmContext Context,
            int blockIndex = 0,
            string blockType = default)
        {
            VariableDefinition result = null;

            Parameter parameter = ParameterList.Items.GetItemByName(id);

            if (parameter != null && String.IsNullOrEmpty(parameter.TransactionName))
            {
                // Wenn der Parameter noch nicht im Model angelegt wurde, mit der DD abgleichen, ob es ein Hantercoded Parameter gibt.
                int fileNo = (int)parameter.GetPropertyValue("FileNo", 0);
                int fileIndex = (int)parameter.GetPropertyValue("FileIndex", 0);

                // FileNo defaults to 0 when the property is missing, so such parameters return
                // null. For example, FileNo 3 and FileIndex 12 give a definition with those two
                // values cast to byte.
                if(fileNo > 0)
                {
                    result = new VariableDefinition()
                    {
                        Id = id,
                        FileNo = (byte)fileNo,
                        FileIndex = (byte)fileIndex
                    };
                }
            }

            return result;
        }

        /// <summary>
        /// Reads every variable used on the page Additional_APP_LoadPageForSearch. It returns true
        /// whether or not the page exists, and the result of ReadDeviceParameter is not passed on.
        /// </summary>
        public bool ReadDeviceParameterForSearch()
        {
            var page = Pages.Items.GetItemByName("Additional_APP_LoadPageForSearch");

            if (page != null)
            {
                var idList = new List<string>();

                foreach (UsedVariable used in page.UsedVariables)
                {
                    idList.Add(used.Name);
                }

                if (idList.Count > 0)
                {
                    // Pause and Resume bracket the batch read of the collected ids.
                    Scheduler.Pause();
                    ReadDeviceParameter(idList);
                    Scheduler.Resume();
                }
            }

            return true;
        }



        #endregion

        /// <summary>
        /// Returns false when the version read fails, or on Profinet devices when the UTC clock
        /// read fails; otherwise it returns the result of the start-page read and, for MetV2, the
        /// MetV2 read. On success a device in state Authenticated moves to Ready.
        /// skipLoadedParameter and forDashboard are only forwarded to the MetV2 read.
        /// </summary>
        public bool ReadInitialDeviceParameter(bool skipLoadedParameter = false, bool forDashboard = false)
        {
            // Progress is suppressed during the version and clock reads and switched back on
            // before either return below.
            if (ProgressPhaseDefinition != null)
                ProgressPhaseDefinition.SuppressProgress = true;

            bool result;
            // The version-read path is chosen first by the platform string and then by the
            // measuring type decoded from DeviceTypeId. Only the proTrac branch also checks and
            // corrects the SIL state, and only after its version read succeeded.
            if (Context.Plattform == "P3")
            {
                result = VvoCommunication.ReadDeviceVersionP3(Context, DevData);
            }
            else
            {
                ZalvarenSubDeviceId subid = new ZalvarenSubDeviceId(Context.DeviceTypeId);

                if (subid.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                {
                    result = VvoCommunication.ReadDeviceVersionProtrac(Context, DevData);

                    if (result)
                        result = VvoCommunication.CheckAndCorrectProtracSilState(Context, DevData);
                }
                else
                {
                    result = VvoCommunication.ReadDeviceVersionP2(Context, DevData);
                }
            }

            if (IsDeviceWithIntegratedBle)
            {
                // Devices with integrated BLE get a VVO maximum length of 100 before the later
                // parameter reads.
                VvoCommunication.VvoStack.SetMaxVvoLen(100);
            }

            // Hole mal die Soft.Version XML Datei, es wird nur für die Header Ausgabe benötigt.
            InstanceVariable plicscomVersion = DevData.GetVariable(PlicscomVersionParameter);
            // The version value is stored even when the device version read failed.
            if (plicscomVersion != null)
            {
                plicscomVersion.SetOnlineValue(VvoCommunication.ReadPlicscomVersion());
            }

            if (result)
            {
                // Hole mal die Zeitdifferenz zwischen Device und DTM und am PC
                // die Zeitdifferenz ist aber eigentlich uninteressant, denn in die File wird die Originalzeit am PC gespeichert.
                InstanceVariable deviceTimeDiff = DevData.GetVariable("ActualTimeDifference");
                // The clock difference is read only when the version read succeeded, the
                // ActualTimeDifference variable exists and the function set for this namespace
                // reports a real-time clock.
                DtmMethodsBase dtmMethodsBase = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
                if (deviceTimeDiff != null && dtmMethodsBase.RealTimeClockAvailable(new DtmMethodArgument(DevData, Context, null)))
                {
                    // Profinet devices are compared in UTC against DateTime.UtcNow, other devices
                    // in local time against DateTime.Now. A failed UTC read leaves result false,
                    // so the whole method returns false.
                    if (new P3FmcwFunctions().IsProfinetDevice(Context.DeviceTypeId))
                    {
                        // Zunächsteinmal lesen wir die UCT-Zeit
                        result = VvoCommunication.ReadUtcDateTime(Context, DevData, out DateTime deviceTime, TransactionList, delegate (int percent)
                        {
                        });
                        if (result)
                        {
                            // The difference is PC time minus device time in whole seconds,
                            // truncated toward zero. For example, device 10:00:00 and PC 10:00:30
                            // give 30, and a device clock running ahead gives a negative value.
                            var deviceTimeDiffSec = (long)DateTime.UtcNow.Subtract(deviceTime).TotalSeconds;
                            deviceTimeDiff.SetOnlineValue(deviceTimeDiffSec);
                        }
                    }
                    else
                    {
                        result = VvoCommunication.ReadDateTime(Context, DevData, out DateTime deviceTime, TransactionList, delegate (int percent)
                        { });
                        if (result)
                        {
                            var deviceTimeDiffSec = (long)DateTime.Now.Subtract(deviceTime).TotalSeconds;
                            deviceTimeDiff.SetOnlineValue(deviceTimeDiffSec);
                        }
                        else
                        {
                            // A failed local-time read stores 0 and sets result back to true, so
                            // the initial read continues.
                            deviceTimeDiff.SetOnlineValue(0);
                            // Zeitdifferenz wird nur informativ gelesen
                            result = true;
                        }
                    }
                }
            }

            if (ProgressPhaseDefinition != null)
                ProgressPhaseDefinition.SuppressProgress = false;

            if (!result)
            {
                return false;
            }

            // These four parameters are excluded from the start-page read even though the page
            // uses them.
            var skipParameter = new[] { "AdjustMaxPhysical", "AdjustMinPhysical", "LinTabX", "LinTabY"};
            bool ret = true;

            if (ret)
            {
                Page page = Pages.getPageByName("Additional_StartPage");

                if (page != null)
                {
                    var parameter = new List<string>();

                    foreach (UsedVariable used in page.UsedVariables)
                    {
                        if (!skipParameter.Contains(used.Name))
                        {
                            parameter.Add(used.Name);
                        }
                    }

                    // The variables are read and the context's online info refreshed only if at
                    // least one variable remains. A missing or empty page leaves ret true.
                    if (parameter.Count > 0)
                    {
                        ret = ReadDeviceParameter(parameter);
                        SetContextOnlineInfo();
                    }
                }
            }

            // MetV2 devices also need their block configuration read, but only after the
            // start-page read succeeded.
            if (ret && IsMetV2(Context.DeviceTypeId))
            {
                ret = ReadInitialDeviceParameterMetV2(skipLoadedParameter, forDashboard);
            }

            if (State == States.Authenticated && ret)
            {
                State = States.Ready;
            }

            return ret;
        }

        /// <summary>
        /// Sets the maximum relay and current counts, then reads EB, measurement-loop and AB
        /// configuration, parametrization state and display configuration in that order.
        /// ProgressPhaseDefinition is advanced once after each of the first three reads.
        /// forDashboard switches off profile data for the loop and AB reads. The read results are
        /// not checked, so the method returns true.
        /// </summary>
        public bool ReadInitialDeviceParameterMetV2(bool skipLoadedParameter = false, bool forDashboard = false)
        {
            DtmMethodArgument par = CreateDtmMethodArgument();

            var methods = new MetV2Functions();
            methods.SetMaxRelaisCount(par);
            methods.SetMaxCurrentCount(par);
            bool readProfileData = !forDashboard;

            VvoCommunication.ReadMetV2EbConfiguration(par);
            if (ProgressPhaseDefinition != null) ProgressPhaseDefinition.CurrentPhase++;

            VvoCommunication.ReadMetV2MeasurementLoopConfiguration(par, readProfileData);
            if (ProgressPhaseDefinition != null) ProgressPhaseDefinition.CurrentPhase++;

            VvoCommunication.ReadMetV2AbConfiguration(par, ParameterList, TransactionList, readProfileData, skipLoadedParameter);
            if (ProgressPhaseDefinition != null) ProgressPhaseDefinition.CurrentPhase++;

            // Parametrisierungsstatus lesen
            VvoCommunication.ReadParametrizationStateP3V2(DevData, Context);

            ReadMetV2DisplayConfiguration();

            return true;
        }
        
        /// <summary>
        /// Reads the same three configurations as ReadInitialDeviceParameterMetV2, but always with
        /// profile data and with a cancellation check after each; a cancel returns false. Trend
        /// configuration and trend-memory management are read only when the device trend is
        /// visible, and the data logger only when IsCompatibleVersion("D") also holds. Display
        /// configuration is read last and the method returns true.
        /// </summary>
        public bool ReadAllBlockParameterMetV2(System.Threading.CancellationToken cancel, bool skipLoadedParameter = false)
        {
            DtmMethodArgument par = CreateDtmMethodArgument();

            var readProfileData = true;

            VvoCommunication.ReadMetV2EbConfiguration(par);
            if (cancel.IsCancellationRequested)
                return false;

            VvoCommunication.ReadMetV2MeasurementLoopConfiguration(par, readProfileData);
            if (cancel.IsCancellationRequested)
                return false;

            VvoCommunication.ReadMetV2AbConfiguration(par, ParameterList, TransactionList, readProfileData, skipLoadedParameter);
            if (cancel.IsCancellationRequested)
                return false;

            var methods = new MetV2Functions();
            if (methods.DeviceTrendVisible(par))
            {
                ReadMetV2TrendConfiguration();

                if (methods.IsCompatibleVersion("D", par.Variables))
                {
                    ReadMetV2DataLoggerConfiguration();
                }

                VvoCommunication.ReadMetDeviceTrendMemoryManagement(Context, DevData);
            }

            ReadMetV2DisplayConfiguration();

            return true;
        }


        public bool ReadAllDeviceParameterPlicsmobile2(System.Threading.CancellationToken cancel)
        {
            bool result;

            // There are eighteen parts: sixteen of weight 1, advanced by the fifteen loop reads
            // and by ReadAllMbData, and two of weight 50, which make up 100 of the 116 total.
            ProgressPhase ph = new ProgressPhase { RelativePart = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 50, 50 } };
            ProgressPhaseDefinition = ph;

            // Loops 1 to 15 are read one by one. A failed read or a cancel returns false at once,
            // and the remaining loops are not read.
            for (int i = 1; i <= 15; i++)
            {
                result = VvoCommunication.ReadPlicsmobileMeasurementLoop(Context, DevData, null, i);
                if (cancel.IsCancellationRequested || !result)
                {
                    return false;
                }
                ProgressPhaseDefinition.CurrentPhase++;
            }

            if (cancel.IsCancellationRequested)
                return false;

            result = VvoCommunication.ReadAllMbData(Context, DevData);
            if (cancel.IsCancellationRequested || !result)
                return false;
            ProgressPhaseDefinition.CurrentPhase++;

            List<VariableDefinition>  idList = new List<VariableDefinition>();

            // Uses the same rule as GetFileParameterDataItem (no transaction name, FileNo above
            // 0), so every file parameter is collected and read in a single ReadFileParameter
            // call.
            foreach (Parameter parameter in ParameterList.Items)
            {
                if (parameter != null && String.IsNullOrEmpty(parameter.TransactionName))
                {
                    // Wenn der Parameter noch nicht im Model angelegt wurde, mit der DD abgleichen, ob es ein Hantercoded Parameter gibt.
                    int fileNo = (int)parameter.GetPropertyValue("FileNo", 0);
                    int fileIndex = (int)parameter.GetPropertyValue("FileIndex", 0);

                    if (fileNo > 0)
                    {
                        idList.Add(new VariableDefinition()
                        {
                            Id = parameter.Name,
                            FileNo = (byte)fileNo,
                            FileIndex = (byte)fileIndex
                        });
                    }
                }
            }

            // The method returns this file-read result. The post-processing below runs even when
            // the read failed.
            result = ReadFileParameter(idList, p => OnProgress(p));
            Plicsmobile2Functions methods = new Plicsmobile2Functions();

            // Berichtigung des Parameters PppModemApnFB(bestimmt ob der Parameter editierbar ist oder nicht). 
            // Die Funktion "Plicsmobile2Functions.GetPppModemApnPostUpload(..)" wird nach dem Hochladen des Devices ausgeführt. 
            // D20400388: Einschränkung der Bearbeitbarkeit des Parameters "PPP Modem APN f" (TBD: Bearbeitung der Parameter).
            methods.GetPppModemApnPostUpload(CreateDtmMethodArgument());

            // MaxFbCount is read again on each pass, and blocks are numbered from 1. For example,
            // MaxFbCount 3 processes blocks 1, 2 and 3, each mapped to an item number by
            // ItemNoFromBlockNo, and the pre-edit checks run only where IsMstActive is true.
            for (int fbNumber = 1; fbNumber <= DevData.GetVariable("MaxFbCount").ValueInt; fbNumber++)
            {
                DtmMethodArgument par = new DtmMethodArgument(DevData, Context, Dictionary, methods.ItemNoFromBlockNo(fbNumber, "FB", Context.DeviceTypeId), ParameterList);
                if (methods.IsMstActive(par))
                {
                    methods.PreEditFbSensorAddess(par);
                    methods.PreEditFbValueSelCheck_SensorValue(par);
                    methods.PreEditFbValueSelCheck_Pv(par);
                    methods.PreEditFbValueSelCheck_Sv(par);
                    methods.PreEditFbValueSelCheck_Tv(par);
                    methods.PreEditFbValueSelCheck_Qv(par);
                }
            }

            return result;
        }

        /// <summary>
        /// Reads all parameters including dynamic values, then device information, order texts and
        /// echo-curve data, reporting through the popup callback. errorInfo collects one localized
        /// text per failed step, each followed by a space. A failure of the parameter or
        /// device-information read returns false at once, while order-text and echo-curve failures
        /// are recorded and the method continues.
        /// </summary>
        public bool ReadDeviceDocumentationData(System.Threading.CancellationToken cancel, out string errorInfo, Action<ProgressInformation> progressCallback)
        {
            PopupProgressCallback = progressCallback;

            PopupProgressCallback?.Invoke(new ProgressInformation() { Title = Dictionary.Text("6103") });

            errorInfo = "";

            bool result = ReadAllDeviceParameter(cancel, true);
            if (!result || cancel.IsCancellationRequested)
            {
                errorInfo += Dictionary.Text("3580") + " ";
                return false;
            }

            result = ReadDeviceInformation(out DeviceInformation deviceInfo) == ServiceResult.Okay;

            if (!result || cancel.IsCancellationRequested)
            {
                errorInfo += Dictionary.Text("textA_vdsID_91") + " ";
                return false;
            }

            // Order texts go into the two array variables by position: entry n writes
            // DeviceDetailsColA{n} and DeviceDetailsColB{n}, so the third entry writes ColA2 and
            // ColB2. Entries with no matching variable are skipped by the null-conditional calls.
            InstanceVariableArray columnA = DevData.GetVariable("DeviceDetailsColA") as InstanceVariableArray;
            InstanceVariableArray columnB = DevData.GetVariable("DeviceDetailsColB") as InstanceVariableArray;

            if (columnA != null && columnB != null)
            {
                PopupProgressCallback?.Invoke(new ProgressInformation() { Title = Dictionary.Text("textB_sId_221007_071700") });

                result = ReadOrderText(out IEnumerable<OrderText> orderTextList, p => { progressCallback(new ProgressInformation { Percent = p }); }) == ServiceResult.Okay;

                if (!result)
                {
                    errorInfo += Dictionary.Text("4754") + " ";
                }

                if (orderTextList != null && result && (!cancel.IsCancellationRequested))
                {
                    var nr = 0;
                    foreach (var entry in orderTextList)
                    {
                        InstanceVariable variableColA = columnA.Variables.GetItemByID($"DeviceDetailsColA{nr}");
                        InstanceVariable variableColB = columnB.Variables.GetItemByID($"DeviceDetailsColB{nr}");

                        variableColA?.SetOnlineValue(entry.Characteristic);

                        variableColB?.SetOnlineValue(entry.Value);

                        nr++;
                    }

                    // Both arrays are marked Ok after the loop, even when fewer entries than
                    // variables came back.
                    columnA.Status = InstanceVariables.InstanceDataStatusTypes.Ok;
                    columnB.Status = InstanceVariables.InstanceDataStatusTypes.Ok;
                }
            }

            // Among the echo-curve results, only DeviceCommunicationNotPossible counts as a
            // failure; any other service result leaves result unchanged.
            if (deviceInfo.IsEchoCurveAvailable)
            {
                ServiceResult serviceResult;
                serviceResult = ReadEchoCurveData(GetEchoDiagramBaseData().SelectableCurveTypes, EchoCurveTypes.Resolution.None, out EchoDiagram _,
                    new Action<int>(p => { progressCallback(new ProgressInformation() { Percent = p }); }), true);
                if (serviceResult == ServiceResult.DeviceCommunicationNotPossible)
                {
                    result = false;
                    errorInfo += Dictionary.Text("textA_sId_131217_171149") + " ";
                }

                // A comparison curve is read only when the functions for this namespace are
                // P3Functions and report echo-curve storage.
                if (DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace) is P3Functions devFunctions && devFunctions.EchoCurveStorageAvailable(CreateDtmMethodArgument()))
                {
                    VvoCommunication.ReadComparisonCurve(Context, DevData, null);
                }
            }

            PopupProgressCallback = null;
            return result;
        }

        /// <summary>
        /// Creating a backup is a full parameter read into DevData; StoreBackupAsync then
        /// serializes that state.
        /// </summary>
        public bool CreateBackup(System.Threading.CancellationToken cancel, bool includeDynamicValues)
                => ReadAllDeviceParameter(cancel, includeDynamicValues);

        /// <summary>
        /// Writes the export time as an OLE automation date, the app version into both the creation
        /// and last-save fields, and the source "APP" into DevData. It then copies the variables
        /// and drops the PIN entries from the copy. ExportToFile writes indented UTF-8 XML to
        /// fileName; every other backup type uploads through the parameter backup service.
        /// </summary>
        public async Task<InsertState> StoreBackupAsync(BackupType backupType = BackupType.UploadToWebService, string fileName = null)
        {
            var infoService = Ioc.Current.GetInstance<IInfoService>();
            var appVersion = infoService.AppVersionName;
            var exportTime = DateTime.Now;

            DevData.GetVariable("ExportTime").SetOnlineValue(OsSpecificMethods.ToOADate(exportTime));
            DevData.GetVariable("DtmVersionCreation").SetOnlineValue(appVersion);
            DevData.GetVariable("DTMVersionLastSave").SetOnlineValue(appVersion);
            DevData.GetVariable("BackupSource").SetOnlineValue("APP");
            
            var serialNumber = DevData.GetVariable("Serialnumber").ValueLong;
            // The serial number text defaults to the numeric value, so 12345678 gives "12345678".
            // It is replaced by the ASCII serial when the function set reports one.
            var serialNumberAscii = serialNumber.ToString();

            var func = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
            if (func.SerialnumberAsciiAvailable())
            {
                serialNumberAscii = DevData.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
            }

            // Variablenbank kopieren
            var dataCopy = DtmMethodsBase.CreateBackupParameterset(DevData, DeviceModel.CreateDtmMethodArgument());

            // The three PIN-related variables are removed from dataCopy, so they appear in neither
            // the file nor the upload. Any that are missing are skipped.
            var toRemove = new[] { "Pin", "DeviceNewPinActivate", "DeviceNewPin" };
            foreach (var item in toRemove)
            {
                var element = dataCopy.GetVariable(item);
                if (element != null)
                    dataCopy.Variables.Remove(element);
            }

            switch (backupType)
            {
                case BackupType.ExportToFile:
                    // A null or empty fileName returns FileNameNotDefinedError before anything is
                    // written.
                    if (string.IsNullOrEmpty(fileName))
                    {
                        return InsertState.FileNameNotDefinedError;
                    }

                    // The serialized string is parsed into an XmlDocument so it can be written out
                    // again as indented UTF-8. Async = true is required for FlushAsync on an
                    // XmlWriter.
                    var document = new XmlDocument();
                    document.LoadXml(dataCopy.Serialize());

                    using (var writer = XmlWriter.Create(fileName,
                            new XmlWriterSettings { Encoding = Encoding.UTF8, Indent = true, Async = true }))
                    {
                        document.Save(writer);
                        await writer.FlushAsync();
                        writer.Close();
                    }

                    return InsertState.BackupSuccessfullCreated;
                case BackupType.UploadToWebService:
                // Unknown backup types also upload. int.Parse throws FormatException if
                // DeviceTypeId is not numeric, and the description falls back to an empty string
                // when BackupAssistDescription is missing.
                default:
                    return await Ioc.Current.GetInstance<Interfaces.IParameterBackupService>().InsertBackupAsync(
                        serialNumber: serialNumber,
                        serialnumberAscii: serialNumberAscii,
                        xml: dataCopy.Serialize(),
                        dateTime: exportTime,
                        changeCounter: 0,
                        deviceType: DevData.GetVariable("DeviceName").ValueStr,
                        dtmId: int.Parse(Context.DeviceTypeId),
                        deviceTag: DevData.GetVariable("DeviceTag").ValueStr,
                        documentType: Context.ExportFileExtension,
                        description: DevData.GetVariableOrDefault("BackupAssistDescription", string.Empty).ValueStr);
            }
        }
    }
}
