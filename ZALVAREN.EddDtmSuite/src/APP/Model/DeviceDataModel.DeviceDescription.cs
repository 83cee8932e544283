using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using DtmLib = CyraRen.DtmXmlsLib;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The device model's loading of the device description of a DTM, its states and units,
    /// diagnosis pages, change counters and disconnecting.
    /// </summary>
    public partial class DeviceDataModel
    {
        public bool CreateBackup(CancellationToken cancel)
        {
            return CreateBackup(cancel, false);
        }

        public bool Disconnect(string reason)
        {
            return _bluetoothAdapter?.Disconnect(reason) ?? false;
        }

        #region device description

        private T LoadDescriptionFile<T>(string dtmId, string name) where T : class
        {
            using (Stream zipped = DtmLib.GetStreamOfFile("Xml/" + dtmId + "/" + name + ".xml.gz"))
            using (Stream xml = new MemoryStream())
            {
                if (zipped == null || !_unzipper.GetSingleFileAsStream(zipped, xml))
                    return null;
                xml.Position = 0;
                return (T)new XmlSerializer(typeof(T)).Deserialize(xml);
            }
        }

        /// <summary>
        /// Loads the device description of the DTM (context, parameters, transactions, pages, menu,
        /// wizards) from the description files, adds the app's own transactions and patches to it and
        /// creates the device data for it. False when a file is missing. Without a DTM id (the
        /// device type is not known yet) only the transactions that identify and authenticate a
        /// device are set up.
        /// </summary>
        private bool ExecuteLoadParameterDefinitionsForDeviceType(string dtmId, VvoDevice device)
        {
            if (dtmId == null)
            {
                TransactionList = new Transactions();
                ParameterList = new Parameters();
                AddIdentificationParameters(TransactionList, ParameterList);
                AddAuthenticationTransactions(TransactionList);
                return true;
            }
            try
            {
                DtmContext context = LoadDescriptionFile<DtmContext>(dtmId, "Context");
                Parameters parameters = LoadDescriptionFile<Parameters>(dtmId, "Parameters");
                Transactions transactions = LoadDescriptionFile<Transactions>(dtmId, "Transactions");
                Pages pages = LoadDescriptionFile<Pages>(dtmId, "Pages");
                Treenodes menu = LoadDescriptionFile<Treenodes>(dtmId, "Treenodes");
                GenericWizards wizards = LoadDescriptionFile<GenericWizards>(dtmId, "Wizards");
                TypeInfo = LoadDescriptionFile<VvoDeviceTypeInfo>(dtmId, "DeviceTypeInfo");
                if (context == null || parameters == null || transactions == null)
                    return false;
                Context = context;
                ParameterList = parameters;
                TransactionList = transactions;
                Pages = pages ?? new Pages();
                ParameterTree = menu ?? new Treenodes();
                WizardList = wizards ?? new GenericWizards();
                AddIdentificationParameters(transactions, parameters, context.Plattform);
                AddAuthenticationTransactions(transactions);
                P2ParameterCorrections(transactions, parameters, dtmId, context.Plattform);
                if (context.Plattform == "P3")
                {
                    SpecialP3ParameterPatchesForApp(transactions, parameters, Pages);
                    AddSpecialP3Transactions();
                }
                // MET-V2 reads its lin tables (blocks 128-130) by the table number the lin curve parameter holds.
                if (IsMetV2(context.DeviceTypeId))
                    AddP2LinCurveParameter(transactions, parameters);
                AddCustomerServiceMenu(ParameterTree, context);
                InstanceVariables devData = null;
                VariableHandling.LoadDevData(parameters, true, context, ref devData, Dictionary);
                AddDescriptionBlocks(parameters, context, devData);
                if (IsMetV2(context.DeviceTypeId))
                    new MetV2Functions().CreateLtBlocks(new DtmMethodArgument(devData, context, Dictionary, 0, parameters));
                DevData = devData;
                return true;
            }
            catch (Exception e)
            {
                _logger.Log("Loading the device description failed", "DeviceDataModel", e);
                return false;
            }
        }

        /// <summary>
        /// The parameters of a block type (their BlockType property), which the device data leave
        /// out, make up the blocks of that type that their Blocks property lists (e.g. "0,1"), by
        /// default block 0, each with its default.
        /// </summary>
        private void AddDescriptionBlocks(Parameters parameters, DtmContext context, InstanceVariables devData)
        {
            foreach (Parameter parameter in parameters.Items)
            {
                string blockType = (string)parameter.GetPropertyValue("BlockType", context, devData, Dictionary, "", 0, "none");
                if (blockType == "none")
                    continue;
                foreach (string blockNo in ((string)parameter.GetPropertyValue("Blocks", context, devData, Dictionary, blockType, 0, "0")).Split(','))
                {
                    if (devData.GetVariable(parameter.Name, blockType, int.Parse(blockNo)) != null)
                        continue;
                    Group group = devData.Groups[blockType];
                    if (group == null)
                        devData.Groups.Add(group = new Group { Name = blockType });
                    Block block = group.Blocks.GetItemByName(blockNo);
                    if (block == null)
                        group.Blocks.Add(block = new Block { Name = blockNo });
                    block.Variables.Add(new InstanceVariable(parameter.Name, parameter.DtmDataType)
                    {
                        ValueStr = (string)parameter.GetPropertyValue("Default", context, devData, Dictionary, blockType, int.Parse(blockNo), ""),
                        BlockType = blockType
                    });
                }
            }
        }

        /// <summary>
        /// Puts the identity read from the start page into the context's online info.
        /// </summary>
        private void SetContextOnlineInfo()
        {
            OnlineDeviceTypeInfo info = Context?.OnlineInfo;
            if (info == null || DevData == null)
                return;
            InstanceVariable serial = DevData.GetVariable("Serialnumber");
            if (serial != null) info.SerialNumber = serial.ValueStr;
            InstanceVariable name = DevData.GetVariable("DeviceName");
            if (name != null) info.DeviceName = name.ValueStr;
            InstanceVariable firmware = DevData.GetVariable("FirmwareVersion");
            if (firmware != null) info.FirmwareVersion = firmware.ValueInt;
        }

        #endregion

        #region states

        /// <summary>
        /// NAMUR state of a VVO device state: 0 ok, 27 out of specification, 28 function check,
        /// 29 maintenance required, any other failure.
        /// </summary>
        public static NamurStatus VvoStateToNamurState(int vvoState)
        {
            switch (vvoState)
            {
                case 0: return NamurStatus.Ok;
                case 27: return NamurStatus.OutOfSpecification;
                case 28: return NamurStatus.FunctionCheck;
                case 29: return NamurStatus.MaintenanceRequired;
                default: return NamurStatus.Failure;
            }
        }

        /// <summary>
        /// The parameters that switch a simulation of a P2 device on.
        /// </summary>
        private List<string> P2SimulationEnableParameter()
        {
            return DevData.Variables.Cast<InstanceVariable>()
                .Select(v => v.ID)
                .Where(id => id.StartsWith("Simulation") && id.EndsWith("Enable"))
                .ToList();
        }

        /// <summary>
        /// Whether a simulation runs; null while its enable parameters were not read.
        /// </summary>
        private bool? IsP2SimulationActive()
        {
            List<InstanceVariable> enables = P2SimulationEnableParameter().Select(DevData.GetVariable).ToList();
            if (enables.Count == 0)
                return false;
            if (enables.Any(v => v.Status != InstanceVariables.InstanceDataStatusTypes.IstwertOk && v.Status != InstanceVariables.InstanceDataStatusTypes.Ok))
                return null;
            return enables.Any(v => v.ValueInt != 0);
        }

        /// <summary>
        /// Status parameters of a PROFIBUS PA output carry the PA status byte.
        /// </summary>
        private bool IsPaStatusParameter(string id)
        {
            return id != null && id.StartsWith("Pa") && id.EndsWith("Status");
        }

        /// <summary>
        /// The unit text of a parameter in a block: its unit code in the unit table of the device,
        /// else its unit property, else empty.
        /// </summary>
        public string GetUnit(Parameter parameter, DtmMethodArgument arg, string blockType)
        {
            if (parameter == null)
                return "";
            object code = parameter.GetPropertyValue("UnitCode", Context, DevData, Dictionary, blockType ?? "", arg?.BlockNo ?? 0, null);
            if (code is int unitCode && unitCode != 0)
                return new UnitList(Context.TypeData.UnitTableSelection).Unit(unitCode);
            return parameter.GetPropertyValue("Unit", Context, DevData, Dictionary, blockType ?? "", arg?.BlockNo ?? 0, "") as string ?? "";
        }

        #endregion

        #region diagnosis pages

        /// <summary>
        /// Reads the variables of a diagnosis page and lists each element with its label and value.
        /// </summary>
        private bool ReadDiagnosePage(List<DiagnosticValue> values, DtmMethodArgument arg, Page page)
        {
            List<string> names = page.PageElements.Where(e => e != null && DevData.GetVariable(e.ID) != null).Select(e => e.ID).Distinct().ToList();
            if (names.Count > 0 && !ReadDeviceParameter(names))
                return false;
            foreach (PageElement element in page.PageElements.Where(e => e != null && names.Contains(e.ID)))
            {
                Parameter parameter = ParameterList.Items.GetItemByName(element.ID);
                string labelId = !string.IsNullOrEmpty(element.LabelId) ? element.LabelId : parameter?.GetPropertyValue("LabelId", "") as string;
                string unit = GetUnit(parameter, arg, "");
                values.Add(new DiagnosticValue
                {
                    ID = element.ID,
                    Label = string.IsNullOrEmpty(labelId) ? element.ID : Dictionary.Text(labelId),
                    Value = (DocumentationUtil.FormattedVariableValue(element.ID, arg) + " " + unit).Trim()
                });
            }
            return true;
        }

        private bool ReadDiagnoseValuesPM(List<DiagnosticValue> values, DiagnosticValueGroup selectedTopic)
        {
            Page page = Pages.Items.GetItemByName(selectedTopic.ID);
            return page != null && ReadDiagnosePage(values, CreateDtmMethodArgument(), page);
        }

        private bool ReadDiagnoseValuesMetV2(List<DiagnosticValue> values, DiagnosticValueGroup selectedTopic)
        {
            return ReadDiagnoseValuesPM(values, selectedTopic);
        }

        #endregion

        #region change counters


        private IEnumerable<string> ChangeCounterNames()
        {
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace) ?? new DtmMethodsBase();
            return (functions.GetChangeCounterList(CreateDtmMethodArgument()) ?? "")
                .Split(',').Select(n => n.Trim()).Where(n => n.Length > 0 && DevData.GetVariable(n) != null);
        }

        /// <summary>
        /// Reads the parameter change counters of the device and keeps them.
        /// </summary>
        private void UpdateParameterChangeCounters()
        {
            List<string> names = ChangeCounterNames().ToList();
            if (names.Count > 0)
                ReadDeviceParameter(names);
            _parameterChangeCounters = names.ToDictionary(n => n, n => DevData.GetVariable(n).ValueLong);
        }

        /// <summary>
        /// True when a change counter of the device differs from the one kept (or none was kept).
        /// </summary>
        private bool CheckParameterChanged()
        {
            List<string> names = ChangeCounterNames().ToList();
            if (names.Count == 0 || _parameterChangeCounters == null || _parameterChangeCounters.Count == 0 || !ReadDeviceParameter(names))
                return true;
            return names.Any(n => !_parameterChangeCounters.TryGetValue(n, out long kept) || kept != DevData.GetVariable(n).ValueLong);
        }

        #endregion
    }
}
