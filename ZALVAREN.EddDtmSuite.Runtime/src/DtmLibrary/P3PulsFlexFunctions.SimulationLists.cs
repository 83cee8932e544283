/*
 * Builds three device-dependent lists for pulse and flex devices: the simulation items, the
 * simulation selection list, and the names of parameters that carry change counters. The two list
 * methods share one pattern. Each decodes arg.Context.DeviceTypeId into a ZalvarenSubDeviceId. It
 * then branches first on the measuring family (IsPuls, IsFlex) and then on the bus type, appending
 * entries in a fixed order. SimulationValuesList pairs each entry with value and limit indexes
 * from Vvo3IndexNo or a function-block range, while Simulation_MeasuredValueList maps numeric
 * selection codes to dictionary texts and leaves the final choice to FilterVisibleItems. No state
 * is kept between calls, and every method reads only what arg provides.
 */
using System.Collections;
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Sammlung von Funktionen, die allgemeine Gerätefunktionen ausführen.
    /// </summary>
    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// Liste der simulierbaren Werte.
        /// </summary>
        /// <param name="arg">DtmMethodArgument, das einen beliebigen Parameter enthält.</param>
        /// <returns>Liste der simulierbaren Werte.</returns>
        [DtmFunction("simulierbare werte")]
        [UsedVariables("")]
        [UsedFunctions("IsPuls,ERLevelValueVisible,CurrentOutput2Visible," +
                       "GetPaFbOutSimulationRange,GetFfFbOutSimulationRange")]
        public override SimulationItem[] SimulationValuesList(DtmMethodArgument arg)
        {
            // The device type id is decoded once here, and every later branch reads this object:
            // IsPuls and IsFlex test it, and busType drives both switches. The same id is still
            // passed to each Vvo3IndexNo call, so all indexes come from one device type.
            ZalvarenSubDeviceId mytype = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = mytype.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = mytype.MeasType;

            // An untyped ArrayList gathers the SimulationItem objects in the order they should
            // appear. It is converted into a typed array only at the end of the method.
            ArrayList v = new ArrayList();

            // IsPuls and IsFlex are checked one after the other with no else between them. A type
            // matching both would get the pulse items followed by the flex items. A type matching
            // neither falls through to the end and yields an empty array.
            if (IsPuls(mytype))
            {
                // Only the three HART variants and pb/ff have cases and there is no default. Any
                // other bus type, for example modbus, adds nothing in the pulse branch.
                switch (busType)
                {
                    case ZalvarenSubDeviceId.BusTypes.hart4L:
                    case ZalvarenSubDeviceId.BusTypes.hart2L1:
                    case ZalvarenSubDeviceId.BusTypes.hart2L2:
                        // Each SimulationItem gets a parameter name, a text key, and two indexes
                        // that Vvo3IndexNo resolves for this device type: the value to simulate
                        // and its limits. The text keys "8", "9", "11" and "18" are the same keys
                        // that Simulation_MeasuredValueList shows for codes 0, 1, 2 and 4.
                        v.Add(new SimulationItem("Distance", "8",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPhysical,
                                                             arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("Percent", "9",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("LinPercent", "11",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationLinPercent,
                                                             arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits,
                                                             arg.Context.DeviceTypeId)));
                        // The current output item is added only when CheckHartStandardP3(arg)
                        // holds. A HART pulse device therefore gets three items (distance,
                        // percent, lin percent), or four with the current output.
                        if (CheckHartStandardP3(arg))
                            v.Add(new SimulationItem("Current", "18",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutput,
                                                                 arg.Context.DeviceTypeId),
                                                     Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutputLimits,
                                                                 arg.Context.DeviceTypeId)));
                        break;
                    case ZalvarenSubDeviceId.BusTypes.pb:
                    case ZalvarenSubDeviceId.BusTypes.ff:
                        // pb and ff share this branch. The ternaries below only change the name
                        // prefix (PA_ or FF_). The text key and the Vvo3 indexes are the same for
                        // both buses.
                        v.Add(new SimulationItem("Distance", "8",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits,
                                                             arg.Context.DeviceTypeId)));
                        // The transducer secondary value is bound to the percent index and limits.
                        // The primary value below is bound to the lin-percent index and limits.
                        v.Add(new SimulationItem(busType == ZalvarenSubDeviceId.BusTypes.pb
                                                     ? "PA_TB1_SecondaryValue1_Value"
                                                     : "FF_TB1_SecondaryValue1_Value", "47",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem(busType == ZalvarenSubDeviceId.BusTypes.pb
                                                     ? "PA_TB1_PrimaryValue_Value"
                                                     : "FF_TB1_PrimaryValue_Value", "48",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits,
                                                             arg.Context.DeviceTypeId)));
                        // busType holds one value, so exactly one of the pb and ff blocks runs.
                        // Each block adds three function-block outputs whose limits come from
                        // GetPaFbOutSimulationRange with block number 1, 2 or 3 instead of a Vvo3
                        // limits index. A pb pulse device thus ends with six items: distance, two
                        // transducer values, three block outputs.
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            v.Add(new SimulationItem("PA_FB1_Out_Value", "authorA_sId_512",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationPaFb1,
                                                                 arg.Context.DeviceTypeId),
                                                     GetPaFbOutSimulationRange(arg, 1)));
                            v.Add(new SimulationItem("PA_FB2_Out_Value", "authorA_sId_513",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationPaFb2,
                                                                 arg.Context.DeviceTypeId),
                                                     GetPaFbOutSimulationRange(arg, 2)));
                            v.Add(new SimulationItem("PA_FB3_Out_Value", "authorA_sId_514",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationPaFb3,
                                                                 arg.Context.DeviceTypeId),
                                                     GetPaFbOutSimulationRange(arg, 3)));
                        }
                        // The ff counterpart of the pb block above. It uses the Ff value indexes
                        // and GetFfFbOutSimulationRange for blocks 1 to 3, with text keys
                        // different from the pb block.
                        if (busType == ZalvarenSubDeviceId.BusTypes.ff)
                        {
                            v.Add(new SimulationItem("FF_FB1_Out_Value", "authorA_sId_429",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationFfFb1,
                                                                 arg.Context.DeviceTypeId),
                                                     GetFfFbOutSimulationRange(arg, 1)));
                            v.Add(new SimulationItem("FF_FB2_Out_Value", "authorA_sId_430",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationFfFb2,
                                                                 arg.Context.DeviceTypeId),
                                                     GetFfFbOutSimulationRange(arg, 2)));
                            v.Add(new SimulationItem("FF_FB3_Out_Value", "authorA_sId_431",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationFfFb3,
                                                                 arg.Context.DeviceTypeId),
                                                     GetFfFbOutSimulationRange(arg, 3)));
                        }
                        break;
                }
            }


            if (IsFlex(mytype))
            {
                // Interface items come before the bus-specific level items and depend only on
                // IsInterfaceApp, not on the bus type. The value indexes are interface-specific,
                // but percent, lin percent, height, physical and reliability reuse the limit
                // indexes of the level items. Layer thickness has its own value and limit pair.
                if (IsInterfaceApp(arg))
                {
                    v.Add(new SimulationItem("Interface_ProportionalValueAndLinValues_Value1",
                                             "authorA_sId_120312_175433",
                                             Vvo3IndexNo(Vvo3Struct.SimulationInterfacePercent,
                                                         arg.Context.DeviceTypeId),
                                             Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits,
                                                         arg.Context.DeviceTypeId)));
                    v.Add(new SimulationItem("Interface_ProportionalValueAndLinValues_Value2",
                                             "authorA_sId_120312_175718",
                                             Vvo3IndexNo(Vvo3Struct.SimulationInterfaceLinPercent,
                                                         arg.Context.DeviceTypeId),
                                             Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits,
                                                         arg.Context.DeviceTypeId)));
                    v.Add(new SimulationItem("Interface_PhysicalDistanceAndHeightValues_Value2",
                                             "authorA_sId_120312_175627",
                                             Vvo3IndexNo(Vvo3Struct.SimulationInterfaceHeight,
                                                         arg.Context.DeviceTypeId),
                                             Vvo3IndexNo(Vvo3Struct.SimulationHeightLimits,
                                                         arg.Context.DeviceTypeId)));
                    v.Add(new SimulationItem("Interface_PhysicalDistanceAndHeightValues_Value1",
                                             "authorA_sId_120104_163446",
                                             Vvo3IndexNo(Vvo3Struct.SimulationInterfacePhysical,
                                                         arg.Context.DeviceTypeId),
                                             Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits,
                                                         arg.Context.DeviceTypeId)));
                    v.Add(new SimulationItem("Interface_ReliabilityValue_Value", "authorA_sId_120312_175828",
                                             Vvo3IndexNo(Vvo3Struct.SimulationInterfaceReliability,
                                                         arg.Context.DeviceTypeId),
                                             Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits,
                                                         arg.Context.DeviceTypeId)));
                    v.Add(new SimulationItem("LayerThicknessValue_Value", "authorA_sId_120312_175900",
                                             Vvo3IndexNo(Vvo3Struct.SimulationLayerThickness,
                                                         arg.Context.DeviceTypeId),
                                             Vvo3IndexNo(Vvo3Struct.SimulationLayerThicknessLimits,
                                                         arg.Context.DeviceTypeId)));
                }

                // Unlike the pulse switch, this one has a modbus case. Bus types outside these
                // cases add only the interface items, if any.
                switch (busType)
                {
                    case ZalvarenSubDeviceId.BusTypes.hart4L:
                    case ZalvarenSubDeviceId.BusTypes.hart2L1:
                    case ZalvarenSubDeviceId.BusTypes.hart2L2:
                        // HART flex adds six fixed level items (percent, lin percent, height,
                        // physical, reliability, electronics temperature) and then up to three
                        // optional ones. Example: an interface application where all three
                        // conditions hold gets 6 + 6 + 3 = 15 items. Without interface application
                        // and with all conditions false, it gets 6.
                        v.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value1",
                                                 "authorA_sId_120313_080055",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value2",
                                                 "authorA_sId_120313_080132",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2",
                                                 "authorA_sId_120313_080236",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationHeightLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1",
                                                 "authorA_sId_120105_151012",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("Level_ReliabilityValue_Value", "authorA_sId_120312_175803",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationReliability,
                                                             arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("ElectronicTemperatureValue_Value", "authorB_sId_205",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits,
                                                             arg.Context.DeviceTypeId)));

                        // Dielectricity is listed only when ERLevelValueVisible(arg) is true. The
                        // same condition guards it in the pb/ff and modbus branches.
                        if (ERLevelValueVisible(arg))
                            v.Add(new SimulationItem("DielectricityValue_Value", "authorA_sId_120105_160052",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationDielectricity,
                                                                 arg.Context.DeviceTypeId),
                                                     Vvo3IndexNo(Vvo3Struct.SimulationDielectricityLimits,
                                                                 arg.Context.DeviceTypeId)));

                        // The main current output reuses the text key "3502".
                        // Simulation_MeasuredValueList shows that key for code 4.
                        if (CheckHartStandardP3(arg))
                            v.Add(new SimulationItem("MainCurrentValue_Value", "3502",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutput,
                                                                 arg.Context.DeviceTypeId),
                                                     Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutputLimits,
                                                                 arg.Context.DeviceTypeId)));

                        // The second current output has its own value index but takes its limits
                        // from SimulationCurrentOutputLimits, the same limits as the main current
                        // output.
                        if (CurrentOutput2Visible(arg))
                            v.Add(new SimulationItem("SecondCurrent_Value_Value", "authorA_sId_111021_162327",
                                                     Vvo3IndexNo(Vvo3Struct.SecondCurrentOutput_Simulation,
                                                                 arg.Context.DeviceTypeId),
                                                     Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutputLimits,
                                                                 arg.Context.DeviceTypeId)));
                        break;
                    case ZalvarenSubDeviceId.BusTypes.pb:
                    case ZalvarenSubDeviceId.BusTypes.ff:
                        // The pb/ff flex order differs from HART: physical first, then the two
                        // transducer values, height, reliability, optional dielectricity,
                        // temperature, and finally the three function-block outputs. Before the
                        // interface items that makes nine items, or ten with dielectricity.
                        v.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1",
                                                 "authorA_sId_120105_151012",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits,
                                                             arg.Context.DeviceTypeId)));
                        // The names match the pulse pb/ff branch, but the text keys are different.
                        // The indexes are again the percent and lin-percent pairs.
                        v.Add(new SimulationItem(busType == ZalvarenSubDeviceId.BusTypes.pb
                                                     ? "PA_TB1_SecondaryValue1_Value"
                                                     : "FF_TB1_SecondaryValue1_Value", "authorA_sId_130121_144114",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem(busType == ZalvarenSubDeviceId.BusTypes.pb
                                                     ? "PA_TB1_PrimaryValue_Value"
                                                     : "FF_TB1_PrimaryValue_Value", "authorA_sId_130121_144216",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits,
                                                             arg.Context.DeviceTypeId)));

                        v.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2",
                                                 "authorA_sId_120313_080236",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationHeightLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("Level_ReliabilityValue_Value", "authorA_sId_120312_175803",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationReliability,
                                                             arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits,
                                                             arg.Context.DeviceTypeId)));
                        if (ERLevelValueVisible(arg))
                            v.Add(new SimulationItem("DielectricityValue_Value", "authorA_sId_120105_160052",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationDielectricity,
                                                                 arg.Context.DeviceTypeId),
                                                     Vvo3IndexNo(Vvo3Struct.SimulationDielectricityLimits,
                                                                 arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("ElectronicTemperatureValue_Value", "authorB_sId_205",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));
                        // These function-block entries are the same as in the pulse branch:
                        // identical names, text keys, value indexes and range calls for blocks 1
                        // to 3.
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            v.Add(new SimulationItem("PA_FB1_Out_Value", "authorA_sId_512",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationPaFb1,
                                                                 arg.Context.DeviceTypeId),
                                                     GetPaFbOutSimulationRange(arg, 1)));
                            v.Add(new SimulationItem("PA_FB2_Out_Value", "authorA_sId_513",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationPaFb2,
                                                                 arg.Context.DeviceTypeId),
                                                     GetPaFbOutSimulationRange(arg, 2)));
                            v.Add(new SimulationItem("PA_FB3_Out_Value", "authorA_sId_514",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationPaFb3,
                                                                 arg.Context.DeviceTypeId),
                                                     GetPaFbOutSimulationRange(arg, 3)));
                        }
                        if (busType == ZalvarenSubDeviceId.BusTypes.ff)
                        {
                            v.Add(new SimulationItem("FF_FB1_Out_Value", "authorA_sId_429",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationFfFb1,
                                                                 arg.Context.DeviceTypeId),
                                                     GetFfFbOutSimulationRange(arg, 1)));
                            v.Add(new SimulationItem("FF_FB2_Out_Value", "authorA_sId_430",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationFfFb2,
                                                                 arg.Context.DeviceTypeId),
                                                     GetFfFbOutSimulationRange(arg, 2)));
                            v.Add(new SimulationItem("FF_FB3_Out_Value", "authorA_sId_431",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationFfFb3,
                                                                 arg.Context.DeviceTypeId),
                                                     GetFfFbOutSimulationRange(arg, 3)));
                        }
                        break;
                    case ZalvarenSubDeviceId.BusTypes.modbus:
                        // Modbus gets the same six level items in the same order as HART, plus
                        // optional dielectricity. There are no current output and no
                        // function-block items, so the modbus part has six or seven entries.
                        v.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value1",
                                                 "authorA_sId_120313_080055",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value2",
                                                 "authorA_sId_120313_080132",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2",
                                                 "authorA_sId_120313_080236",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationHeightLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1",
                                                 "authorA_sId_120105_151012",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("Level_ReliabilityValue_Value", "authorA_sId_120312_175803",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationReliability,
                                                             arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits,
                                                             arg.Context.DeviceTypeId)));
                        v.Add(new SimulationItem("ElectronicTemperatureValue_Value", "authorB_sId_205",
                                                 Vvo3IndexNo(Vvo3Struct.SimulationTemperature, arg.Context.DeviceTypeId),
                                                 Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId)));
                        if (ERLevelValueVisible(arg))
                            v.Add(new SimulationItem("DielectricityValue_Value", "authorA_sId_120105_160052",
                                                     Vvo3IndexNo(Vvo3Struct.SimulationDielectricity,
                                                                 arg.Context.DeviceTypeId),
                                                     Vvo3IndexNo(Vvo3Struct.SimulationDielectricityLimits,
                                                                 arg.Context.DeviceTypeId)));
                        break;
                }
            }

            // The array is sized from the final count and filled by CopyTo in insertion order.
            // When nothing was added, the result is a zero-length array, not null.
            SimulationItem[] retVal = new SimulationItem[v.Count];
            v.CopyTo(retVal);
            return retVal;
        }

        /// <summary>
        /// Liste für Simulierbare Messwerte auf Seite Simulation (abhängig vom Typ!)
        /// Referenz HF-12108 -> HF-To001567
        /// </summary>
        /// <param name="arg">DtmMethodArgument, das Zugriff auf den verwendeten DeviceTypeID ermöglicht.</param>
        /// <returns>Die Liste der simulierbaren Messgrößen</returns>
        [DDExportableList]
        [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("IsInterfaceApp,CurrentOutput2Visible")]
        public SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg)
        {
            // Entries are added in display order. The first string of each SelctionListItem is the
            // selection code and the second is the text that arg.Dictionary returns for the key.
            SelectionList list = new SelectionList();

            ZalvarenSubDeviceId mytype = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = mytype.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = mytype.MeasType;
            // The branching mirrors SimulationValuesList: pulse and flex are tested independently,
            // then the bus type. Here the pulse switch also covers only HART and pb/ff.
            if (IsPuls(mytype))
            {
                switch (busType)
                {
                    case ZalvarenSubDeviceId.BusTypes.hart4L:
                    case ZalvarenSubDeviceId.BusTypes.hart2L1:
                    case ZalvarenSubDeviceId.BusTypes.hart2L2:
                        // The HART pulse codes are 0, 1, 2 and 4, not consecutive. Code 4 is added
                        // here without a condition. The text keys match the pulse HART items of
                        // SimulationValuesList.
                        list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
                        list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
                        list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
                        list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("18")));
                        break;
                    case ZalvarenSubDeviceId.BusTypes.pb:
                    case ZalvarenSubDeviceId.BusTypes.ff:
                        // pb and ff pulse devices get codes 0, 1, 2 and 7, 8, 9. The last three
                        // use the text keys of the pb function-block items in
                        // SimulationValuesList.
                        list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
                        list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));
                        list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));
                        list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("authorA_sId_512")));
                        list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("authorA_sId_513")));
                        list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("authorA_sId_514")));
                        break;
                }
            }
            if (IsFlex(mytype))
            {
                // When GenerateMaxEnumList is set, the interface entries are included regardless
                // of the application, so the maximal list holds every code a flex device can
                // offer. Otherwise they appear only when IsInterfaceApp(arg) is true.
                bool showInterfaceValues = false;
                if (arg.GenerateMaxEnumList)
                {
                    showInterfaceValues = true;
                }
                else
                {
                    showInterfaceValues = IsInterfaceApp(arg);
                }
                if (showInterfaceValues)
                {
                    // The interface codes are added in the order 14, 15, 17, 13, 18, 19. This
                    // order is the display order, not numeric order. Each text key is the one used
                    // by the matching interface SimulationItem.
                    list.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("authorA_sId_120312_175433")));
                    list.Items.Add(new SelctionListItem("15", arg.Dictionary.Text("authorA_sId_120312_175718")));
                    list.Items.Add(new SelctionListItem("17", arg.Dictionary.Text("authorA_sId_120312_175627")));
                    list.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("authorA_sId_120104_163446")));
                    list.Items.Add(new SelctionListItem("18", arg.Dictionary.Text("authorA_sId_120312_175828")));
                    // The three-argument Add hands over a condition function (here
                    // IsFlexRevision3) and arg together with the item. FilterVisibleItems at the
                    // end decides which of these items stay, given GenerateMaxEnumList.
                    list.Items.Add(new SelctionListItem("19", arg.Dictionary.Text("authorA_sId_120312_175900")), IsFlexRevision3, arg);
                }
                // This switch has no modbus case. A modbus flex device therefore gets at most the
                // interface entries from this method.
                switch (busType)
                {
                    case ZalvarenSubDeviceId.BusTypes.hart4L:
                    case ZalvarenSubDeviceId.BusTypes.hart2L1:
                    case ZalvarenSubDeviceId.BusTypes.hart2L2:
                        // The HART flex codes are 1, 2, 6, 0, 11, 5, 12, 4, 20 in this order.
                        // Codes 6, 11 and 5 carry IsFlexRevision3, 12 carries IsNotInterfaceApp
                        // and 20 carries CurrentOutput2Visible. Codes 1, 2, 0 and 4 are added
                        // without a condition.
                        list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("authorA_sId_120313_080055")));
                        list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("authorA_sId_120313_080132")));
                        list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("authorA_sId_120313_080236")), IsFlexRevision3, arg);
                        list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorA_sId_120105_151012")));
                        list.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("authorA_sId_120312_175803")), IsFlexRevision3, arg);
                        list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("authorB_sId_205")), IsFlexRevision3, arg);
                        // Here the dielectricity entry is conditioned on IsNotInterfaceApp,
                        // whereas SimulationValuesList tests ERLevelValueVisible for the same text
                        // key.
                        list.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("authorA_sId_120105_160052")), IsNotInterfaceApp, arg);
                        list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("3502")));
                        list.Items.Add(new SelctionListItem("20", arg.Dictionary.Text("authorA_sId_111021_162327")), CurrentOutput2Visible, arg);
                        break;
                    case ZalvarenSubDeviceId.BusTypes.pb:
                    case ZalvarenSubDeviceId.BusTypes.ff:
                        // The pb/ff flex codes run 0, 1, 2, 6, 11, 12, 5, 7, 8, 9. The block codes
                        // 7 to 9 are the same numbers as in the pulse branch but take the ff block
                        // text keys.
                        list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorA_sId_120105_151012")));
                        list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("authorA_sId_130121_144114")));
                        list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("authorA_sId_130121_144216")));
                        list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("authorA_sId_120313_080236")), IsFlexRevision3, arg);
                        list.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("authorA_sId_120312_175803")), IsFlexRevision3, arg);
                        list.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("authorA_sId_120105_160052")), IsNotInterfaceApp, arg);
                        list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("authorB_sId_205")), IsFlexRevision3, arg);
                        list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("authorA_sId_429")));
                        list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("authorA_sId_430")));
                        list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("authorA_sId_431")));
                        break;
                }
            }

            // The returned list is the filtered one, not the list built above, so the visibility
            // conditions attached to the items take effect here.
            return list.FilterVisibleItems(arg.GenerateMaxEnumList);
        }


        /// <summary>
        /// Liefert die Liste der Parameter, die Änderungszähler implementieren.
        /// </summary>
        /// <param name="arg">DtmMethodArgument, das Zugriff auf die verfügbare Funktionen ermöglicht.</param>
        /// <returns>Gibt eine leere Zeichenkette bei einem Gerät ohne vorhanden Änderungszäheler zurück, ansonsten wird eine Liste von Parameternamen zurückgetragen, die Änderungszähler implementieren.</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsHartDevice")]
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            // sRetVal is either empty or starts with a comma, so every branch below can append it
            // directly after its last name.
            string sRetVal = "";
            // The firmware version of the connected device from OnlineInfo is compared with the
            // threshold that VersionEchoCurveStorageSupported gives for this device type. At or
            // above it, the base-class name of the echo-curve comparison time parameter is
            // prepared as a suffix.
            if (arg.Context.OnlineInfo.FirmwareVersion >= VersionEchoCurveStorageSupported(arg.Context.DeviceTypeId))
            {
                sRetVal = "," + base.GetParNameEchoStorageComparisonEchoCurveTime_s();
            }

            // The branches are tested in order and the first match returns. pb, HART and ff accept
            // the measuring types puls, pulsBias and flex. Modbus accepts only flex.
            ZalvarenSubDeviceId mytype = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (mytype.BusType == ZalvarenSubDeviceId.BusTypes.pb &&
                (mytype.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls || mytype.MeasType == ZalvarenSubDeviceId.MeasuringTypes.pulsBias
                || mytype.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex) )
            {
                // A pb device gets the four common counters, three function-block counters and the
                // transducer revision. Example: a pb flex device at or above the firmware
                // threshold returns this string followed by "," and the echo-curve time name.
                return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator," +
                                        "ChangeCounterLinTable,ChangeCounterLabParameter,ChangeCounterFB1_Data,ChangeCounterFB2_Data,ChangeCounterFB3_Data,PA_TB1_StRev_Data" + sRetVal;
            }
            else if (mytype.IsHartDevice()
                && (mytype.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls || mytype.MeasType == ZalvarenSubDeviceId.MeasuringTypes.pulsBias
                || mytype.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex))
            {
                // HART devices list only the four common counters, plus the echo-curve suffix when
                // it was set.
                return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator," +
                                        "ChangeCounterLinTable,ChangeCounterLabParameter" + sRetVal;
            }
            else if (mytype.BusType == ZalvarenSubDeviceId.BusTypes.ff &&
                (mytype.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls || mytype.MeasType == ZalvarenSubDeviceId.MeasuringTypes.pulsBias
                || mytype.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex))
            {
                // An ff device gets the four common counters followed by the static revisions of
                // function blocks 1 to 3 and transducer block 1.
                return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator," +
                                        "ChangeCounterLinTable,ChangeCounterLabParameter,FF_FB1_StRev_Data,FF_FB2_StRev_Data,FF_FB3_StRev_Data,FF_TB1_StRev_Data" + sRetVal;
            }
            else if (mytype.BusType == ZalvarenSubDeviceId.BusTypes.modbus && mytype.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                // A modbus flex device gets the same four common counters as HART, plus the
                // optional suffix.
                return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter" + sRetVal;
            }

            // Every other combination returns an empty string, and any suffix built above is
            // dropped. Example: a modbus pulse device returns "" even when its firmware reaches
            // the threshold.
            return "";
        }
    }

}
