/*
 * Builds the device-dependent options for the simulation page's measured-value selection and
 * tracks which simulation is currently running. Each method decodes arg.Context.DeviceTypeId into
 * a ZalvarenSubDeviceId and branches on its measuring type and bus type.
 * GetParNameSimulationEnableValues names the enable flags that apply to the device, and
 * GetActiveSimulationName scans them in order for the first one set to 1.
 * PreEditSimulationMeasuredValueSelection maps that flag back to a list key, and
 * SimulationMeasuredValueSelectionEnable allows editing only while no flag is set. The small bool
 * methods are the visibility predicates attached to list items, several in pairs where one returns
 * the negation of the other.
 */
#region

using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    ///     List of all methods that are available in the DTM Samples for the DD.
    /// </summary>
    public partial class PlicsMethods : DtmMethodsBase
    {
        #region List: SimulationMeasuredValueSelect

        /// <summary>
        /// Returns the entries for the simulated measured-value list, chosen by measuring type,
        /// then by bus type; some entries carry a visibility predicate that is passed along with
        /// the item. Keys such as "Physical", "Percent", "LinPercent" and "FfPrimVal" can be added
        /// twice with different texts, each time guarded by a predicate pair whose second member
        /// negates the first, so for a given variable state exactly one predicate of each pair is
        /// true.
        /// </summary>
        [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables(
            "")]
        [UsedFunctions(
            "SimulationCurrentVisible,SimulationLevelInterfaceVisible,SimulationPhysicalCapVisible,SimulationPhysicalCapLevelVisible,SimulationLevelVisible,SimulationLevelNotVisible,SimulationFlowVisible,SimulationFlowNotVisible,SimulationBarDifQVisible,SimulationBarDifLinVisible")]
        [DDExportableList]
        public virtual SelectionList SimulationMeasuredValueList(DtmMethodArgument arg)
        {
            // Starts empty; a measuring type with no case in the outer switch returns this empty
            // list through the filter below.
            var selectionList = new SelectionList();
            // The device type id is parsed fresh on every call, so the result always follows the
            // current context rather than any cached value.
            var deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            var bus = deviceTypeId.BusType;
            // Measuring types sharing a case label get the same entries; cap, barRel/barAbs and
            // barDif differ mainly in which Physical, Percent and LinPercent variants and
            // predicates they use.
            switch (deviceTypeId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // The three HART bus types share one set of entries, while pb and fb each get
                    // their own secondary-value and primary/channel entries.
                    switch (bus)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            selectionList.Items.Add(new SelctionListItem("Physical", arg.Dictionary.Text("8")));
                            selectionList.Items.Add(new SelctionListItem("Percent", arg.Dictionary.Text("9")));
                            selectionList.Items.Add(new SelctionListItem("LinPercent", arg.Dictionary.Text("11")));
                            // Current is only offered when SimulationCurrentVisible holds, i.e.
                            // HartAddress is 0 and the measuring type is not proTrac.
                            selectionList.Items.Add(new SelctionListItem("Current", arg.Dictionary.Text("18")),
                                SimulationCurrentVisible, arg);
                            break;
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            selectionList.Items.Add(new SelctionListItem("PaSecVal2", arg.Dictionary.Text("46")));
                            selectionList.Items.Add(new SelctionListItem("PaSecVal1", arg.Dictionary.Text("47")));
                            selectionList.Items.Add(new SelctionListItem("PaFbChannelVal", arg.Dictionary.Text("3764")));
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            selectionList.Items.Add(new SelctionListItem("FfSecVal2", arg.Dictionary.Text("46")));
                            selectionList.Items.Add(new SelctionListItem("FfSecVal1", arg.Dictionary.Text("47")));
                            selectionList.Items.Add(new SelctionListItem("FfPrimVal", arg.Dictionary.Text("48")));
                            break;
                        // An unknown bus adds nothing here, but the LevelInterface entry below is
                        // still added for every bus of these measuring types.
                        default:
                            break;
                    }
                    // Added after the bus switch, so it is appended last for HART, pb, ff and
                    // unknown buses alike; SimulationLevelInterfaceVisible limits it to flex
                    // devices with DeviceTypeNo "67".
                    selectionList.Items.Add(new SelctionListItem("LevelInterface", arg.Dictionary.Text("2144")),
                        SimulationLevelInterfaceVisible, arg);
                    break;

                // Capacitive devices get two "Physical" entries with different texts; since
                // SimulationPhysicalCapLevelVisible negates SimulationPhysicalCapVisible, which
                // one applies depends only on DeviceUnit being 153.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    switch (bus)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            selectionList.Items.Add(new SelctionListItem("Physical", arg.Dictionary.Text("176")),
                                SimulationPhysicalCapVisible, arg);
                            selectionList.Items.Add(new SelctionListItem("Physical", arg.Dictionary.Text("2003")),
                                SimulationPhysicalCapLevelVisible, arg);
                            selectionList.Items.Add(new SelctionListItem("Percent", arg.Dictionary.Text("9")));
                            selectionList.Items.Add(new SelctionListItem("LinPercent", arg.Dictionary.Text("11")));
                            selectionList.Items.Add(new SelctionListItem("Current", arg.Dictionary.Text("18")),
                                SimulationCurrentVisible, arg);
                            break;
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            selectionList.Items.Add(new SelctionListItem("PaSecVal2", arg.Dictionary.Text("46")));
                            selectionList.Items.Add(new SelctionListItem("PaSecVal1", arg.Dictionary.Text("47")));
                            selectionList.Items.Add(new SelctionListItem("PaFbChannelVal", arg.Dictionary.Text("3764")));
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            selectionList.Items.Add(new SelctionListItem("FfSecVal2", arg.Dictionary.Text("46")));
                            selectionList.Items.Add(new SelctionListItem("FfSecVal1", arg.Dictionary.Text("47")));
                            selectionList.Items.Add(new SelctionListItem("FfPrimVal", arg.Dictionary.Text("48")));
                            break;
                        default:
                            break;
                    }
                    break;

                // Relative and absolute pressure share the same entries; the two "Physical"
                // variants switch on LevelValueVisible through SimulationLevelVisible and
                // SimulationLevelNotVisible.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    switch (bus)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            selectionList.Items.Add(new SelctionListItem("Physical", arg.Dictionary.Text("2003")),
                                SimulationLevelVisible, arg);
                            selectionList.Items.Add(new SelctionListItem("Physical", arg.Dictionary.Text("10144")),
                                SimulationLevelNotVisible, arg);
                            selectionList.Items.Add(new SelctionListItem("Percent", arg.Dictionary.Text("9")));
                            selectionList.Items.Add(new SelctionListItem("LinPercent", arg.Dictionary.Text("11")));
                            selectionList.Items.Add(new SelctionListItem("Current", arg.Dictionary.Text("18")),
                                SimulationCurrentVisible, arg);
                            break;
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            selectionList.Items.Add(new SelctionListItem("PaSecVal2", arg.Dictionary.Text("46")));
                            selectionList.Items.Add(new SelctionListItem("PaSecVal1", arg.Dictionary.Text("47")));
                            selectionList.Items.Add(new SelctionListItem("PaFbChannelVal", arg.Dictionary.Text("3764")));
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            selectionList.Items.Add(new SelctionListItem("FfSecVal2", arg.Dictionary.Text("46")));
                            selectionList.Items.Add(new SelctionListItem("FfSecVal1", arg.Dictionary.Text("47")));
                            selectionList.Items.Add(new SelctionListItem("FfPrimVal", arg.Dictionary.Text("48")));
                            break;
                        default:
                            break;
                    }
                    break;

                // Differential pressure has the most conditional entries: Physical switches on
                // LevelValueVisible, Percent on SimulationFlowVisible, LinPercent on
                // SimulationBarDifQVisible, each with a negated twin.
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    switch (bus)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            selectionList.Items.Add(new SelctionListItem("Physical", arg.Dictionary.Text("2003")),
                                SimulationLevelVisible, arg);
                            selectionList.Items.Add(new SelctionListItem("Physical", arg.Dictionary.Text("10139")),
                                SimulationLevelNotVisible, arg);
                            // For example, with ApplicationType 2 SimulationFlowVisible is true,
                            // so this text is used for Percent and the entry guarded by
                            // SimulationFlowNotVisible below is the one that does not apply.
                            selectionList.Items.Add(new SelctionListItem("Percent",
                                arg.Dictionary.Text("alpha_sId_124")),
                                SimulationFlowVisible,
                                arg);
                            selectionList.Items.Add(new SelctionListItem("Percent", arg.Dictionary.Text("9")),
                                SimulationFlowNotVisible,
                                arg);
                            // With ApplicationType 2 and LinearisationTypeSel 3 or 10 this variant
                            // applies; any other combination selects the "11" text below via
                            // SimulationBarDifLinVisible.
                            selectionList.Items.Add(new SelctionListItem("LinPercent",
                                arg.Dictionary.Text("bravo_sId_52")),
                                SimulationBarDifQVisible,
                                arg);
                            selectionList.Items.Add(new SelctionListItem("LinPercent", arg.Dictionary.Text("11")),
                                SimulationBarDifLinVisible,
                                arg);
                            selectionList.Items.Add(new SelctionListItem("Current", arg.Dictionary.Text("18")),
                                SimulationCurrentVisible,
                                arg);
                            break;
                        // Unlike the other measuring types, barDif uses its own dictionary keys
                        // for the pb and ff secondary values, while the channel value text stays
                        // the same.
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            selectionList.Items.Add(new SelctionListItem("PaSecVal2",
                                arg.Dictionary.Text("bravo_sId_130")));
                            selectionList.Items.Add(new SelctionListItem("PaSecVal1",
                                arg.Dictionary.Text("bravo_sId_129")));
                            selectionList.Items.Add(new SelctionListItem("PaFbChannelVal",
                                arg.Dictionary.Text("3764")));
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            selectionList.Items.Add(new SelctionListItem("FfSecVal2",
                                arg.Dictionary.Text("bravo_sId_130")));
                            selectionList.Items.Add(new SelctionListItem("FfSecVal1",
                                arg.Dictionary.Text("bravo_sId_129")));
                            // On ff the primary value is offered in two text variants driven by
                            // the same predicate pair as the HART LinPercent entries.
                            selectionList.Items.Add(new SelctionListItem("FfPrimVal",
                                arg.Dictionary.Text("bravo_sId_114")),
                                SimulationBarDifQVisible,
                                arg);
                            selectionList.Items.Add(new SelctionListItem("FfPrimVal",
                                arg.Dictionary.Text("bravo_sId_128")),
                                SimulationBarDifLinVisible,
                                arg);
                            break;
                        default:
                            break;
                    }
                    break;
            }

            // The finished list goes through FilterVisibleItems, which receives
            // arg.GenerateMaxEnumList as its flag; the predicates attached above are not evaluated
            // in this method itself.
            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Pre-fills SimulationMeasuredValueSelection so it reflects the simulation whose enable
        /// flag is currently set; when no flag is set the variable is left as it is.
        /// </summary>
        [DtmFunction("Messwertauswahl vorbelegen")]
        [UsedVariables(
            "SimulationMeasuredValueSelection")]
        [UsedFunctions(
            "GetActiveSimulationName")]
        public virtual void PreEditSimulationMeasuredValueSelection(DtmMethodArgument arg)
        {
            var deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            var bus = deviceTypeId.BusType;
            var measType = deviceTypeId.MeasType;

            // Returns the first enable flag with value 1 in the order given by
            // GetParNameSimulationEnableValues, or null if none is set or the device has no flags.
            var simName = GetActiveSimulationName(arg);
            if ((simName != null))
            {
                // A flag name that matches none of the cases below leaves this string unchanged,
                // and it is still written to the variable.
                var valueString = "";
                switch (simName)
                {
                    case "SimulationPhysicalEnable":
                        valueString = "Physical";
                        break;
                    case "SimulationPercentEnable":
                        valueString = "Percent";
                        break;
                    case "SimulationLinPercentEnable":
                        valueString = "LinPercent";
                        break;
                    case "SimulationCurrentEnable":
                        valueString = "Current";
                        break;
                    case "SimulationLevelInterfaceEnable":
                        valueString = "LevelInterface";
                        break;
                    case "SimulationFlowEnable":
                        valueString = "Flow";
                        break;
                    case "SimulationPaFfSecVal2Enable":
                        // The shared PA/FF flag is resolved by bus: pb gives the "Pa" key, and any
                        // other bus, ff included, gives the "Ff" key.
                        valueString = (bus == ZalvarenSubDeviceId.BusTypes.pb) ? "PaSecVal2" : "FfSecVal2";
                        break;
                    case "SimulationPaFfSecVal1Enable":
                        valueString = (bus == ZalvarenSubDeviceId.BusTypes.pb) ? "PaSecVal1" : "FfSecVal1";
                        break;
                    case "SimulationChannelOutEnable":
                        valueString = "PaFbChannelVal";
                        break;
                    case "SimulationFfPrimValEnable":
                        valueString = "FfPrimVal";
                        break;
                }
                // Written only inside the null check, so an idle device keeps whatever selection
                // the user last made.
                arg.Variables.GetVariable("SimulationMeasuredValueSelection").ValueStr = valueString;
            }
        }

        /// <summary>
        /// The selection stays editable only while no simulation is running, which keeps the user
        /// from switching the simulated value during an active simulation.
        /// </summary>
        [DtmFunction("Gibt an ob Simulation läuft")]
        [UsedVariables(
            "")]
        [UsedFunctions(
            "GetActiveSimulationName")]
        public virtual bool SimulationMeasuredValueSelectionEnable(DtmMethodArgument arg)
        {
            // For example, if SimulationPercentEnable has ValueInt 1, GetActiveSimulationName
            // returns its name and this returns false; with every flag at other values, or no
            // flags for the device, it returns true.
            return (GetActiveSimulationName(arg) == null);
        }

        /// <summary>
        /// Linear scan over the device's enable flag names; the order of that array decides which
        /// name wins if more than one flag is 1.
        /// </summary>
        [DtmFunction("Gibt den Parameternamen der laufenden Simulation zurück")]
        [UsedVariables(
            "")]
        [UsedFunctions(
            "GetParNameSimulationEnableValues")]
        private string GetActiveSimulationName(DtmMethodArgument arg)
        {
            // The array is rebuilt on each call, so the scan always matches the current device
            // type.
            foreach (string enableName in GetParNameSimulationEnableValues(arg))
            {
                InstanceVariable var = arg.Variables.GetVariable(enableName);
                // A name whose variable cannot be found is skipped rather than failing, and only
                // an exact value of 1 counts as active.
                if ((var != null) && (var.ValueInt == 1))
                    return enableName;
            }
            // Null is the "no simulation running" signal that both
            // PreEditSimulationMeasuredValueSelection and SimulationMeasuredValueSelectionEnable
            // test for.
            return null;
        }

        /// <summary>
        /// Maps measuring type and bus type to the names of the enable flags that can start a
        /// simulation; every branch returns a new array, so callers may not assume a shared
        /// instance.
        /// </summary>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables(
            "")]
        [UsedFunctions(
            "")]
        public virtual string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            var deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            var bus = deviceTypeId.BusType;
            // The grouping here differs from the list method: cap is grouped with barRel/barAbs,
            // and only puls/son/flex include the LevelInterface flag while only barDif includes
            // the Flow flag.
            switch (deviceTypeId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    switch (bus)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            return new[]
                            {
                                "SimulationPhysicalEnable",
                                "SimulationPercentEnable",
                                "SimulationLinPercentEnable",
                                "SimulationCurrentEnable",
                                "SimulationLevelInterfaceEnable"
                            };


                        case ZalvarenSubDeviceId.BusTypes.pb:
                            return new[]
                            {
                                "SimulationPaFfSecVal2Enable",
                                "SimulationPaFfSecVal1Enable",
                                "SimulationChannelOutEnable",
                                "SimulationLevelInterfaceEnable"
                            };


                        case ZalvarenSubDeviceId.BusTypes.ff:
                            return new[]
                            {
                                "SimulationPaFfSecVal2Enable",
                                "SimulationPaFfSecVal1Enable",
                                "SimulationFfPrimValEnable",
                                "SimulationLevelInterfaceEnable"
                            };


                    }
                    // Reached only for a bus with no case above, which then falls through to the
                    // empty array at the end.
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                // These three measuring types only get the basic flags, with no LevelInterface or
                // Flow entry.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    switch (bus)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            return new[]
                            {
                                "SimulationPhysicalEnable",
                                "SimulationPercentEnable",
                                "SimulationLinPercentEnable",
                                "SimulationCurrentEnable"
                            };


                        case ZalvarenSubDeviceId.BusTypes.pb:
                            return new[]
                            {
                                "SimulationPaFfSecVal2Enable",
                                "SimulationPaFfSecVal1Enable",
                                "SimulationChannelOutEnable"
                            };


                        case ZalvarenSubDeviceId.BusTypes.ff:
                            return new[]
                            {
                                "SimulationPaFfSecVal2Enable",
                                "SimulationPaFfSecVal1Enable",
                                "SimulationFfPrimValEnable"
                            };


                    }
                    break;

                // The Flow flag is appended last for every bus, so it is checked after the other
                // flags in GetActiveSimulationName.
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    switch (bus)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            return new[]
                            {
                                "SimulationPhysicalEnable",
                                "SimulationPercentEnable",
                                "SimulationLinPercentEnable",
                                "SimulationCurrentEnable",
                                "SimulationFlowEnable"
                            };

                        case ZalvarenSubDeviceId.BusTypes.pb:
                            return new[]
                            {
                                "SimulationPaFfSecVal2Enable",
                                "SimulationPaFfSecVal1Enable",
                                "SimulationChannelOutEnable",
                                "SimulationFlowEnable"
                            };


                        case ZalvarenSubDeviceId.BusTypes.ff:
                            return new[]
                            {
                                "SimulationPaFfSecVal2Enable",
                                "SimulationPaFfSecVal1Enable",
                                "SimulationFfPrimValEnable",
                                "SimulationFlowEnable"
                            };

                    }
                    break;
            }
            // An unknown measuring type or bus gives an empty array, so GetActiveSimulationName
            // finds nothing and reports no running simulation.
            return new string[] {};
        }


        /// <summary>
        /// Simulation current visible when no HART Multidrop active.
        /// </summary>
        [DtmFunction("Auswahl Simulation Strom")]
        [UsedVariables("HartAddress")]
        [UsedFunctions("")]
        public bool SimulationCurrentVisible(DtmMethodArgument arg)
        {
            // Reads the measuring type first because proTrac devices never offer current
            // simulation, whatever their HART address.
            var deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes measType = deviceTypeId.MeasType;
            // HartAddress 0 is the only address that allows it; any non-zero address makes this
            // false. HartAddress is read before the measuring-type check.
            if ((arg.Variables.GetVariable("HartAddress").ValueInt == 0) && (measType != ZalvarenSubDeviceId.MeasuringTypes.proTrac))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// True only for one flex device type; every other device, flex or not, hides the
        /// level/interface entry.
        /// </summary>
        [DtmFunction("Auswahl Simulation Gesamtfüllstand Distanz")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool SimulationLevelInterfaceVisible(DtmMethodArgument arg)
        {
            var deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // DeviceTypeNo is compared as a string, so the match is exact text equality with "67".
            if ((deviceTypeId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex) && (deviceTypeId.DeviceTypeNo == "67"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Requires both a barDif measuring type and ApplicationType 2; SimulationFlowNotVisible
        /// returns its exact negation.
        /// </summary>
        [DtmFunction("Auswahl Simulation Durchfluss")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public bool SimulationFlowVisible(DtmMethodArgument arg)
        {
            var deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if ((deviceTypeId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) &&
                (arg.Variables.GetVariable("ApplicationType").ValueInt == 2))
            {
                return true;
            }
            return false;
        }

        [DtmFunction("Auswahl Simulation Durchfluss")]
        [UsedVariables("")]
        [UsedFunctions("SimulationFlowVisible")]
        public bool SimulationFlowNotVisible(DtmMethodArgument arg)
        {
            return !SimulationFlowVisible(arg);
        }

        /// <summary>
        /// Unlike SimulationFlowVisible, this does not check the measuring type and depends only on
        /// the two variables.
        /// </summary>
        [DtmFunction("Auswahl Simulation Primary Value (Q%)")]
        [UsedVariables("ApplicationType,LinearisationTypeSel")]
        [UsedFunctions("")]
        public bool SimulationBarDifQVisible(DtmMethodArgument arg)
        {
            // For example, ApplicationType 2 with LinearisationTypeSel 10 gives true, while
            // ApplicationType 2 with LinearisationTypeSel 4, or ApplicationType 1 with any value,
            // gives false.
            if ((arg.Variables.GetVariable("ApplicationType").ValueInt == 2) &&
                (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 3 ||
                 arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 10))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Exact negation of SimulationBarDifQVisible, so the two guard the alternative texts of
        /// the same list key.
        /// </summary>
        [DtmFunction("Auswahl Simulation Primary Value (lin%)")]
        [UsedVariables("")]
        [UsedFunctions("SimulationFfPrimValQVisible")]
        public bool SimulationBarDifLinVisible(DtmMethodArgument arg)
        {
            return !SimulationBarDifQVisible(arg);
        }

        /// <summary>
        /// True only when DeviceUnit has ValueInt 153; any other value selects the level-text
        /// variant through SimulationPhysicalCapLevelVisible.
        /// </summary>
        [DtmFunction("Auswahl Simulation Physikalischer Wert in Kapazität (VEGACAL)")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public bool SimulationPhysicalCapVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153);
        }

        /// <summary>
        /// Defined as the negation of SimulationPhysicalCapVisible so that exactly one of the two
        /// capacitive "Physical" entries applies.
        /// </summary>
        [DtmFunction("Auswahl Simulation Physikalischer Wert in Füllhöhe (VEGACAL)")]
        [UsedVariables("")]
        [UsedFunctions("SimulationPhysicalCapVisible")]
        public bool SimulationPhysicalCapLevelVisible(DtmMethodArgument arg)
        {
            return !SimulationPhysicalCapVisible(arg);
        }

        /// <summary>
        /// Level visible when LengthUnit is visible.
        /// </summary>
        [DtmFunction("Füllhöhe bei Drucksensoren nur anzeigen wenn Längeneinheit ausgewählt wurde")]
        [UsedVariables(
            "")]
        [UsedFunctions(
            "LevelValueVisible")]
        public bool SimulationLevelVisible(DtmMethodArgument arg)
        {
            // Passes the whole variable set to LevelValueVisible and returns its answer unchanged.
            return LevelValueVisible(arg.Variables);
        }

        /// <summary>
        /// Differential pressure visible when LengthUnit is not visible.
        /// </summary>
        [DtmFunction("Differenzdruck bei Drucksensoren nur anzeigen wenn keine Längeneinheit ausgewählt wurde")]
        [UsedVariables(
            "SimulationMeasuredValueSelection")]
        [UsedFunctions(
            "LevelValueVisible")]
        public bool SimulationLevelNotVisible(DtmMethodArgument arg)
        {
            // Exact negation of SimulationLevelVisible, so the two pressure "Physical" entries
            // never both apply.
            return !LevelValueVisible(arg.Variables);
        }
    }

    #endregion
}
