/*
 * Default bodies for the virtual hooks of DtmMethodsBase. Flags are false, texts empty, selection
 * lists and arrays the default of their type, numbers 0 or the standard passed in, and void hooks
 * do nothing. A few carry logic: GetChangedStatusForPage merges the modified and invalid state of
 * a page's variables, GetFirmwareVersionAscii reads one variable, and ImportData copies imported
 * values into the device data as offline changes, filtered by the import options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The methods each device family may override, with the behaviour of a device that has none of
    /// these features: nothing available or visible, no text, no value.
    /// </summary>
    public partial class DtmMethodsBase
    {
        /// <summary>
        /// Hidden unless a device family overrides it.
        /// </summary>
        public virtual bool AbFalseSignalFunctionSelVisible(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual bool AbValueSelVisible(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// Returns empty text whatever thisDeviceType and lastCommError hold.
        /// </summary>
        public virtual string CheckDeviceType(DtmMethodArgument arg, VvoDeviceTypeInfo thisDeviceType, string lastCommError)
        {
            return "";
        }

        /// <summary>A device without own rules accepts any import data and reports no findings.</summary>
        public virtual bool CheckImportData(DtmMethodArgument arg, ImportMode mode, InstanceVariables importData, ref ImportCheckItem[] result)
        {
            // result is replaced with an empty array, not left null, so callers can loop over it
            // without a check.
            result = new ImportCheckItem[0];
            // true accepts the import data as it is.
            return true;
        }

        public virtual bool CheckSiUnit(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual bool CheckSilVersion(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// false for every version number passed.
        /// </summary>
        public virtual bool CheckWhg(DtmContext context, int version)
        {
            return false;
        }

        public virtual string ConfigPageName(DtmContext context)
        {
            // Empty name; ConfigPageVisible below keeps that page hidden as well.
            return "";
        }

        public virtual bool ConfigPageVisible(DtmContext context)
        {
            return false;
        }

        public virtual bool ConnectionStateAvailable()
        {
            return false;
        }

        public virtual SelectionList DensityUnitList(DtmMethodArgument arg)
        {
            // Gives the default of SelectionList, which is null if it is a class, so callers of
            // the base must allow for that.
            return default(SelectionList);
        }

        public virtual string DeviceBitmapFile(VvoDeviceTypeInfo thisDeviceInfo, DtmMethodArgument arg)
        {
            return "";
        }

        public virtual bool DeviceMemoryAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual bool DisplayValue2Visible(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// Decided by the sub-device type id alone, and false for any id.
        /// </summary>
        public virtual bool DtmTrendAvailable(string subDeviceTypeId)
        {
            return false;
        }

        /// <summary>
        /// default(string[]) is null, not an empty array, for every page and flag combination.
        /// </summary>
        public virtual string[] DynVariablesListForPage(String pageId, DtmMethodArgument arg, Boolean simuActive, Boolean trendActive)
        {
            return default(string[]);
        }

        /// <summary>
        /// false for any sub-device type id, like the false signal curve below.
        /// </summary>
        public virtual bool EchoCurveAvailable(string subDeviceTypeId)
        {
            return false;
        }

        public virtual bool FalseSignalCurveAvailable(string subDeviceTypeId)
        {
            return false;
        }

        public virtual string FlexVoltageOffset(DtmMethodArgument arg)
        {
            return "";
        }

        /// <summary>The standard number of decimal places.</summary>
        public virtual int FormatInfo(DtmMethodArgument arg, int mehX, int dzpStandard)
        {
            // The standard is returned unchanged, e.g. dzpStandard 2 gives 2 decimal places
            // whatever mehX is.
            return dzpStandard;
        }

        public virtual int FormatInfoScaling(DtmMethodArgument arg, int dzpStandard)
        {
            // Same as FormatInfo without a unit: the standard count of decimals is kept.
            return dzpStandard;
        }

        /// <summary>
        /// A page is modified (or invalid) when one of the variables it uses is: those of block
        /// blockNo where the block has it, the plain ones otherwise.
        /// </summary>
        public virtual void GetChangedStatusForPage(ref bool modifed, ref bool invalid, Runtime.DeviceDescription.Page pg, Runtime.Variables.InstanceVariables devData, DtmContext context, Runtime.DeviceDescription.Parameters paramList, int blockNo)
        {
            // Both flags are cleared first, so a page with no used variables reports neither
            // state.
            modifed = false;
            invalid = false;
            // A missing page or data set leaves both flags false instead of throwing.
            if (pg == null || devData == null)
            {
                return;
            }
            foreach (UsedVariable used in pg.UsedVariables)
            {
                // The plain name is tried first; the block variables are searched only when it is
                // absent.
                InstanceVariable variable = devData.GetVariable(used.Name);
                if (variable == null)
                {
                    foreach (Group group in devData.Groups)
                    {
                        // Each group is tried with blockNo; the ?? keeps the first group that has
                        // the variable, so later groups cannot replace it.
                        variable = variable ?? devData.GetVariable(used.Name, group.Name, blockNo);
                    }
                }
                // Called for each used variable with the same ref flags, also when no lookup found
                // it and variable is null.
                this.GetChangedStatusForVariable(ref modifed, ref invalid, variable);
            }
        }

        public virtual string GetFirmwareVersionAscii(DtmMethodArgument arg)
        {
            InstanceVariable firmware = arg.Variables.GetVariable("FirmwareVersionAscii");
            // An absent FirmwareVersionAscii variable gives empty text.
            return firmware == null ? "" : firmware.ValueStr;
        }

        public virtual DtmMethodsBase.StatusIconId GetNamurStatusIconIndex(DtmMethodArgument arg, string statusNo)
        {
            // default(StatusIconId) is unvisible, the enum's first member.
            return default(DtmMethodsBase.StatusIconId);
        }

        public virtual string GetParNameDeviceUnit()
        {
            // The curve table setup reads the adjustment unit from the variable of this name.
            return "DeviceUnit";
        }

        public virtual String GetParNameEffectiveLevelmasterAddress()
        {
            // VariableOf treats an empty name as no variable, so these address names find nothing
            // unless a family overrides them.
            return "";
        }

        public virtual String GetParNameEffectiveModbusAddress()
        {
            return "";
        }

        public virtual String GetParNameLevelmasterAddress()
        {
            return "";
        }

        public virtual String GetParNameModbusAddress()
        {
            return "";
        }

        public virtual string GetScanRange(DtmMethodArgument arg)
        {
            return "";
        }

        public virtual string GetStatusId(DtmMethodArgument arg, string statusNo, string namurStatusNo)
        {
            return "";
        }

        /// <summary>
        /// GetStatusText(arg, int) forwards here with the number as decimal text, so overriding
        /// this one covers both.
        /// </summary>
        public virtual string GetStatusText(DtmMethodArgument arg, string statusNo)
        {
            return "";
        }

        public virtual bool HardwareExchangeSupported(DtmContext context)
        {
            return false;
        }

        /// <summary>
        /// Takes over the valid imported values of the variables the options name (all when they
        /// name none) as offline changes; arrays take their elements.
        /// </summary>
        public virtual bool ImportData(InstanceVariables import, DtmMethodArgument arg, ImportDataOptions options)
        {
            foreach (InstanceVariable importVariable in import.Variables)
            {
                // A non-empty ImportVariables list filters by variable ID; null options or an
                // empty list import every variable.
                if (options != null && options.ImportVariables.Count > 0 && !options.ImportVariables.Contains(importVariable.ID))
                {
                    continue;
                }
                InstanceVariable target = arg.Variables.GetVariable(importVariable.ID);
                // Variables the device data does not know and imported values with status
                // invalidModified are skipped.
                if (target == null || importVariable.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    continue;
                }
                // The value text is set as offline value first; arrays then also take their
                // elements.
                target.SetOfflineValue(importVariable.ValueStr);
                if (target is InstanceVariableArray && importVariable is InstanceVariableArray)
                {
                    ((InstanceVariableArray) target).ImportFrom((InstanceVariableArray) importVariable, false);
                }
            }
            // Returns true even when nothing matched or was imported.
            return true;
        }

        /// <summary>
        /// Does nothing; ltmObject is left as passed.
        /// </summary>
        public virtual void InitLinTabManager(DtmMethodArgument arg, object ltmObject)
        {
        }

        public virtual bool IsBlockPageName(string pageName)
        {
            return false;
        }

        public virtual bool IsDiagnosisPagesGeneric(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual bool IsDifferenceMeasurement(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual bool IsFbDifference(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual bool IsMeasuredValueBarGraphVisible(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual bool IsMeasuredValueInterfaceBarGraphVisible(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual SelectionList LTypeList(DtmMethodArgument arg)
        {
            return default(SelectionList);
        }

        public virtual SelectionList Linearisierung(DtmMethodArgument arg)
        {
            return default(SelectionList);
        }

        public virtual bool LinearizationAssistentAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual bool MainOperationVisible(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// false reports that no range was set; min and max are left as the caller passed them.
        /// </summary>
        public virtual bool MeasurementValueRangeMinMax(DtmMethodArgument arg, Parameter par, ref double min, ref double max)
        {
            return false;
        }

        public virtual bool NewEbValueSel(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// No customisation: devData and parList stay as they are.
        /// </summary>
        public virtual void ParameterInitCustomization(DtmContext context, InstanceVariables devData, Parameters parList)
        {
        }

        public virtual SelectionList PbIdentNumberSelector(DtmMethodArgument arg)
        {
            return default(SelectionList);
        }

        public virtual void PostEditDeviceVariableCodeForPV(DtmMethodArgument arg)
        {
        }

        public virtual void PostEditDeviceVariableCodeForSV(DtmMethodArgument arg)
        {
        }

        public virtual void PostEditScalingUnitGroup(DtmMethodArgument arg)
        {
        }

        public virtual void PostEditTotalizer2Enabled(DtmMethodArgument arg)
        {
        }

        /// <summary>
        /// false for every old serial number.
        /// </summary>
        public virtual bool PostReadCheckSerialNumber(string serialnumberOld,DtmMethodArgument arg)
        {
            return false;
        }

        public virtual bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual bool RelaisOnTimeAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual bool RelaisSwitchOnAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// Empty text for every reset type.
        /// </summary>
        public virtual string ResetInformationXml(string resetType, DtmContext context)
        {
            return "";
        }

        /// <summary>
        /// false, with percent0, percent100 and scalingUnit left untouched: the base gives no
        /// scaled 0 % and 100 % values.
        /// </summary>
        public virtual bool Scaled0And100PercentValues(DtmMethodArgument arg, ref double percent0, ref double percent100, ref int scalingUnit)
        {
            return false;
        }

        public virtual bool SerialnumberAsciiAvailable()
        {
            return false;
        }

        public virtual bool ServiceRecordingAvailable(string subDeviceTypeId)
        {
            return false;
        }

        /// <summary>
        /// No special default values are set for any device type.
        /// </summary>
        public virtual void SetSpecialDefaultValues(DtmMethodArgument arg, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfo thisDeviceInfo)
        {
        }

        public virtual String SgHeaderTextCol1(int row, DtmMethodArgument arg)
        {
            // Empty header text for every row.
            return "";
        }

        public virtual string SgHeaderTextCol2(DtmMethodArgument arg)
        {
            return "";
        }

        public virtual bool ShowConfigurationOutput2(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual SelectionList SilParameterList(DtmMethodArgument arg)
        {
            return default(SelectionList);
        }

        public virtual bool SimulationMeasuredValueSelectionVisible(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual bool SimulationValueVisible(DtmMethodArgument arg)
        {
            return false;
        }

        public virtual SelectionList SkalierungMessgroesse(DtmMethodArgument arg)
        {
            return default(SelectionList);
        }

        /// <summary>
        /// The default of SelectionList whatever messgroesse and mode are.
        /// </summary>
        public virtual SelectionList SkalierungsMehListe(DtmMethodArgument arg, int messgroesse, string mode)
        {
            return default(SelectionList);
        }

        public virtual int TrendValueFormat(DtmMethodArgument arg)
        {
            // Returns 0.
            return default(int);
        }

        public virtual string TriggerCondition(int iCondition)
        {
            // Empty text for every condition number.
            return "";
        }

        public virtual string ZalvarenStateValueFunction(DtmMethodArgument arg)
        {
            return "";
        }

        /// <summary>
        /// Protected hook for the families; the base changes no parameter and returns false
        /// whatever changeParameters is.
        /// </summary>
        protected virtual bool checkSilParameter( DtmMethodArgument arg, bool changeParameters)
        {
            return false;
        }

    }
}
