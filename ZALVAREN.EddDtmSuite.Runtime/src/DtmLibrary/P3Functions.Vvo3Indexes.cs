/*
 * Looks up an integer index for a Vvo3Struct member on a given device, using one hard-coded table
 * per device family. Vvo3IndexNo builds a ZalvarenSubDeviceId from the id string and reads its
 * FamilyName. It then tests that name against seven family literals in turn. The matching block
 * runs a switch on the structure, and every case in it returns at once. No state is kept between
 * calls and no call order is required. A call can end three ways: with a positive index, with a -1
 * written into a table row, or with 0 when neither the family nor the member is found.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3Functions: DtmMethodsBase
    {
        /// <summary>
        /// Returns the index that the device family's table gives for structure. Only FamilyName is
        /// taken from subDeviceId, and structure is not examined until a family literal matches.
        /// For example, DeviceState returns 249 on a PulsG3 device, 213 on FlexG3, FmcwG3 or
        /// Fmcw-v2G3, 157 on BarG3, and 136 on Bar1xG3 or PointG3. The same number can name
        /// different members in different families, so a returned index is meaningful only together
        /// with the family it came from.
        /// </summary>
        public static int Vvo3IndexNo(Vvo3Struct structure, string subDeviceId)
        {
            // A new ZalvarenSubDeviceId is built on every call, and only its FamilyName feeds the
            // rest of the method. Whatever that constructor does with an empty or malformed id
            // happens here, before any table is consulted. If FamilyName yields null, every ==
            // test below is false, because C# string equality between null and a literal is false.
            // The method then ends at the final return 0.
            string family = (new ZalvarenSubDeviceId(subDeviceId)).FamilyName;

            // Family names are compared with string ==, which is ordinal and case-sensitive.
            // "pulsg3", or "PulsG3" with a trailing space, matches nothing and ends at return 0.
            // The seven literals are distinct, so at most one block can run. The blocks are
            // separate ifs rather than else-ifs, but a matched block either returns or breaks out
            // into tests that cannot match. Reordering the blocks therefore does not change any
            // result.
            if (family == "PulsG3")
            {
                // Every case in this switch ends in return, so no case falls into the next one.
                // Any structure value without a case here reaches the default branch at the bottom
                // of the block. That includes an integer cast to Vvo3Struct that names no member.
                switch (structure)
                {
                    // In the PulsG3 table most indices lie between 130 and 394. The exceptions are
                    // the six SimulationPaFb and SimulationFfFb rows above 32000 and
                    // HART_ResetConfigurationChanged at 60038. A row written as -1 still returns
                    // before the default branch. So a PulsG3 request for ProfileManualAction
                    // yields -1, while a structure with no case at all yields 0.
                    case P3Functions.Vvo3Struct.DeviceState: return 249;
                    case P3Functions.Vvo3Struct.WhgApproval: return 319;
                    // ParameterizationState (195) sits one above Action_Parameterization (194) in
                    // this family. In FlexG3 and FmcwG3 the pair is 147 and 216, and in BarG3 it
                    // is 138 and 139. No fixed offset between the two holds across families, so
                    // neither can be worked out from the other.
                    case P3Functions.Vvo3Struct.ParameterizationState: return 195;
                    case P3Functions.Vvo3Struct.Action_Parameterization: return 194;
                    // Display_ReadWriteHartParameter is 313 here. It is 555 in FlexG3, FmcwG3 and
                    // Fmcw-v2G3, and 527 in BarG3. Bar1xG3 and PointG3 return -1 for it.
                    case P3Functions.Vvo3Struct.Display_ReadWriteHartParameter: return 313;
                    // DeviceUnits (131) is one above PhysicalValues (130) in this table. In FlexG3
                    // the same pair is 146 and 200, and in BarG3 183 and 230, so the adjacency
                    // holds only for PulsG3.
                    case P3Functions.Vvo3Struct.DeviceUnits: return 131;
                    // EchoCurveStorageRecordingStatus belongs with the EchoCurveStorage rows
                    // further down. In this family those rows fill the unbroken run 372 to 385.
                    // That run starts with BaseRecordingConfiguration at 372, passes StoreCurve
                    // 375, StoreCurveState 376 and this row at 377, and ends with
                    // EchoCurveStorageReset at 385.
                    case P3Functions.Vvo3Struct.EchoCurveStorageRecordingStatus: return 377;
                    // LinarizationPoints1And2 is 205 here, 183 in FlexG3, FmcwG3 and Fmcw-v2G3,
                    // and 206 in BarG3. Bar1xG3 and PointG3 return -1. BarG3 also has a separate
                    // SensorLinearizationPoints1And2 row (557), which every other family sets to
                    // -1.
                    case P3Functions.Vvo3Struct.LinarizationPoints1And2: return 205;
                    case P3Functions.Vvo3Struct.ParameterReset: return 179;
                    // SignalProcessingReset is 582 in FlexG3, FmcwG3 and Fmcw-v2G3. It is -1 in
                    // BarG3, Bar1xG3 and PointG3.
                    case P3Functions.Vvo3Struct.SignalProcessingReset: return 304;
                    case P3Functions.Vvo3Struct.ResetLinearizationCurve: return 311;
                    // ResetMinMaxPhysicalValue returns 310 here. ResetUserMinMaxLevelDistance
                    // further down returns the same 310, so in PulsG3 the two members give one
                    // index. FlexG3 and FmcwG3 repeat the pattern with 248 for both. Fmcw-v2G3
                    // gives 248 only for the level-distance member and -1 for this one. Bar1xG3
                    // gives 384 for this one and -1 for level distance.
                    case P3Functions.Vvo3Struct.ResetMinMaxPhysicalValue: return 310;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxElectronicTemperature: return 325;
                    // FalseSignalCmds (147) opens the PulsG3 run 147 to 152. The rest of the run
                    // is listed further down: FalseSignalCmdCreateExtend 148,
                    // FalseSignalCmdDeleteManualFalseEcho 149, FalseSignalCmdDeleteRegion 150,
                    // FalseSignalCmdAddManualFalseEcho 151 and FalseSignalCmdState 152. Every
                    // other family returns -1 for FalseSignalCmds.
                    case P3Functions.Vvo3Struct.FalseSignalCmds: return 147;
                    // TrendReset and EventStorageReset are neighbours here (342 and 343). In
                    // FlexG3 they are far apart (289 and 566), and in BarG3 they are 269 and 538.
                    // In those tables each reset sits next to its own group of rows instead.
                    case P3Functions.Vvo3Struct.TrendReset: return 342;
                    case P3Functions.Vvo3Struct.EventStorageReset: return 343;
                    // HART_ResetConfigurationChanged is 60038 in PulsG3, FlexG3, BarG3, FmcwG3 and
                    // Fmcw-v2G3. Bar1xG3 and PointG3 return -1 for it. The number stands apart
                    // from every other index in the tables, and a change to it must be made in all
                    // five blocks to keep them alike.
                    case P3Functions.Vvo3Struct.HART_ResetConfigurationChanged: return 60038;
                    // The PulsG3 event-storage rows fill 331 to 337 with no gap. The order is
                    // Status 331, Request 332, RequestStatus 333, PacketCount 334, PacketPointer
                    // 335, PacketRead 336 and TransmissionFinished 337. The reset is at 343 above.
                    // FlexG3 uses 559 to 566 in another order, with PacketRead (564) before
                    // PacketPointer (565).
                    case P3Functions.Vvo3Struct.EventStoragePacketCount: return 334;
                    case P3Functions.Vvo3Struct.EventStoragePacketPointer: return 335;
                    case P3Functions.Vvo3Struct.EventStoragePacketRead: return 336;
                    case P3Functions.Vvo3Struct.EventStorageRequest: return 332;
                    case P3Functions.Vvo3Struct.EventStorageRequestStatus: return 333;
                    case P3Functions.Vvo3Struct.EventStorageStatus: return 331;
                    case P3Functions.Vvo3Struct.EventStorageTransmissionFinished: return 337;
                    // The parameter-modification rows fill 348 to 355. The order is Status 348,
                    // Request 349, ParamModiftStorageRequestStatus 350, PacketCount 351,
                    // TransmissionFinished 352, PacketRead 353, PacketPointer 354 and Reset 355.
                    // Unlike the event-storage rows above, PacketRead comes before PacketPointer
                    // here.
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketCount: return 351;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketPointer: return 354;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketRead: return 353;
                    case P3Functions.Vvo3Struct.ParamModifStorageRequest: return 349;
                    case P3Functions.Vvo3Struct.ParamModifStorageReset: return 355;
                    case P3Functions.Vvo3Struct.ParamModifStorageStatus: return 348;
                    case P3Functions.Vvo3Struct.ParamModifStorageTransmissionFinished: return 352;
                    case P3Functions.Vvo3Struct.ParamModiftStorageRequestStatus: return 350;
                    // The echo-curve transfer rows fill 160 to 165 in this family. The order is
                    // Request 160, Status 161, NumberOfPackages 162, TransmissionFinished 163,
                    // Read 164 and Seek 165. FlexG3, FmcwG3 and Fmcw-v2G3 place Status through
                    // Seek at 237 to 241, but put EchoCurveRequest at 547. BarG3, Bar1xG3 and
                    // PointG3 return -1 for all six rows.
                    case P3Functions.Vvo3Struct.EchoCurveNumberOfPackages: return 162;
                    case P3Functions.Vvo3Struct.EchoCurveRead: return 164;
                    case P3Functions.Vvo3Struct.EchoCurveSeek: return 165;
                    case P3Functions.Vvo3Struct.EchoCurveRequest: return 160;
                    case P3Functions.Vvo3Struct.EchoCurveStatus: return 161;
                    case P3Functions.Vvo3Struct.EchoCurveTransmissionFinished: return 163;
                    // PhysicalValues has an index in every family except PointG3. It is 130 here,
                    // 200 in FlexG3, FmcwG3 and Fmcw-v2G3, 230 in BarG3 and 305 in Bar1xG3.
                    // LevelEchoInfo is 246 here and 602 in FmcwG3 and Fmcw-v2G3. It is -1 in
                    // FlexG3, BarG3, Bar1xG3 and PointG3.
                    case P3Functions.Vvo3Struct.PhysicalValues: return 130;
                    case P3Functions.Vvo3Struct.LevelProportionalValues: return 295;
                    case P3Functions.Vvo3Struct.LevelEchoInfo: return 246;
                    // ProfileManualAction and ProfileActionErrorcode have indices only in FlexG3,
                    // at 132 and 133. Every other family, this one included, returns -1 for both.
                    case P3Functions.Vvo3Struct.ProfileManualAction: return -1;
                    case P3Functions.Vvo3Struct.ProfileActionErrorcode: return -1;
                    // Each simulated quantity has a value row and a separate Limits row, and the
                    // index for one is never computed from the other. In PulsG3 the value rows are
                    // scattered: Physical 135, Percent 143, LinPercent 144 and CurrentOutput 145.
                    // The limits form the run 278 to 281 in the order Physical, Percent,
                    // LinPercent, CurrentOutput.
                    case P3Functions.Vvo3Struct.SimulationCurrentOutput: return 145;
                    case P3Functions.Vvo3Struct.SimulationCurrentOutputLimits: return 281;
                    case P3Functions.Vvo3Struct.SimulationPhysical: return 135;
                    case P3Functions.Vvo3Struct.SimulationPhysicalLimits: return 278;
                    // PulsG3 returns -1 for the height, reliability, layer-thickness, temperature
                    // and dielectricity simulations and for all interface simulations. FlexG3 is
                    // the one family that fills every one of these rows. Its values are at 260 to
                    // 266 and 178 to 180, and its limits at 273 to 279.
                    case P3Functions.Vvo3Struct.SimulationHeight: return -1;
                    case P3Functions.Vvo3Struct.SimulationHeightLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationPercent: return 143;
                    case P3Functions.Vvo3Struct.SimulationPercentLimits: return 279;
                    case P3Functions.Vvo3Struct.SimulationLinPercent: return 144;
                    case P3Functions.Vvo3Struct.SimulationLinPercentLimits: return 280;
                    case P3Functions.Vvo3Struct.SimulationReliability: return -1;
                    case P3Functions.Vvo3Struct.SimulationReliabilityLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationLayerThickness: return -1;
                    case P3Functions.Vvo3Struct.SimulationLayerThicknessLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationTemperature: return -1;
                    case P3Functions.Vvo3Struct.SimulationTemperatureLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationDielectricity: return -1;
                    case P3Functions.Vvo3Struct.SimulationDielectricityLimits: return -1;
                    // No block contains a Limits row for any of the five SimulationInterface
                    // members. Those members only ever map to a single value row.
                    case P3Functions.Vvo3Struct.SimulationInterfacePhysical: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceHeight: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfacePercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceLinPercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceReliability: return -1;
                    // SimulationPaFb1 to SimulationPaFb3 step by 1024: 32802, 33826, 34850.
                    // SimulationFfFb1 to SimulationFfFb3 step by the same 1024 from 32777, so each
                    // FfFb value is 25 below its PaFb partner (32802 - 32777 = 25). PulsG3,
                    // FlexG3, BarG3 and FmcwG3 carry these six numbers unchanged. Bar1xG3, PointG3
                    // and Fmcw-v2G3 return -1 for all six.
                    case P3Functions.Vvo3Struct.SimulationPaFb1: return 32802;
                    case P3Functions.Vvo3Struct.SimulationPaFb2: return 33826;
                    case P3Functions.Vvo3Struct.SimulationPaFb3: return 34850;
                    case P3Functions.Vvo3Struct.SimulationFfFb1: return 32777;
                    case P3Functions.Vvo3Struct.SimulationFfFb2: return 33801;
                    case P3Functions.Vvo3Struct.SimulationFfFb3: return 34825;
                    // The PulsG3 trend rows fill 284 to 294 with no gap. The order is
                    // BaseRecordSettings 284, ExtendedRecordSettings 285, Activation 286,
                    // TrendStatus 287, RequestStartStopTime 288, PacketPointer 289,
                    // RequestStartTimeNumber 290, CurveStatus 291, PacketCount 292,
                    // TransmissionFinished 293 and PacketRead 294. FlexG3 and FmcwG3 split them
                    // differently. Settings and TrendReset take 285 to 289, and curve transfer
                    // takes 614 to 620.
                    case P3Functions.Vvo3Struct.TrendActivation: return 286;
                    case P3Functions.Vvo3Struct.TrendBaseRecordSettings: return 284;
                    case P3Functions.Vvo3Struct.TrendCurvePacketCount: return 292;
                    case P3Functions.Vvo3Struct.TrendCurvePacketPointer: return 289;
                    case P3Functions.Vvo3Struct.TrendCurvePacketRead: return 294;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartStopTime: return 288;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartTimeNumber: return 290;
                    case P3Functions.Vvo3Struct.TrendCurveStatus: return 291;
                    case P3Functions.Vvo3Struct.TrendCurveTransmissionFinished: return 293;
                    case P3Functions.Vvo3Struct.TrendExtendedRecordSettings: return 285;
                    case P3Functions.Vvo3Struct.TrendStatus: return 287;
                    // PulsG3 fills four verification rows: VerificationName 199, VerificationValue
                    // 224, VerificationTextCount 225 and VerificationTextPointer 226. Further down
                    // it returns -1 for VerificationControl, VerificationRequest,
                    // VerificationRequestState, VerificationParameterID, VerifyString,
                    // SerialNumberString and VerificationTextCountString. FlexG3, FmcwG3 and BarG3
                    // fill all eleven. FlexG3 uses 217 to 226 with VerificationControl at 325, and
                    // BarG3 uses 140 to 149 with VerificationControl at 152.
                    case P3Functions.Vvo3Struct.VerificationName: return 199;
                    case P3Functions.Vvo3Struct.VerificationTextCount: return 225;
                    case P3Functions.Vvo3Struct.VerificationTextPointer: return 226;
                    case P3Functions.Vvo3Struct.VerificationValue: return 224;
                    // The false-signal data rows fill 365 to 370. The order is Request 365,
                    // RequestStatus 366, PacketCount 367, TransmissionFinished 368, DataPacket 369
                    // and PacketPointer 370. FlexG3, FmcwG3 and Fmcw-v2G3 use the same order
                    // shifted up by 202, so DataPacket is 369 + 202 = 571 there. BarG3, Bar1xG3
                    // and PointG3 return -1 for all six.
                    case P3Functions.Vvo3Struct.FalseSignalDataPacket: return 369;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketCount: return 367;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketPointer: return 370;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequest: return 365;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequestStatus: return 366;
                    case P3Functions.Vvo3Struct.FalseSignalDataTransmissionFinished: return 368;
                    case P3Functions.Vvo3Struct.FalseSignalCmdState: return 152;
                    // ModificationCounter is 190 here, 145 in FlexG3, FmcwG3 and Fmcw-v2G3, and
                    // 133 in BarG3, Bar1xG3 and PointG3. It is one of the few rows that no family
                    // sets to -1. DeviceState, DeviceUnits, ParameterReset, Warmstart and the four
                    // order-text rows are also never -1.
                    case P3Functions.Vvo3Struct.ModificationCounter: return 190;
                    // In every family the four order-text rows form one run. The order is
                    // PartialNameOrderText, PartialValueOrderText, NameOrderTextPointer and
                    // ValueOrderTextPointer. The run is 169 to 172 here, 307 to 310 in FlexG3,
                    // FmcwG3 and Fmcw-v2G3, and 129 to 132 in BarG3, Bar1xG3 and PointG3.
                    case P3Functions.Vvo3Struct.PartialNameOrderText: return 169;
                    case P3Functions.Vvo3Struct.PartialValueOrderText: return 170;
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurveState: return 376;
                    // EchoCurvePlicscomLimits and EchoCurvePlicscomRequest are 318 and 317 here.
                    // They are 297 and 296 in FlexG3, FmcwG3 and Fmcw-v2G3. In each family that
                    // fills them, the request is one below the limits. BarG3, Bar1xG3 and PointG3
                    // return -1 for both.
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomLimits: return 318;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomRequest: return 317;
                    // FalseSignalCmdCreateExtend also has an index in FmcwG3 and Fmcw-v2G3, at
                    // 718. FalseSignalCmdDeleteRegion is -1 in every family except this one.
                    case P3Functions.Vvo3Struct.FalseSignalCmdCreateExtend: return 148;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteRegion: return 150;
                    case P3Functions.Vvo3Struct.NameOrderTextPointer: return 171;
                    case P3Functions.Vvo3Struct.ValueOrderTextPointer: return 172;
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurve: return 375;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxDielectricity: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceDistance: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceReliability: return -1;
                    // Among the ResetUserMinMax rows for dielectricity, interface distance,
                    // interface reliability, level distance and level reliability, PulsG3 fills
                    // only level distance. FlexG3 fills all five, using 248, 249, 251, 252 and
                    // 253. FmcwG3 and Fmcw-v2G3 fill only the two level rows, at 248 and 252.
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelDistance: return 310;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelReliability: return -1;
                    // Only PulsG3 fills the manual false-echo rows: Get 263, Add 151, Delete 149
                    // and Edit 262. The one exception is FalseSignalGetManualFalseEchoes, which
                    // FmcwG3 and Fmcw-v2G3 map to 733. Those two families also fill
                    // FalseSignalGetManualFalseEchoesAction (732) and
                    // FalseSignalManualEntriesAction (720). PulsG3 returns -1 for both of those.
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoes: return 263;
                    case P3Functions.Vvo3Struct.FalseSignalCmdAddManualFalseEcho: return 151;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteManualFalseEcho: return 149;
                    case P3Functions.Vvo3Struct.FalseSignalCmdEditManualFalseEcho: return 262;
                    // The configuration rows here run 372 to 374 for base, extended and enable,
                    // and 378 to 379 for ring buffer and comparison. Fmcw-v2G3 keeps only the
                    // comparison configuration (630) from this subgroup and returns -1 for the
                    // other four. BarG3, Bar1xG3 and PointG3 return -1 for the whole
                    // EchoCurveStorage group.
                    case P3Functions.Vvo3Struct.EchoCurveStorageBaseRecordingConfiguration: return 372;
                    case P3Functions.Vvo3Struct.EchoCurveStorageComparisonCurveTransmissionConfiguration: return 379;
                    case P3Functions.Vvo3Struct.EchoCurveStorageEnableRecording: return 374;
                    case P3Functions.Vvo3Struct.EchoCurveStorageExtendedRecordingConfiguration: return 373;
                    case P3Functions.Vvo3Struct.EchoCurveStorageRingBufferTransmissionConfiguration: return 378;
                    // FinishTransmission (382) sits between TransmissionPacketCount (381) and
                    // TransmissionPacket (383) in this family. In FlexG3, FmcwG3 and Fmcw-v2G3 it
                    // comes last, at 635, after TransmissionPacket 633 and PacketPointer 634.
                    // EchoCurveStorageReset (636) follows it there.
                    case P3Functions.Vvo3Struct.EchoCurveStorageFinishTransmission: return 382;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacket: return 383;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketCount: return 381;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketPointer: return 384;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionStatus: return 380;
                    case P3Functions.Vvo3Struct.EchoCurveStorageReset: return 385;
                    // The three AdditionalElectronics rows keep the same order wherever they are
                    // filled: electronics information, then software version, then hardware
                    // version. They are 392 to 394 here, 320 to 322 in FlexG3 and FmcwG3, and 153
                    // to 155 in BarG3. Bar1xG3, PointG3 and Fmcw-v2G3 return -1 for all three.
                    case P3Functions.Vvo3Struct.ElectronicsInformationAdditionalElectronics: return 392;
                    case P3Functions.Vvo3Struct.SoftwareVersionAdditionalElectronics: return 393;
                    case P3Functions.Vvo3Struct.HardwareVersionAdditionalElectronics: return 394;
                    // DeviceIdentificationSet is 248 here, 501 in FlexG3, FmcwG3 and Fmcw-v2G3,
                    // and 502 in BarG3. Bar1xG3 and PointG3 return -1. In FlexG3 the number 248
                    // belongs to ResetMinMaxPhysicalValue instead.
                    case P3Functions.Vvo3Struct.DeviceIdentificationSet: return 248;
                    // ProbeLengthCalculation, ProbeLengthCalculationResult, UpperERCalculation and
                    // UpperERCalculationResult have indices only in FlexG3. There they are 165,
                    // 167, 164 and 166.
                    case P3Functions.Vvo3Struct.ProbeLengthCalculation: return -1;
                    case P3Functions.Vvo3Struct.ProbeLengthCalculationResult: return -1;
                    case P3Functions.Vvo3Struct.UpperERCalculation: return -1;
                    case P3Functions.Vvo3Struct.UpperERCalculationResult: return -1;
                    // SecondCurrentOutput_Simulation is 323 in FlexG3 and FmcwG3 and 170 in BarG3.
                    // It is -1 here and in Bar1xG3, PointG3 and Fmcw-v2G3.
                    case P3Functions.Vvo3Struct.SecondCurrentOutput_Simulation: return -1;
                    case P3Functions.Vvo3Struct.VerifyString: return -1;
                    case P3Functions.Vvo3Struct.SerialNumberString: return -1;
                    case P3Functions.Vvo3Struct.VerificationControl: return -1;
                    case P3Functions.Vvo3Struct.VerificationRequest: return -1;
                    case P3Functions.Vvo3Struct.VerificationRequestState: return -1;
                    case P3Functions.Vvo3Struct.VerificationParameterID: return -1;
                    case P3Functions.Vvo3Struct.VerificationTextCountString: return -1;
                    // ProofTest and ProofTestResult have indices only in FlexG3, at 326 and 327.
                    case P3Functions.Vvo3Struct.ProofTest: return -1;
                    case P3Functions.Vvo3Struct.ProofTestResult: return -1;
                    // Most rows from here to SimulationDifferntialPressureLimits have indices only
                    // in BarG3. The exception is ResetUserMinMaxSensorTemperatureValue, which
                    // Bar1xG3 and PointG3 both map to 386. FlexG3, FmcwG3 and Fmcw-v2G3 return -1
                    // for this whole stretch, as PulsG3 does.
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorStaticPressureValue: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorTemperatureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationFlow: return -1;
                    case P3Functions.Vvo3Struct.SimulationFlowLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValueLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValueLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorTemperatureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationDifferentialPressure: return -1;
                    case P3Functions.Vvo3Struct.SensorSystemConfig: return -1;
                    case P3Functions.Vvo3Struct.SensorLinearizationPoints1And2: return -1;
                    case P3Functions.Vvo3Struct.Totalizer1Reset: return -1;
                    case P3Functions.Vvo3Struct.Totalizer2Reset: return -1;
                    case P3Functions.Vvo3Struct.SimulationDifferntialPressureLimits: return -1;
                    // Warmstart is 231 here, 541 in FlexG3, FmcwG3 and Fmcw-v2G3, 510 in BarG3,
                    // and 143 in Bar1xG3 and PointG3. In BarG3 the number 541 is
                    // ParamModiftStorageRequestStatus, which is another case of one number naming
                    // different members in different families.
                    case P3Functions.Vvo3Struct.Warmstart: return 231;
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoesAction: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalManualEntriesAction: return -1;
                    // SimulationDensityValue and SimulationSensorDensityValueLimits have indices
                    // only in BarG3, at 627 and 628.
                    case P3Functions.Vvo3Struct.SimulationDensityValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorDensityValueLimits: return -1;
                    // Pin is 196 here, 227 in FlexG3 and FmcwG3, 150 in BarG3 and 134 in Bar1xG3.
                    // PointG3 and Fmcw-v2G3 return -1.
                    case P3Functions.Vvo3Struct.Pin: return 196;
                    // SimulationSwitchingState1 and SimulationSwitchingState2 have indices only in
                    // Bar1xG3 and PointG3. Both families use 276 and 277.
                    case P3Functions.Vvo3Struct.SimulationSwitchingState1: return -1;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState2: return -1;
                    // AbortCounter is 269 here and 511 in FlexG3, FmcwG3 and Fmcw-v2G3. BarG3,
                    // Bar1xG3 and PointG3 return -1.
                    case P3Functions.Vvo3Struct.AbortCounter: return 269;
                    // ResetUserMinMaxSupplyVoltage and ResetUserMinMaxMeasurementRate have indices
                    // only in Fmcw-v2G3, at 836 and 835.
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSupplyVoltage: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxMeasurementRate: return -1;
                    // The six ImpedanceCurve rows and the two ResetUserMinMaxValuePair rows have
                    // indices only in PointG3. The impedance rows use 430 to 435, and the
                    // value-pair resets use 417 and 415.
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketCount: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketRead: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveRequest: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveStatus: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairAmplitude: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairFrequency: return -1;
                    // The six PersistentStorageDTMPartition rows have indices only in Fmcw-v2G3,
                    // at 873 to 878.
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionRequest: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionStatus: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketCount: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacket: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketPointer: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionTransmissionFinished: return -1;

                    // Reached only for a structure with no case in this table. break leaves the
                    // switch but not the method. Control drops out of this if and passes the
                    // remaining family tests, none of which can match the same name, and ends at
                    // return 0 rather than -1.
                    default: 
                        break;
                }
            }
            // FlexG3 is the fullest table. It fills the interface, layer-thickness, dielectricity,
            // probe-length, UpperER, proof-test and profile rows that most families set to -1.
            // FmcwG3 and Fmcw-v2G3 reuse many of its numbers. A number changed here has to be
            // checked by hand against those two blocks, because nothing ties the copies together.
            if (family == "FlexG3")
            {
                switch (structure)
                {
                    // The opening rows of this table are identical to FmcwG3 (213, 168, 147, 216,
                    // 555, 146, 626, 183). Fmcw-v2G3 keeps the same numbers except for
                    // Action_Parameterization and EchoCurveStorageRecordingStatus, where it
                    // returns -1.
                    case P3Functions.Vvo3Struct.DeviceState: return 213;
                    case P3Functions.Vvo3Struct.WhgApproval: return 168;
                    case P3Functions.Vvo3Struct.ParameterizationState: return 147;
                    case P3Functions.Vvo3Struct.Action_Parameterization: return 216;
                    case P3Functions.Vvo3Struct.Display_ReadWriteHartParameter: return 555;
                    case P3Functions.Vvo3Struct.DeviceUnits: return 146;
                    // In this family the EchoCurveStorage configuration and transfer rows use 623
                    // to 626 and 629 to 636. EchoCurveStorageStoreCurve and
                    // EchoCurveStorageStoreCurveState sit apart from them, at 302 and 303.
                    case P3Functions.Vvo3Struct.EchoCurveStorageRecordingStatus: return 626;
                    case P3Functions.Vvo3Struct.LinarizationPoints1And2: return 183;
                    // ParameterReset (144) begins a run of four with ModificationCounter 145,
                    // DeviceUnits 146 and ParameterizationState 147 further down. FmcwG3 and
                    // Fmcw-v2G3 use the same four numbers.
                    case P3Functions.Vvo3Struct.ParameterReset: return 144;
                    case P3Functions.Vvo3Struct.SignalProcessingReset: return 582;
                    case P3Functions.Vvo3Struct.ResetLinearizationCurve: return 259;
                    // The min/max reset rows in this family fill 248 to 253.
                    // ResetMinMaxPhysicalValue and ResetUserMinMaxLevelDistance share 248. The
                    // rest are InterfaceDistance 249, ElectronicTemperature 250, Dielectricity
                    // 251, LevelReliability 252 and InterfaceReliability 253.
                    // ResetLinearizationCurve sits apart at 259.
                    case P3Functions.Vvo3Struct.ResetMinMaxPhysicalValue: return 248;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxElectronicTemperature: return 250;
                    // FlexG3 returns -1 for every false-signal command row: FalseSignalCmds,
                    // FalseSignalCmdState, CreateExtend, DeleteRegion and the manual false-echo
                    // commands. It still gives indices for the six FalseSignalData transfer rows,
                    // 567 to 572.
                    case P3Functions.Vvo3Struct.FalseSignalCmds: return -1;
                    case P3Functions.Vvo3Struct.TrendReset: return 289;
                    // The event-storage rows fill 559 to 566 in the order Status, Request,
                    // RequestStatus, PacketCount, TransmissionFinished, PacketRead, PacketPointer,
                    // Reset. BarG3 keeps this order with every value 28 lower. For example,
                    // EventStorageStatus is 559 - 28 = 531 there.
                    case P3Functions.Vvo3Struct.EventStorageReset: return 566;
                    case P3Functions.Vvo3Struct.HART_ResetConfigurationChanged: return 60038;
                    case P3Functions.Vvo3Struct.EventStoragePacketCount: return 562;
                    case P3Functions.Vvo3Struct.EventStoragePacketPointer: return 565;
                    case P3Functions.Vvo3Struct.EventStoragePacketRead: return 564;
                    case P3Functions.Vvo3Struct.EventStorageRequest: return 560;
                    case P3Functions.Vvo3Struct.EventStorageRequestStatus: return 561;
                    case P3Functions.Vvo3Struct.EventStorageStatus: return 559;
                    case P3Functions.Vvo3Struct.EventStorageTransmissionFinished: return 563;
                    // The parameter-modification rows fill 573 to 580 in the same order as the
                    // event-storage rows above. BarG3 keeps this order with every value 34 lower.
                    // For example, ParamModifStorageReset is 580 - 34 = 546 there.
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketCount: return 576;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketPointer: return 579;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketRead: return 578;
                    case P3Functions.Vvo3Struct.ParamModifStorageRequest: return 574;
                    case P3Functions.Vvo3Struct.ParamModifStorageReset: return 580;
                    case P3Functions.Vvo3Struct.ParamModifStorageStatus: return 573;
                    case P3Functions.Vvo3Struct.ParamModifStorageTransmissionFinished: return 577;
                    case P3Functions.Vvo3Struct.ParamModiftStorageRequestStatus: return 575;
                    // EchoCurveStatus through EchoCurveSeek form the run 237 to 241.
                    // EchoCurveRequest is the outlier at 547. FmcwG3 and Fmcw-v2G3 repeat all six
                    // numbers.
                    case P3Functions.Vvo3Struct.EchoCurveNumberOfPackages: return 238;
                    case P3Functions.Vvo3Struct.EchoCurveRead: return 240;
                    case P3Functions.Vvo3Struct.EchoCurveSeek: return 241;
                    case P3Functions.Vvo3Struct.EchoCurveRequest: return 547;
                    case P3Functions.Vvo3Struct.EchoCurveStatus: return 237;
                    case P3Functions.Vvo3Struct.EchoCurveTransmissionFinished: return 239;
                    // PhysicalValues (200) and LevelProportionalValues (202) are shared with
                    // FmcwG3 and Fmcw-v2G3. LevelEchoInfo is -1 here, while both of those families
                    // give 602.
                    case P3Functions.Vvo3Struct.PhysicalValues: return 200;
                    case P3Functions.Vvo3Struct.LevelProportionalValues: return 202;
                    case P3Functions.Vvo3Struct.LevelEchoInfo: return -1;
                    // Only FlexG3 fills the two profile rows, at 132 and 133.
                    case P3Functions.Vvo3Struct.ProfileManualAction: return 132;
                    case P3Functions.Vvo3Struct.ProfileActionErrorcode: return 133;
                    // The value rows in this table are Physical 172, Percent 173 and LinPercent
                    // 174, plus 260 to 266 for height, reliability, interface height, interface
                    // reliability, layer thickness, dielectricity and temperature. Every Limits
                    // row falls in 272 to 280. The order is Physical, Height, Percent, LinPercent,
                    // Reliability, LayerThickness, Dielectricity, Temperature, then CurrentOutput
                    // at 280.
                    case P3Functions.Vvo3Struct.SimulationCurrentOutput: return 142;
                    case P3Functions.Vvo3Struct.SimulationCurrentOutputLimits: return 280;
                    case P3Functions.Vvo3Struct.SimulationPhysical: return 172;
                    case P3Functions.Vvo3Struct.SimulationPhysicalLimits: return 272;
                    case P3Functions.Vvo3Struct.SimulationHeight: return 260;
                    case P3Functions.Vvo3Struct.SimulationHeightLimits: return 273;
                    case P3Functions.Vvo3Struct.SimulationPercent: return 173;
                    case P3Functions.Vvo3Struct.SimulationPercentLimits: return 274;
                    case P3Functions.Vvo3Struct.SimulationLinPercent: return 174;
                    case P3Functions.Vvo3Struct.SimulationLinPercentLimits: return 275;
                    case P3Functions.Vvo3Struct.SimulationReliability: return 261;
                    case P3Functions.Vvo3Struct.SimulationReliabilityLimits: return 276;
                    case P3Functions.Vvo3Struct.SimulationLayerThickness: return 264;
                    case P3Functions.Vvo3Struct.SimulationLayerThicknessLimits: return 277;
                    case P3Functions.Vvo3Struct.SimulationTemperature: return 266;
                    case P3Functions.Vvo3Struct.SimulationTemperatureLimits: return 279;
                    case P3Functions.Vvo3Struct.SimulationDielectricity: return 265;
                    case P3Functions.Vvo3Struct.SimulationDielectricityLimits: return 278;
                    // The interface value rows here are InterfacePhysical 178, InterfaceHeight
                    // 262, InterfacePercent 179, InterfaceLinPercent 180 and InterfaceReliability
                    // 263. FmcwG3 and Fmcw-v2G3 return -1 for all five.
                    case P3Functions.Vvo3Struct.SimulationInterfacePhysical: return 178;
                    case P3Functions.Vvo3Struct.SimulationInterfaceHeight: return 262;
                    case P3Functions.Vvo3Struct.SimulationInterfacePercent: return 179;
                    case P3Functions.Vvo3Struct.SimulationInterfaceLinPercent: return 180;
                    case P3Functions.Vvo3Struct.SimulationInterfaceReliability: return 263;
                    // These six simulation rows carry the same numbers as in PulsG3, BarG3 and
                    // FmcwG3.
                    case P3Functions.Vvo3Struct.SimulationPaFb1: return 32802;
                    case P3Functions.Vvo3Struct.SimulationPaFb2: return 33826;
                    case P3Functions.Vvo3Struct.SimulationPaFb3: return 34850;
                    case P3Functions.Vvo3Struct.SimulationFfFb1: return 32777;
                    case P3Functions.Vvo3Struct.SimulationFfFb2: return 33801;
                    case P3Functions.Vvo3Struct.SimulationFfFb3: return 34825;
                    // The trend settings here are TrendStatus 285, BaseRecordSettings 286,
                    // ExtendedRecordSettings 287 and Activation 288, with TrendReset at 289. The
                    // curve-transfer rows use 614 to 620. BarG3 uses the same order, with the
                    // settings and reset 20 lower (265 to 269) and the curve rows 66 lower (548 to
                    // 554).
                    case P3Functions.Vvo3Struct.TrendActivation: return 288;
                    case P3Functions.Vvo3Struct.TrendBaseRecordSettings: return 286;
                    case P3Functions.Vvo3Struct.TrendCurvePacketCount: return 617;
                    case P3Functions.Vvo3Struct.TrendCurvePacketPointer: return 620;
                    case P3Functions.Vvo3Struct.TrendCurvePacketRead: return 619;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartStopTime: return 614;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartTimeNumber: return 615;
                    case P3Functions.Vvo3Struct.TrendCurveStatus: return 616;
                    case P3Functions.Vvo3Struct.TrendCurveTransmissionFinished: return 618;
                    case P3Functions.Vvo3Struct.TrendExtendedRecordSettings: return 287;
                    case P3Functions.Vvo3Struct.TrendStatus: return 285;
                    // The verification rows fill 217 to 226 in this family. The order is
                    // VerificationName 217, VerificationParameterID 218, VerificationValue 219,
                    // TextCount 220, TextPointer 221, Request 222, RequestState 223, VerifyString
                    // 224, SerialNumberString 225 and VerificationTextCountString 226. Pin follows
                    // at 227.
                    case P3Functions.Vvo3Struct.VerificationName: return 217;
                    case P3Functions.Vvo3Struct.VerificationTextCount: return 220;
                    case P3Functions.Vvo3Struct.VerificationTextPointer: return 221;
                    case P3Functions.Vvo3Struct.VerificationValue: return 219;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacket: return 571;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketCount: return 569;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketPointer: return 572;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequest: return 567;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequestStatus: return 568;
                    case P3Functions.Vvo3Struct.FalseSignalDataTransmissionFinished: return 570;
                    case P3Functions.Vvo3Struct.FalseSignalCmdState: return -1;
                    case P3Functions.Vvo3Struct.ModificationCounter: return 145;
                    case P3Functions.Vvo3Struct.PartialNameOrderText: return 307;
                    case P3Functions.Vvo3Struct.PartialValueOrderText: return 308;
                    // StoreCurve and StoreCurveState (302 and 303) sit just above the Plicscom
                    // pair at 296 and 297. They are well away from the 623 to 636 block that holds
                    // the rest of EchoCurveStorage.
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurveState: return 303;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomLimits: return 297;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomRequest: return 296;
                    case P3Functions.Vvo3Struct.FalseSignalCmdCreateExtend: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteRegion: return -1;
                    case P3Functions.Vvo3Struct.NameOrderTextPointer: return 309;
                    case P3Functions.Vvo3Struct.ValueOrderTextPointer: return 310;
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurve: return 302;
                    // FlexG3 is the only family that fills all five of these ResetUserMinMax rows.
                    case P3Functions.Vvo3Struct.ResetUserMinMaxDielectricity: return 251;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceDistance: return 249;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceReliability: return 253;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelDistance: return 248;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelReliability: return 252;
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoes: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdAddManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdEditManualFalseEcho: return -1;
                    // This EchoCurveStorage group is repeated exactly in FmcwG3. Fmcw-v2G3 keeps
                    // 630 to 636 but returns -1 for 623, 624, 625 and 629.
                    case P3Functions.Vvo3Struct.EchoCurveStorageBaseRecordingConfiguration: return 623;
                    case P3Functions.Vvo3Struct.EchoCurveStorageComparisonCurveTransmissionConfiguration: return 630;
                    case P3Functions.Vvo3Struct.EchoCurveStorageEnableRecording: return 625;
                    case P3Functions.Vvo3Struct.EchoCurveStorageExtendedRecordingConfiguration: return 624;
                    case P3Functions.Vvo3Struct.EchoCurveStorageRingBufferTransmissionConfiguration: return 629;
                    case P3Functions.Vvo3Struct.EchoCurveStorageFinishTransmission: return 635;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacket: return 633;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketCount: return 632;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketPointer: return 634;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionStatus: return 631;
                    case P3Functions.Vvo3Struct.EchoCurveStorageReset: return 636;
                    // ElectronicsInformation 320, SoftwareVersion 321 and HardwareVersion 322 are
                    // followed numerically by SecondCurrentOutput_Simulation 323.
                    // VerificationControl 325, ProofTest 326 and ProofTestResult 327 come after
                    // that, so 320 to 327 forms a nearly continuous band in this family.
                    case P3Functions.Vvo3Struct.ElectronicsInformationAdditionalElectronics: return 320;
                    case P3Functions.Vvo3Struct.SoftwareVersionAdditionalElectronics: return 321;
                    case P3Functions.Vvo3Struct.HardwareVersionAdditionalElectronics: return 322;
                    case P3Functions.Vvo3Struct.DeviceIdentificationSet: return 501;
                    // The four calculation rows interleave. UpperERCalculation is 164,
                    // ProbeLengthCalculation 165, UpperERCalculationResult 166 and
                    // ProbeLengthCalculationResult 167. WhgApproval comes directly above them at
                    // 168.
                    case P3Functions.Vvo3Struct.ProbeLengthCalculation: return 165;
                    case P3Functions.Vvo3Struct.ProbeLengthCalculationResult: return 167;
                    case P3Functions.Vvo3Struct.UpperERCalculation: return 164;
                    case P3Functions.Vvo3Struct.UpperERCalculationResult: return 166;
                    case P3Functions.Vvo3Struct.SecondCurrentOutput_Simulation: return 323;
                    case P3Functions.Vvo3Struct.VerifyString: return 224;
                    case P3Functions.Vvo3Struct.SerialNumberString: return 225;
                    case P3Functions.Vvo3Struct.VerificationControl: return 325;
                    case P3Functions.Vvo3Struct.VerificationRequest: return 222;
                    case P3Functions.Vvo3Struct.VerificationRequestState: return 223;
                    case P3Functions.Vvo3Struct.VerificationParameterID: return 218;
                    case P3Functions.Vvo3Struct.VerificationTextCountString: return 226;
                    case P3Functions.Vvo3Struct.ProofTest: return 326;
                    case P3Functions.Vvo3Struct.ProofTestResult: return 327;
                    // FlexG3 returns -1 for the whole sensor-pressure, flow, totalizer and
                    // differential-pressure stretch, which only BarG3 fills.
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorStaticPressureValue: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorTemperatureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationFlow: return -1;
                    case P3Functions.Vvo3Struct.SimulationFlowLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValueLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValueLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorTemperatureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationDifferentialPressure: return -1;
                    case P3Functions.Vvo3Struct.SensorSystemConfig: return -1;
                    case P3Functions.Vvo3Struct.SensorLinearizationPoints1And2: return -1;
                    case P3Functions.Vvo3Struct.Totalizer1Reset: return -1;
                    case P3Functions.Vvo3Struct.Totalizer2Reset: return -1;
                    case P3Functions.Vvo3Struct.SimulationDifferntialPressureLimits: return -1;
                    // Warmstart (541) and AbortCounter (511) are shared with FmcwG3 and Fmcw-v2G3.
                    case P3Functions.Vvo3Struct.Warmstart: return 541;
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoesAction: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalManualEntriesAction: return -1;
                    case P3Functions.Vvo3Struct.SimulationDensityValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorDensityValueLimits: return -1;
                    case P3Functions.Vvo3Struct.Pin: return 227;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState1: return -1;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState2: return -1;
                    case P3Functions.Vvo3Struct.AbortCounter: return 511;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSupplyVoltage: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxMeasurementRate: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketCount: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketRead: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveRequest: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveStatus: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairAmplitude: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairFrequency: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionRequest: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionStatus: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketCount: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacket: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketPointer: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionTransmissionFinished: return -1;

                    // As in the PulsG3 block, break leaves only the switch, so an unlisted
                    // structure falls through to the final return 0.
                    default:
                        break;
                }
            }
            // BarG3 is the one family that fills the sensor pressure, flow, totalizer,
            // differential-pressure and density rows. It returns -1 for every echo-curve,
            // echo-curve-storage, false-signal-data and level row. Its event-storage,
            // parameter-modification and trend numbers are FlexG3's values lowered by a fixed
            // amount per group, as noted in the FlexG3 block.
            if (family == "BarG3")
            {
                switch (structure)
                {
                    // DeviceState (157) and WhgApproval (156) sit directly above the
                    // AdditionalElectronics run 153 to 155. Because of that, 153 to 157 is
                    // continuous in this family.
                    case P3Functions.Vvo3Struct.DeviceState: return 157;
                    case P3Functions.Vvo3Struct.WhgApproval: return 156;
                    // ParameterizationState (138) and Action_Parameterization (139) sit just below
                    // the verification run that starts with VerificationName at 140.
                    case P3Functions.Vvo3Struct.ParameterizationState: return 138;
                    case P3Functions.Vvo3Struct.Action_Parameterization: return 139;
                    case P3Functions.Vvo3Struct.Display_ReadWriteHartParameter: return 527;
                    case P3Functions.Vvo3Struct.DeviceUnits: return 183;
                    case P3Functions.Vvo3Struct.EchoCurveStorageRecordingStatus: return -1;
                    // LinarizationPoints1And2 is 206 here, while the BarG3-only
                    // SensorLinearizationPoints1And2 is 557. These are two distinct rows, and each
                    // must be requested by its own member.
                    case P3Functions.Vvo3Struct.LinarizationPoints1And2: return 206;
                    case P3Functions.Vvo3Struct.ParameterReset: return 160;
                    case P3Functions.Vvo3Struct.SignalProcessingReset: return -1;
                    // The BarG3 reset rows include four even numbers:
                    // ResetUserMinMaxElectronicTemperature 242, ResetMinMaxPhysicalValue 244,
                    // ResetUserMinMaxSensorTemperatureValue 246 and
                    // ResetUserMinMaxSensorStaticPressureValue 248. ResetLinearizationCurve sits
                    // apart at 224.
                    case P3Functions.Vvo3Struct.ResetLinearizationCurve: return 224;
                    case P3Functions.Vvo3Struct.ResetMinMaxPhysicalValue: return 244;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxElectronicTemperature: return 242;
                    case P3Functions.Vvo3Struct.FalseSignalCmds: return -1;
                    case P3Functions.Vvo3Struct.TrendReset: return 269;
                    // EventStorageReset (538) closes the event-storage run 531 to 538. Each value
                    // is the FlexG3 value minus 28.
                    case P3Functions.Vvo3Struct.EventStorageReset: return 538;
                    case P3Functions.Vvo3Struct.HART_ResetConfigurationChanged: return 60038;
                    case P3Functions.Vvo3Struct.EventStoragePacketCount: return 534;
                    case P3Functions.Vvo3Struct.EventStoragePacketPointer: return 537;
                    case P3Functions.Vvo3Struct.EventStoragePacketRead: return 536;
                    case P3Functions.Vvo3Struct.EventStorageRequest: return 532;
                    case P3Functions.Vvo3Struct.EventStorageRequestStatus: return 533;
                    case P3Functions.Vvo3Struct.EventStorageStatus: return 531;
                    case P3Functions.Vvo3Struct.EventStorageTransmissionFinished: return 535;
                    // The parameter-modification rows fill 539 to 546. Each value is the FlexG3
                    // value minus 34, so ParamModifStoragePacketCount is 576 - 34 = 542.
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketCount: return 542;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketPointer: return 545;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketRead: return 544;
                    case P3Functions.Vvo3Struct.ParamModifStorageRequest: return 540;
                    case P3Functions.Vvo3Struct.ParamModifStorageReset: return 546;
                    case P3Functions.Vvo3Struct.ParamModifStorageStatus: return 539;
                    case P3Functions.Vvo3Struct.ParamModifStorageTransmissionFinished: return 543;
                    case P3Functions.Vvo3Struct.ParamModiftStorageRequestStatus: return 541;
                    // BarG3 returns -1 for all six echo-curve transfer rows.
                    case P3Functions.Vvo3Struct.EchoCurveNumberOfPackages: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveRead: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveSeek: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveRequest: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStatus: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveTransmissionFinished: return -1;
                    // PhysicalValues is 230 here, and LevelProportionalValues and LevelEchoInfo
                    // are -1.
                    case P3Functions.Vvo3Struct.PhysicalValues: return 230;
                    case P3Functions.Vvo3Struct.LevelProportionalValues: return -1;
                    case P3Functions.Vvo3Struct.LevelEchoInfo: return -1;
                    case P3Functions.Vvo3Struct.ProfileManualAction: return -1;
                    case P3Functions.Vvo3Struct.ProfileActionErrorcode: return -1;
                    // The current-output rows run 169 to 171. SimulationCurrentOutput is 169,
                    // SecondCurrentOutput_Simulation (listed further down) 170, and
                    // SimulationCurrentOutputLimits 171.
                    case P3Functions.Vvo3Struct.SimulationCurrentOutput: return 169;
                    case P3Functions.Vvo3Struct.SimulationCurrentOutputLimits: return 171;
                    // Unlike FlexG3, each BarG3 value row is followed directly by its Limits row.
                    // The pairs are Physical 253/254, Percent 255/256 and LinPercent 257/258.
                    // Further down come static pressure 259/260, pressure 261/262 and flow
                    // 263/264.
                    case P3Functions.Vvo3Struct.SimulationPhysical: return 253;
                    case P3Functions.Vvo3Struct.SimulationPhysicalLimits: return 254;
                    case P3Functions.Vvo3Struct.SimulationHeight: return -1;
                    case P3Functions.Vvo3Struct.SimulationHeightLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationPercent: return 255;
                    case P3Functions.Vvo3Struct.SimulationPercentLimits: return 256;
                    case P3Functions.Vvo3Struct.SimulationLinPercent: return 257;
                    case P3Functions.Vvo3Struct.SimulationLinPercentLimits: return 258;
                    case P3Functions.Vvo3Struct.SimulationReliability: return -1;
                    case P3Functions.Vvo3Struct.SimulationReliabilityLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationLayerThickness: return -1;
                    case P3Functions.Vvo3Struct.SimulationLayerThicknessLimits: return -1;
                    // Temperature breaks the pairing: SimulationTemperature is 249 and
                    // SimulationTemperatureLimits 252. SimulationSensorTemperatureValue (250) has
                    // no Limits member in any table.
                    case P3Functions.Vvo3Struct.SimulationTemperature: return 249;
                    case P3Functions.Vvo3Struct.SimulationTemperatureLimits: return 252;
                    case P3Functions.Vvo3Struct.SimulationDielectricity: return -1;
                    case P3Functions.Vvo3Struct.SimulationDielectricityLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfacePhysical: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceHeight: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfacePercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceLinPercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceReliability: return -1;
                    // These six simulation rows carry the same numbers as in PulsG3, FlexG3 and
                    // FmcwG3.
                    case P3Functions.Vvo3Struct.SimulationPaFb1: return 32802;
                    case P3Functions.Vvo3Struct.SimulationPaFb2: return 33826;
                    case P3Functions.Vvo3Struct.SimulationPaFb3: return 34850;
                    case P3Functions.Vvo3Struct.SimulationFfFb1: return 32777;
                    case P3Functions.Vvo3Struct.SimulationFfFb2: return 33801;
                    case P3Functions.Vvo3Struct.SimulationFfFb3: return 34825;
                    // Activation 268, BaseRecordSettings 266, ExtendedRecordSettings 267 and
                    // TrendStatus 265 are FlexG3 minus 20. TrendCurvePacketCount 551 through
                    // TrendCurvePacketPointer 554 and the other curve rows are FlexG3 minus 66.
                    // For example, TrendCurveStatus is 616 - 66 = 550.
                    case P3Functions.Vvo3Struct.TrendActivation: return 268;
                    case P3Functions.Vvo3Struct.TrendBaseRecordSettings: return 266;
                    case P3Functions.Vvo3Struct.TrendCurvePacketCount: return 551;
                    case P3Functions.Vvo3Struct.TrendCurvePacketPointer: return 554;
                    case P3Functions.Vvo3Struct.TrendCurvePacketRead: return 553;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartStopTime: return 548;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartTimeNumber: return 549;
                    case P3Functions.Vvo3Struct.TrendCurveStatus: return 550;
                    case P3Functions.Vvo3Struct.TrendCurveTransmissionFinished: return 552;
                    case P3Functions.Vvo3Struct.TrendExtendedRecordSettings: return 267;
                    case P3Functions.Vvo3Struct.TrendStatus: return 265;
                    // The verification rows fill 140 to 149 in the same order FlexG3 uses for 217
                    // to 226. VerificationControl is 152, and Pin (150) falls inside that stretch.
                    case P3Functions.Vvo3Struct.VerificationName: return 140;
                    case P3Functions.Vvo3Struct.VerificationTextCount: return 143;
                    case P3Functions.Vvo3Struct.VerificationTextPointer: return 144;
                    case P3Functions.Vvo3Struct.VerificationValue: return 142;
                    // BarG3 returns -1 for all six false-signal data rows.
                    case P3Functions.Vvo3Struct.FalseSignalDataPacket: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketCount: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketPointer: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequest: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequestStatus: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdState: return -1;
                    // ModificationCounter 133 and the four order-text rows 129 to 132 are the same
                    // five numbers that Bar1xG3 and PointG3 use.
                    case P3Functions.Vvo3Struct.ModificationCounter: return 133;
                    case P3Functions.Vvo3Struct.PartialNameOrderText: return 129;
                    case P3Functions.Vvo3Struct.PartialValueOrderText: return 130;
                    // From here to EchoCurveStorageReset, the echo-curve-storage, Plicscom,
                    // false-signal command and level reset rows are all -1 in BarG3.
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurveState: return -1;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomLimits: return -1;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomRequest: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdCreateExtend: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteRegion: return -1;
                    case P3Functions.Vvo3Struct.NameOrderTextPointer: return 131;
                    case P3Functions.Vvo3Struct.ValueOrderTextPointer: return 132;
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurve: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxDielectricity: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceDistance: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceReliability: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelDistance: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelReliability: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoes: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdAddManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdEditManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageBaseRecordingConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageComparisonCurveTransmissionConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageEnableRecording: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageExtendedRecordingConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageRingBufferTransmissionConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageFinishTransmission: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacket: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketCount: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketPointer: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionStatus: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageReset: return -1;
                    // The AdditionalElectronics rows are 153 to 155. DeviceIdentificationSet is
                    // 502, one above the 501 that FlexG3, FmcwG3 and Fmcw-v2G3 use.
                    case P3Functions.Vvo3Struct.ElectronicsInformationAdditionalElectronics: return 153;
                    case P3Functions.Vvo3Struct.SoftwareVersionAdditionalElectronics: return 154;
                    case P3Functions.Vvo3Struct.HardwareVersionAdditionalElectronics: return 155;
                    case P3Functions.Vvo3Struct.DeviceIdentificationSet: return 502;
                    case P3Functions.Vvo3Struct.ProbeLengthCalculation: return -1;
                    case P3Functions.Vvo3Struct.ProbeLengthCalculationResult: return -1;
                    case P3Functions.Vvo3Struct.UpperERCalculation: return -1;
                    case P3Functions.Vvo3Struct.UpperERCalculationResult: return -1;
                    // SecondCurrentOutput_Simulation (170) completes the run 169 to 171 with the
                    // first current output and its limits.
                    case P3Functions.Vvo3Struct.SecondCurrentOutput_Simulation: return 170;
                    case P3Functions.Vvo3Struct.VerifyString: return 147;
                    case P3Functions.Vvo3Struct.SerialNumberString: return 148;
                    case P3Functions.Vvo3Struct.VerificationControl: return 152;
                    case P3Functions.Vvo3Struct.VerificationRequest: return 145;
                    case P3Functions.Vvo3Struct.VerificationRequestState: return 146;
                    case P3Functions.Vvo3Struct.VerificationParameterID: return 141;
                    case P3Functions.Vvo3Struct.VerificationTextCountString: return 149;
                    case P3Functions.Vvo3Struct.ProofTest: return -1;
                    case P3Functions.Vvo3Struct.ProofTestResult: return -1;
                    // The two sensor reset rows, 248 for static pressure and 246 for temperature,
                    // sit with ResetUserMinMaxElectronicTemperature 242 and
                    // ResetMinMaxPhysicalValue 244. Bar1xG3 and PointG3 also fill the temperature
                    // reset, at 386.
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorStaticPressureValue: return 248;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorTemperatureValue: return 246;
                    // SimulationFlow and SimulationFlowLimits (263 and 264) close the paired run
                    // that starts with SimulationPhysical at 253.
                    case P3Functions.Vvo3Struct.SimulationFlow: return 263;
                    case P3Functions.Vvo3Struct.SimulationFlowLimits: return 264;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValue: return 259;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValueLimits: return 260;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValue: return 261;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValueLimits: return 262;
                    // SimulationSensorTemperatureValue (250) sits between SimulationTemperature
                    // 249 and SimulationTemperatureLimits 252.
                    case P3Functions.Vvo3Struct.SimulationSensorTemperatureValue: return 250;
                    // SimulationDifferentialPressure (279) is followed numerically by
                    // SimulationDifferntialPressureLimits 280, Totalizer1Reset 281 and
                    // Totalizer2Reset 282. Those three rows are listed a few lines further down.
                    // SensorSystemConfig sits at 270, directly after TrendReset 269.
                    case P3Functions.Vvo3Struct.SimulationDifferentialPressure: return 279;
                    case P3Functions.Vvo3Struct.SensorSystemConfig: return 270;
                    case P3Functions.Vvo3Struct.SensorLinearizationPoints1And2: return 557;
                    case P3Functions.Vvo3Struct.Totalizer1Reset: return 281;
                    case P3Functions.Vvo3Struct.Totalizer2Reset: return 282;
                    case P3Functions.Vvo3Struct.SimulationDifferntialPressureLimits: return 280;
                    // Warmstart is 510 here. Bar1xG3 uses 510 for Action_Parameterization, another
                    // instance of one number naming different members across families.
                    case P3Functions.Vvo3Struct.Warmstart: return 510;
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoesAction: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalManualEntriesAction: return -1;
                    // SimulationDensityValue and SimulationSensorDensityValueLimits, at 627 and
                    // 628, exist only in this table.
                    case P3Functions.Vvo3Struct.SimulationDensityValue: return 627;
                    case P3Functions.Vvo3Struct.SimulationSensorDensityValueLimits: return 628;
                    case P3Functions.Vvo3Struct.Pin: return 150;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState1: return -1;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState2: return -1;
                    // BarG3 returns -1 for AbortCounter and the supply-voltage and
                    // measurement-rate resets. It also returns -1 for every impedance-curve,
                    // value-pair and persistent-storage row.
                    case P3Functions.Vvo3Struct.AbortCounter: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSupplyVoltage: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxMeasurementRate: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketCount: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketRead: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveRequest: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveStatus: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairAmplitude: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairFrequency: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionRequest: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionStatus: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketCount: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacket: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketPointer: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionTransmissionFinished: return -1;

                    // Same fall-through as the other blocks: break leaves the switch, and an
                    // unlisted structure ends at return 0.
                    default:
                        break;
                }
            }
            // FmcwG3 repeats the FlexG3 table row for row, except where one of the two has -1.
            // FmcwG3 adds LevelEchoInfo 602, FalseSignalCmdCreateExtend 718,
            // FalseSignalGetManualFalseEchoes 733 and the two manual false-echo actions 732 and
            // 720. It returns -1 where FlexG3 has the profile rows, layer thickness,
            // dielectricity, all interface rows, three ResetUserMinMax rows, the probe-length and
            // UpperER rows, and ProofTest. Where both blocks have a number, it is the same number.
            if (family == "FmcwG3")
            {
                switch (structure)
                {
                    case P3Functions.Vvo3Struct.DeviceState: return 213;
                    case P3Functions.Vvo3Struct.WhgApproval: return 168;
                    case P3Functions.Vvo3Struct.ParameterizationState: return 147;
                    case P3Functions.Vvo3Struct.Action_Parameterization: return 216;
                    case P3Functions.Vvo3Struct.Display_ReadWriteHartParameter: return 555;
                    case P3Functions.Vvo3Struct.DeviceUnits: return 146;
                    case P3Functions.Vvo3Struct.EchoCurveStorageRecordingStatus: return 626;
                    case P3Functions.Vvo3Struct.LinarizationPoints1And2: return 183;
                    case P3Functions.Vvo3Struct.ParameterReset: return 144;
                    case P3Functions.Vvo3Struct.SignalProcessingReset: return 582;
                    case P3Functions.Vvo3Struct.ResetLinearizationCurve: return 259;
                    case P3Functions.Vvo3Struct.ResetMinMaxPhysicalValue: return 248;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxElectronicTemperature: return 250;
                    case P3Functions.Vvo3Struct.FalseSignalCmds: return -1;
                    case P3Functions.Vvo3Struct.TrendReset: return 289;
                    case P3Functions.Vvo3Struct.EventStorageReset: return 566;
                    case P3Functions.Vvo3Struct.HART_ResetConfigurationChanged: return 60038;
                    case P3Functions.Vvo3Struct.EventStoragePacketCount: return 562;
                    case P3Functions.Vvo3Struct.EventStoragePacketPointer: return 565;
                    case P3Functions.Vvo3Struct.EventStoragePacketRead: return 564;
                    case P3Functions.Vvo3Struct.EventStorageRequest: return 560;
                    case P3Functions.Vvo3Struct.EventStorageRequestStatus: return 561;
                    case P3Functions.Vvo3Struct.EventStorageStatus: return 559;
                    case P3Functions.Vvo3Struct.EventStorageTransmissionFinished: return 563;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketCount: return 576;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketPointer: return 579;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketRead: return 578;
                    case P3Functions.Vvo3Struct.ParamModifStorageRequest: return 574;
                    case P3Functions.Vvo3Struct.ParamModifStorageReset: return 580;
                    case P3Functions.Vvo3Struct.ParamModifStorageStatus: return 573;
                    case P3Functions.Vvo3Struct.ParamModifStorageTransmissionFinished: return 577;
                    case P3Functions.Vvo3Struct.ParamModiftStorageRequestStatus: return 575;
                    case P3Functions.Vvo3Struct.EchoCurveNumberOfPackages: return 238;
                    case P3Functions.Vvo3Struct.EchoCurveRead: return 240;
                    case P3Functions.Vvo3Struct.EchoCurveSeek: return 241;
                    case P3Functions.Vvo3Struct.EchoCurveRequest: return 547;
                    case P3Functions.Vvo3Struct.EchoCurveStatus: return 237;
                    case P3Functions.Vvo3Struct.EchoCurveTransmissionFinished: return 239;
                    case P3Functions.Vvo3Struct.PhysicalValues: return 200;
                    case P3Functions.Vvo3Struct.LevelProportionalValues: return 202;
                    // LevelEchoInfo is 602 here, the same as in Fmcw-v2G3, while FlexG3 returns -1
                    // for it.
                    case P3Functions.Vvo3Struct.LevelEchoInfo: return 602;
                    // The profile rows are -1 here, although FlexG3 gives them 132 and 133.
                    case P3Functions.Vvo3Struct.ProfileManualAction: return -1;
                    case P3Functions.Vvo3Struct.ProfileActionErrorcode: return -1;
                    case P3Functions.Vvo3Struct.SimulationCurrentOutput: return 142;
                    case P3Functions.Vvo3Struct.SimulationCurrentOutputLimits: return 280;
                    case P3Functions.Vvo3Struct.SimulationPhysical: return 172;
                    case P3Functions.Vvo3Struct.SimulationPhysicalLimits: return 272;
                    case P3Functions.Vvo3Struct.SimulationHeight: return 260;
                    case P3Functions.Vvo3Struct.SimulationHeightLimits: return 273;
                    case P3Functions.Vvo3Struct.SimulationPercent: return 173;
                    case P3Functions.Vvo3Struct.SimulationPercentLimits: return 274;
                    case P3Functions.Vvo3Struct.SimulationLinPercent: return 174;
                    case P3Functions.Vvo3Struct.SimulationLinPercentLimits: return 275;
                    case P3Functions.Vvo3Struct.SimulationReliability: return 261;
                    case P3Functions.Vvo3Struct.SimulationReliabilityLimits: return 276;
                    // Layer thickness and dielectricity simulations are -1 here, while FlexG3 uses
                    // 264/277 and 265/278. Temperature keeps FlexG3's 266 and 279.
                    case P3Functions.Vvo3Struct.SimulationLayerThickness: return -1;
                    case P3Functions.Vvo3Struct.SimulationLayerThicknessLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationTemperature: return 266;
                    case P3Functions.Vvo3Struct.SimulationTemperatureLimits: return 279;
                    case P3Functions.Vvo3Struct.SimulationDielectricity: return -1;
                    case P3Functions.Vvo3Struct.SimulationDielectricityLimits: return -1;
                    // All five SimulationInterface rows are -1 in FmcwG3.
                    case P3Functions.Vvo3Struct.SimulationInterfacePhysical: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceHeight: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfacePercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceLinPercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceReliability: return -1;
                    case P3Functions.Vvo3Struct.SimulationPaFb1: return 32802;
                    case P3Functions.Vvo3Struct.SimulationPaFb2: return 33826;
                    case P3Functions.Vvo3Struct.SimulationPaFb3: return 34850;
                    case P3Functions.Vvo3Struct.SimulationFfFb1: return 32777;
                    case P3Functions.Vvo3Struct.SimulationFfFb2: return 33801;
                    case P3Functions.Vvo3Struct.SimulationFfFb3: return 34825;
                    case P3Functions.Vvo3Struct.TrendActivation: return 288;
                    case P3Functions.Vvo3Struct.TrendBaseRecordSettings: return 286;
                    case P3Functions.Vvo3Struct.TrendCurvePacketCount: return 617;
                    case P3Functions.Vvo3Struct.TrendCurvePacketPointer: return 620;
                    case P3Functions.Vvo3Struct.TrendCurvePacketRead: return 619;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartStopTime: return 614;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartTimeNumber: return 615;
                    case P3Functions.Vvo3Struct.TrendCurveStatus: return 616;
                    case P3Functions.Vvo3Struct.TrendCurveTransmissionFinished: return 618;
                    case P3Functions.Vvo3Struct.TrendExtendedRecordSettings: return 287;
                    case P3Functions.Vvo3Struct.TrendStatus: return 285;
                    case P3Functions.Vvo3Struct.VerificationName: return 217;
                    case P3Functions.Vvo3Struct.VerificationTextCount: return 220;
                    case P3Functions.Vvo3Struct.VerificationTextPointer: return 221;
                    case P3Functions.Vvo3Struct.VerificationValue: return 219;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacket: return 571;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketCount: return 569;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketPointer: return 572;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequest: return 567;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequestStatus: return 568;
                    case P3Functions.Vvo3Struct.FalseSignalDataTransmissionFinished: return 570;
                    case P3Functions.Vvo3Struct.FalseSignalCmdState: return -1;
                    case P3Functions.Vvo3Struct.ModificationCounter: return 145;
                    case P3Functions.Vvo3Struct.PartialNameOrderText: return 307;
                    case P3Functions.Vvo3Struct.PartialValueOrderText: return 308;
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurveState: return 303;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomLimits: return 297;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomRequest: return 296;
                    // FalseSignalCmdCreateExtend (718) is one of the few false-signal command rows
                    // with an index outside PulsG3. Fmcw-v2G3 gives the same 718.
                    case P3Functions.Vvo3Struct.FalseSignalCmdCreateExtend: return 718;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteRegion: return -1;
                    case P3Functions.Vvo3Struct.NameOrderTextPointer: return 309;
                    case P3Functions.Vvo3Struct.ValueOrderTextPointer: return 310;
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurve: return 302;
                    // Only the two level resets (248 and 252) are kept from FlexG3's five
                    // ResetUserMinMax rows. Dielectricity, interface distance and interface
                    // reliability are -1.
                    case P3Functions.Vvo3Struct.ResetUserMinMaxDielectricity: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceDistance: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceReliability: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelDistance: return 248;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelReliability: return 252;
                    // FalseSignalGetManualFalseEchoes is 733 here and in Fmcw-v2G3. The add,
                    // delete and edit commands stay -1.
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoes: return 733;
                    case P3Functions.Vvo3Struct.FalseSignalCmdAddManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdEditManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageBaseRecordingConfiguration: return 623;
                    case P3Functions.Vvo3Struct.EchoCurveStorageComparisonCurveTransmissionConfiguration: return 630;
                    case P3Functions.Vvo3Struct.EchoCurveStorageEnableRecording: return 625;
                    case P3Functions.Vvo3Struct.EchoCurveStorageExtendedRecordingConfiguration: return 624;
                    case P3Functions.Vvo3Struct.EchoCurveStorageRingBufferTransmissionConfiguration: return 629;
                    case P3Functions.Vvo3Struct.EchoCurveStorageFinishTransmission: return 635;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacket: return 633;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketCount: return 632;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketPointer: return 634;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionStatus: return 631;
                    case P3Functions.Vvo3Struct.EchoCurveStorageReset: return 636;
                    case P3Functions.Vvo3Struct.ElectronicsInformationAdditionalElectronics: return 320;
                    case P3Functions.Vvo3Struct.SoftwareVersionAdditionalElectronics: return 321;
                    case P3Functions.Vvo3Struct.HardwareVersionAdditionalElectronics: return 322;
                    case P3Functions.Vvo3Struct.DeviceIdentificationSet: return 501;
                    // The probe-length and UpperER rows are -1 here, although FlexG3 fills them at
                    // 164 to 167.
                    case P3Functions.Vvo3Struct.ProbeLengthCalculation: return -1;
                    case P3Functions.Vvo3Struct.ProbeLengthCalculationResult: return -1;
                    case P3Functions.Vvo3Struct.UpperERCalculation: return -1;
                    case P3Functions.Vvo3Struct.UpperERCalculationResult: return -1;
                    case P3Functions.Vvo3Struct.SecondCurrentOutput_Simulation: return 323;
                    case P3Functions.Vvo3Struct.VerifyString: return 224;
                    case P3Functions.Vvo3Struct.SerialNumberString: return 225;
                    case P3Functions.Vvo3Struct.VerificationControl: return 325;
                    case P3Functions.Vvo3Struct.VerificationRequest: return 222;
                    case P3Functions.Vvo3Struct.VerificationRequestState: return 223;
                    case P3Functions.Vvo3Struct.VerificationParameterID: return 218;
                    case P3Functions.Vvo3Struct.VerificationTextCountString: return 226;
                    // ProofTest and ProofTestResult are -1 here, although FlexG3 gives 326 and
                    // 327.
                    case P3Functions.Vvo3Struct.ProofTest: return -1;
                    case P3Functions.Vvo3Struct.ProofTestResult: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorStaticPressureValue: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorTemperatureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationFlow: return -1;
                    case P3Functions.Vvo3Struct.SimulationFlowLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValueLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValueLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorTemperatureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationDifferentialPressure: return -1;
                    case P3Functions.Vvo3Struct.SensorSystemConfig: return -1;
                    case P3Functions.Vvo3Struct.SensorLinearizationPoints1And2: return -1;
                    case P3Functions.Vvo3Struct.Totalizer1Reset: return -1;
                    case P3Functions.Vvo3Struct.Totalizer2Reset: return -1;
                    case P3Functions.Vvo3Struct.SimulationDifferntialPressureLimits: return -1;
                    case P3Functions.Vvo3Struct.Warmstart: return 541;
                    // The two false-echo action rows, 732 and 720, have indices only in FmcwG3 and
                    // Fmcw-v2G3.
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoesAction: return 732;
                    case P3Functions.Vvo3Struct.FalseSignalManualEntriesAction: return 720;
                    case P3Functions.Vvo3Struct.SimulationDensityValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorDensityValueLimits: return -1;
                    case P3Functions.Vvo3Struct.Pin: return 227;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState1: return -1;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState2: return -1;
                    case P3Functions.Vvo3Struct.AbortCounter: return 511;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSupplyVoltage: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxMeasurementRate: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketCount: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketRead: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveRequest: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveStatus: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairAmplitude: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairFrequency: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionRequest: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionStatus: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketCount: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacket: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketPointer: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionTransmissionFinished: return -1;

                    // Same fall-through as the other blocks: an unlisted structure ends at return
                    // 0.
                    default:
                        break;
                }
            }
            // Bar1xG3 is a sparse table. Besides identity, order text and ModificationCounter, it
            // fills parameterization and units, PhysicalValues 305, the current-output, physical
            // and percent simulations, and two min/max resets. It also fills Warmstart, Pin and
            // the two switching-state simulations. It returns -1 for everything else, including
            // HART_ResetConfigurationChanged and the SimulationPaFb and SimulationFfFb rows.
            if (family == "Bar1xG3")
            {
                switch (structure)
                {
                    // DeviceState 136 and WhgApproval 135 are shared with PointG3, and they sit
                    // just above Pin 134 in this family.
                    case P3Functions.Vvo3Struct.DeviceState: return 136;
                    case P3Functions.Vvo3Struct.WhgApproval: return 135;
                    // ParameterizationState (404) and Action_Parameterization (510) are far apart
                    // here. DeviceUnits (304) and PhysicalValues (305) further down are adjacent.
                    case P3Functions.Vvo3Struct.ParameterizationState: return 404;
                    case P3Functions.Vvo3Struct.Action_Parameterization: return 510;
                    case P3Functions.Vvo3Struct.Display_ReadWriteHartParameter: return -1;
                    case P3Functions.Vvo3Struct.DeviceUnits: return 304;
                    case P3Functions.Vvo3Struct.EchoCurveStorageRecordingStatus: return -1;
                    case P3Functions.Vvo3Struct.LinarizationPoints1And2: return -1;
                    case P3Functions.Vvo3Struct.ParameterReset: return 128;
                    case P3Functions.Vvo3Struct.SignalProcessingReset: return -1;
                    case P3Functions.Vvo3Struct.ResetLinearizationCurve: return -1;
                    // ResetMinMaxPhysicalValue is 384 here. Together with
                    // ResetUserMinMaxSensorTemperatureValue 386 and
                    // ResetUserMinMaxElectronicTemperature 390, it lies in the 384 to 390 range.
                    // PointG3 keeps 386 and 390 but returns -1 for this row.
                    case P3Functions.Vvo3Struct.ResetMinMaxPhysicalValue: return 384;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxElectronicTemperature: return 390;
                    case P3Functions.Vvo3Struct.FalseSignalCmds: return -1;
                    case P3Functions.Vvo3Struct.TrendReset: return -1;
                    case P3Functions.Vvo3Struct.EventStorageReset: return -1;
                    case P3Functions.Vvo3Struct.HART_ResetConfigurationChanged: return -1;
                    case P3Functions.Vvo3Struct.EventStoragePacketCount: return -1;
                    case P3Functions.Vvo3Struct.EventStoragePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.EventStoragePacketRead: return -1;
                    case P3Functions.Vvo3Struct.EventStorageRequest: return -1;
                    case P3Functions.Vvo3Struct.EventStorageRequestStatus: return -1;
                    case P3Functions.Vvo3Struct.EventStorageStatus: return -1;
                    case P3Functions.Vvo3Struct.EventStorageTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketCount: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketRead: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStorageRequest: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStorageReset: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStorageStatus: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStorageTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.ParamModiftStorageRequestStatus: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveNumberOfPackages: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveRead: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveSeek: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveRequest: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStatus: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.PhysicalValues: return 305;
                    case P3Functions.Vvo3Struct.LevelProportionalValues: return -1;
                    case P3Functions.Vvo3Struct.LevelEchoInfo: return -1;
                    case P3Functions.Vvo3Struct.ProfileManualAction: return -1;
                    case P3Functions.Vvo3Struct.ProfileActionErrorcode: return -1;
                    // SimulationCurrentOutput (262) and its limits (513) are shared with PointG3.
                    // SimulationPhysical is 309 with limits 511.
                    case P3Functions.Vvo3Struct.SimulationCurrentOutput: return 262;
                    case P3Functions.Vvo3Struct.SimulationCurrentOutputLimits: return 513;
                    case P3Functions.Vvo3Struct.SimulationPhysical: return 309;
                    case P3Functions.Vvo3Struct.SimulationPhysicalLimits: return 511;
                    case P3Functions.Vvo3Struct.SimulationHeight: return -1;
                    case P3Functions.Vvo3Struct.SimulationHeightLimits: return -1;
                    // SimulationPercent has an index (261), but SimulationPercentLimits returns -1
                    // in this family. Unlike every other pair here, the percent simulation
                    // therefore has a value row without a limits row.
                    case P3Functions.Vvo3Struct.SimulationPercent: return 261;
                    case P3Functions.Vvo3Struct.SimulationPercentLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationLinPercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationLinPercentLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationReliability: return -1;
                    case P3Functions.Vvo3Struct.SimulationReliabilityLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationLayerThickness: return -1;
                    case P3Functions.Vvo3Struct.SimulationLayerThicknessLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationTemperature: return -1;
                    case P3Functions.Vvo3Struct.SimulationTemperatureLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationDielectricity: return -1;
                    case P3Functions.Vvo3Struct.SimulationDielectricityLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfacePhysical: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceHeight: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfacePercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceLinPercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceReliability: return -1;
                    // Bar1xG3 returns -1 for all six SimulationPaFb and SimulationFfFb rows, as
                    // PointG3 and Fmcw-v2G3 do.
                    case P3Functions.Vvo3Struct.SimulationPaFb1: return -1;
                    case P3Functions.Vvo3Struct.SimulationPaFb2: return -1;
                    case P3Functions.Vvo3Struct.SimulationPaFb3: return -1;
                    case P3Functions.Vvo3Struct.SimulationFfFb1: return -1;
                    case P3Functions.Vvo3Struct.SimulationFfFb2: return -1;
                    case P3Functions.Vvo3Struct.SimulationFfFb3: return -1;
                    case P3Functions.Vvo3Struct.TrendActivation: return -1;
                    case P3Functions.Vvo3Struct.TrendBaseRecordSettings: return -1;
                    case P3Functions.Vvo3Struct.TrendCurvePacketCount: return -1;
                    case P3Functions.Vvo3Struct.TrendCurvePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.TrendCurvePacketRead: return -1;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartStopTime: return -1;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartTimeNumber: return -1;
                    case P3Functions.Vvo3Struct.TrendCurveStatus: return -1;
                    case P3Functions.Vvo3Struct.TrendCurveTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.TrendExtendedRecordSettings: return -1;
                    case P3Functions.Vvo3Struct.TrendStatus: return -1;
                    case P3Functions.Vvo3Struct.VerificationName: return -1;
                    case P3Functions.Vvo3Struct.VerificationTextCount: return -1;
                    case P3Functions.Vvo3Struct.VerificationTextPointer: return -1;
                    case P3Functions.Vvo3Struct.VerificationValue: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacket: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketCount: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketPointer: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequest: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequestStatus: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdState: return -1;
                    // ModificationCounter 133 and the order-text rows 129 to 132 match BarG3 and
                    // PointG3.
                    case P3Functions.Vvo3Struct.ModificationCounter: return 133;
                    case P3Functions.Vvo3Struct.PartialNameOrderText: return 129;
                    case P3Functions.Vvo3Struct.PartialValueOrderText: return 130;
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurveState: return -1;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomLimits: return -1;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomRequest: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdCreateExtend: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteRegion: return -1;
                    case P3Functions.Vvo3Struct.NameOrderTextPointer: return 131;
                    case P3Functions.Vvo3Struct.ValueOrderTextPointer: return 132;
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurve: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxDielectricity: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceDistance: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceReliability: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelDistance: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelReliability: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoes: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdAddManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdEditManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageBaseRecordingConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageComparisonCurveTransmissionConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageEnableRecording: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageExtendedRecordingConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageRingBufferTransmissionConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageFinishTransmission: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacket: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketCount: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketPointer: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionStatus: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageReset: return -1;
                    case P3Functions.Vvo3Struct.ElectronicsInformationAdditionalElectronics: return -1;
                    case P3Functions.Vvo3Struct.SoftwareVersionAdditionalElectronics: return -1;
                    case P3Functions.Vvo3Struct.HardwareVersionAdditionalElectronics: return -1;
                    case P3Functions.Vvo3Struct.DeviceIdentificationSet: return -1;
                    case P3Functions.Vvo3Struct.ProbeLengthCalculation: return -1;
                    case P3Functions.Vvo3Struct.ProbeLengthCalculationResult: return -1;
                    case P3Functions.Vvo3Struct.UpperERCalculation: return -1;
                    case P3Functions.Vvo3Struct.UpperERCalculationResult: return -1;
                    case P3Functions.Vvo3Struct.SecondCurrentOutput_Simulation: return -1;
                    case P3Functions.Vvo3Struct.VerifyString: return -1;
                    case P3Functions.Vvo3Struct.SerialNumberString: return -1;
                    case P3Functions.Vvo3Struct.VerificationControl: return -1;
                    case P3Functions.Vvo3Struct.VerificationRequest: return -1;
                    case P3Functions.Vvo3Struct.VerificationRequestState: return -1;
                    case P3Functions.Vvo3Struct.VerificationParameterID: return -1;
                    case P3Functions.Vvo3Struct.VerificationTextCountString: return -1;
                    case P3Functions.Vvo3Struct.ProofTest: return -1;
                    case P3Functions.Vvo3Struct.ProofTestResult: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorStaticPressureValue: return -1;
                    // ResetUserMinMaxSensorTemperatureValue is 386 here and in PointG3. BarG3 is
                    // the only other family that fills it, with 246.
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorTemperatureValue: return 386;
                    case P3Functions.Vvo3Struct.SimulationFlow: return -1;
                    case P3Functions.Vvo3Struct.SimulationFlowLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValueLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValueLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorTemperatureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationDifferentialPressure: return -1;
                    case P3Functions.Vvo3Struct.SensorSystemConfig: return -1;
                    case P3Functions.Vvo3Struct.SensorLinearizationPoints1And2: return -1;
                    case P3Functions.Vvo3Struct.Totalizer1Reset: return -1;
                    case P3Functions.Vvo3Struct.Totalizer2Reset: return -1;
                    case P3Functions.Vvo3Struct.SimulationDifferntialPressureLimits: return -1;
                    // Warmstart (143) is shared with PointG3.
                    case P3Functions.Vvo3Struct.Warmstart: return 143;
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoesAction: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalManualEntriesAction: return -1;
                    case P3Functions.Vvo3Struct.SimulationDensityValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorDensityValueLimits: return -1;
                    // Pin is 134 here but -1 in PointG3. The two switching-state simulations, 276
                    // and 277, are the same in both families.
                    case P3Functions.Vvo3Struct.Pin: return 134;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState1: return 276;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState2: return 277;
                    case P3Functions.Vvo3Struct.AbortCounter: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSupplyVoltage: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxMeasurementRate: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketCount: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketRead: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveRequest: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveStatus: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairAmplitude: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairFrequency: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionRequest: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionStatus: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketCount: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacket: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketPointer: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionTransmissionFinished: return -1;

                    // Same fall-through as the other blocks: an unlisted structure ends at return
                    // 0.
                    default:
                        break;
                }
            }
            // PointG3 shares many rows with Bar1xG3 at the same numbers: identity,
            // ParameterizationState, units, the current-output simulation, order text,
            // ModificationCounter, Warmstart, the switching states and two resets. It returns -1
            // where Bar1xG3 has Action_Parameterization, ResetMinMaxPhysicalValue, PhysicalValues,
            // the physical and percent simulations, and Pin. It alone fills the six ImpedanceCurve
            // rows and the two ValuePair resets.
            if (family == "PointG3")
            {
                switch (structure)
                {
                    case P3Functions.Vvo3Struct.DeviceState: return 136;
                    case P3Functions.Vvo3Struct.WhgApproval: return 135;
                    case P3Functions.Vvo3Struct.ParameterizationState: return 404;
                    // Action_Parameterization is -1 here, while Bar1xG3 gives 510.
                    // Display_ReadWriteHartParameter is -1 in both.
                    case P3Functions.Vvo3Struct.Action_Parameterization: return -1;
                    case P3Functions.Vvo3Struct.Display_ReadWriteHartParameter: return -1;
                    case P3Functions.Vvo3Struct.DeviceUnits: return 304;
                    case P3Functions.Vvo3Struct.EchoCurveStorageRecordingStatus: return -1;
                    case P3Functions.Vvo3Struct.LinarizationPoints1And2: return -1;
                    case P3Functions.Vvo3Struct.ParameterReset: return 128;
                    case P3Functions.Vvo3Struct.SignalProcessingReset: return -1;
                    case P3Functions.Vvo3Struct.ResetLinearizationCurve: return -1;
                    // ResetMinMaxPhysicalValue is -1 here, while Bar1xG3 gives 384.
                    // ResetUserMinMaxElectronicTemperature keeps 390.
                    case P3Functions.Vvo3Struct.ResetMinMaxPhysicalValue: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxElectronicTemperature: return 390;
                    case P3Functions.Vvo3Struct.FalseSignalCmds: return -1;
                    case P3Functions.Vvo3Struct.TrendReset: return -1;
                    case P3Functions.Vvo3Struct.EventStorageReset: return -1;
                    case P3Functions.Vvo3Struct.HART_ResetConfigurationChanged: return -1;
                    case P3Functions.Vvo3Struct.EventStoragePacketCount: return -1;
                    case P3Functions.Vvo3Struct.EventStoragePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.EventStoragePacketRead: return -1;
                    case P3Functions.Vvo3Struct.EventStorageRequest: return -1;
                    case P3Functions.Vvo3Struct.EventStorageRequestStatus: return -1;
                    case P3Functions.Vvo3Struct.EventStorageStatus: return -1;
                    case P3Functions.Vvo3Struct.EventStorageTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketCount: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketRead: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStorageRequest: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStorageReset: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStorageStatus: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStorageTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.ParamModiftStorageRequestStatus: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveNumberOfPackages: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveRead: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveSeek: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveRequest: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStatus: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveTransmissionFinished: return -1;
                    // PointG3 is the only family that returns -1 for PhysicalValues.
                    case P3Functions.Vvo3Struct.PhysicalValues: return -1;
                    case P3Functions.Vvo3Struct.LevelProportionalValues: return -1;
                    case P3Functions.Vvo3Struct.LevelEchoInfo: return -1;
                    case P3Functions.Vvo3Struct.ProfileManualAction: return -1;
                    case P3Functions.Vvo3Struct.ProfileActionErrorcode: return -1;
                    // The current-output simulation (262) and its limits (513) are the only
                    // simulation value/limit pair this family fills.
                    case P3Functions.Vvo3Struct.SimulationCurrentOutput: return 262;
                    case P3Functions.Vvo3Struct.SimulationCurrentOutputLimits: return 513;
                    // SimulationPhysical and SimulationPercent, which Bar1xG3 fills at 309 and
                    // 261, are -1 here along with their limits.
                    case P3Functions.Vvo3Struct.SimulationPhysical: return -1;
                    case P3Functions.Vvo3Struct.SimulationPhysicalLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationHeight: return -1;
                    case P3Functions.Vvo3Struct.SimulationHeightLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationPercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationPercentLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationLinPercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationLinPercentLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationReliability: return -1;
                    case P3Functions.Vvo3Struct.SimulationReliabilityLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationLayerThickness: return -1;
                    case P3Functions.Vvo3Struct.SimulationLayerThicknessLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationTemperature: return -1;
                    case P3Functions.Vvo3Struct.SimulationTemperatureLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationDielectricity: return -1;
                    case P3Functions.Vvo3Struct.SimulationDielectricityLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfacePhysical: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceHeight: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfacePercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceLinPercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceReliability: return -1;
                    case P3Functions.Vvo3Struct.SimulationPaFb1: return -1;
                    case P3Functions.Vvo3Struct.SimulationPaFb2: return -1;
                    case P3Functions.Vvo3Struct.SimulationPaFb3: return -1;
                    case P3Functions.Vvo3Struct.SimulationFfFb1: return -1;
                    case P3Functions.Vvo3Struct.SimulationFfFb2: return -1;
                    case P3Functions.Vvo3Struct.SimulationFfFb3: return -1;
                    case P3Functions.Vvo3Struct.TrendActivation: return -1;
                    case P3Functions.Vvo3Struct.TrendBaseRecordSettings: return -1;
                    case P3Functions.Vvo3Struct.TrendCurvePacketCount: return -1;
                    case P3Functions.Vvo3Struct.TrendCurvePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.TrendCurvePacketRead: return -1;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartStopTime: return -1;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartTimeNumber: return -1;
                    case P3Functions.Vvo3Struct.TrendCurveStatus: return -1;
                    case P3Functions.Vvo3Struct.TrendCurveTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.TrendExtendedRecordSettings: return -1;
                    case P3Functions.Vvo3Struct.TrendStatus: return -1;
                    case P3Functions.Vvo3Struct.VerificationName: return -1;
                    case P3Functions.Vvo3Struct.VerificationTextCount: return -1;
                    case P3Functions.Vvo3Struct.VerificationTextPointer: return -1;
                    case P3Functions.Vvo3Struct.VerificationValue: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacket: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketCount: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketPointer: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequest: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequestStatus: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalDataTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdState: return -1;
                    // ModificationCounter 133 and the order-text rows 129 to 132 are shared with
                    // BarG3 and Bar1xG3.
                    case P3Functions.Vvo3Struct.ModificationCounter: return 133;
                    case P3Functions.Vvo3Struct.PartialNameOrderText: return 129;
                    case P3Functions.Vvo3Struct.PartialValueOrderText: return 130;
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurveState: return -1;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomLimits: return -1;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomRequest: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdCreateExtend: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteRegion: return -1;
                    case P3Functions.Vvo3Struct.NameOrderTextPointer: return 131;
                    case P3Functions.Vvo3Struct.ValueOrderTextPointer: return 132;
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurve: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxDielectricity: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceDistance: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceReliability: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelDistance: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelReliability: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoes: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdAddManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdEditManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageBaseRecordingConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageComparisonCurveTransmissionConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageEnableRecording: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageExtendedRecordingConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageRingBufferTransmissionConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageFinishTransmission: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacket: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketCount: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketPointer: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionStatus: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageReset: return -1;
                    case P3Functions.Vvo3Struct.ElectronicsInformationAdditionalElectronics: return -1;
                    case P3Functions.Vvo3Struct.SoftwareVersionAdditionalElectronics: return -1;
                    case P3Functions.Vvo3Struct.HardwareVersionAdditionalElectronics: return -1;
                    case P3Functions.Vvo3Struct.DeviceIdentificationSet: return -1;
                    case P3Functions.Vvo3Struct.ProbeLengthCalculation: return -1;
                    case P3Functions.Vvo3Struct.ProbeLengthCalculationResult: return -1;
                    case P3Functions.Vvo3Struct.UpperERCalculation: return -1;
                    case P3Functions.Vvo3Struct.UpperERCalculationResult: return -1;
                    case P3Functions.Vvo3Struct.SecondCurrentOutput_Simulation: return -1;
                    case P3Functions.Vvo3Struct.VerifyString: return -1;
                    case P3Functions.Vvo3Struct.SerialNumberString: return -1;
                    case P3Functions.Vvo3Struct.VerificationControl: return -1;
                    case P3Functions.Vvo3Struct.VerificationRequest: return -1;
                    case P3Functions.Vvo3Struct.VerificationRequestState: return -1;
                    case P3Functions.Vvo3Struct.VerificationParameterID: return -1;
                    case P3Functions.Vvo3Struct.VerificationTextCountString: return -1;
                    case P3Functions.Vvo3Struct.ProofTest: return -1;
                    case P3Functions.Vvo3Struct.ProofTestResult: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorStaticPressureValue: return -1;
                    // ResetUserMinMaxSensorTemperatureValue keeps the same 386 as Bar1xG3.
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorTemperatureValue: return 386;
                    case P3Functions.Vvo3Struct.SimulationFlow: return -1;
                    case P3Functions.Vvo3Struct.SimulationFlowLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValueLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValueLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorTemperatureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationDifferentialPressure: return -1;
                    case P3Functions.Vvo3Struct.SensorSystemConfig: return -1;
                    case P3Functions.Vvo3Struct.SensorLinearizationPoints1And2: return -1;
                    case P3Functions.Vvo3Struct.Totalizer1Reset: return -1;
                    case P3Functions.Vvo3Struct.Totalizer2Reset: return -1;
                    case P3Functions.Vvo3Struct.SimulationDifferntialPressureLimits: return -1;
                    case P3Functions.Vvo3Struct.Warmstart: return 143;
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoesAction: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalManualEntriesAction: return -1;
                    case P3Functions.Vvo3Struct.SimulationDensityValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorDensityValueLimits: return -1;
                    // Pin is -1 in this family, though Bar1xG3 gives it 134.
                    case P3Functions.Vvo3Struct.Pin: return -1;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState1: return 276;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState2: return 277;
                    case P3Functions.Vvo3Struct.AbortCounter: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSupplyVoltage: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxMeasurementRate: return -1;
                    // The impedance-curve rows fill 430 to 435. The order is Request 430, Status
                    // 431, PacketCount 432, TransmissionFinished 433, PacketRead 434 and
                    // PacketPointer 435. That is the same order the false-signal data rows use in
                    // PulsG3 and FlexG3.
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketCount: return 432;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketPointer: return 435;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketRead: return 434;
                    case P3Functions.Vvo3Struct.ImpedanceCurveRequest: return 430;
                    case P3Functions.Vvo3Struct.ImpedanceCurveStatus: return 431;
                    case P3Functions.Vvo3Struct.ImpedanceCurveTransmissionFinished: return 433;
                    // ResetUserMinMaxValuePairAmplitude (417) and
                    // ResetUserMinMaxValuePairFrequency (415) exist only in this table. The
                    // amplitude row is the higher of the two.
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairAmplitude: return 417;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairFrequency: return 415;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionRequest: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionStatus: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketCount: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacket: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketPointer: return -1;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionTransmissionFinished: return -1;

                    // Same fall-through as the other blocks: an unlisted structure ends at return
                    // 0.
                    default:
                        break;
                }
            }
            // Wherever both Fmcw-v2G3 and FmcwG3 give an index, the numbers are equal. The two
            // tables differ in that Fmcw-v2G3 returns -1 for several FmcwG3 rows:
            // Action_Parameterization, event and parameter-modification storage, trend settings,
            // verification, Pin and parts of echo-curve storage. It also adds eight rows no other
            // family fills: the supply-voltage and measurement-rate resets and six
            // PersistentStorageDTMPartition rows. The literal differs from "FmcwG3" by "-v2", and
            // only an exact match reaches this block.
            if (family == "Fmcw-v2G3")
            {
                switch (structure)
                {
                    case P3Functions.Vvo3Struct.DeviceState: return 213;
                    case P3Functions.Vvo3Struct.WhgApproval: return 168;
                    case P3Functions.Vvo3Struct.ParameterizationState: return 147;
                    // Action_Parameterization is -1 here, though FmcwG3 gives 216.
                    case P3Functions.Vvo3Struct.Action_Parameterization: return -1;
                    case P3Functions.Vvo3Struct.Display_ReadWriteHartParameter: return 555;
                    case P3Functions.Vvo3Struct.DeviceUnits: return 146;
                    case P3Functions.Vvo3Struct.EchoCurveStorageRecordingStatus: return -1;
                    case P3Functions.Vvo3Struct.LinarizationPoints1And2: return 183;
                    case P3Functions.Vvo3Struct.ParameterReset: return 144;
                    case P3Functions.Vvo3Struct.SignalProcessingReset: return 582;
                    // ResetLinearizationCurve and ResetMinMaxPhysicalValue are -1 here.
                    // ResetUserMinMaxLevelDistance further down keeps 248.
                    case P3Functions.Vvo3Struct.ResetLinearizationCurve: return -1;
                    case P3Functions.Vvo3Struct.ResetMinMaxPhysicalValue: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxElectronicTemperature: return 250;
                    case P3Functions.Vvo3Struct.FalseSignalCmds: return -1;
                    // TrendReset, EventStorageReset and every event-storage and
                    // parameter-modification row return -1 in this family.
                    // HART_ResetConfigurationChanged keeps 60038.
                    case P3Functions.Vvo3Struct.TrendReset: return -1;
                    case P3Functions.Vvo3Struct.EventStorageReset: return -1;
                    case P3Functions.Vvo3Struct.HART_ResetConfigurationChanged: return 60038;
                    case P3Functions.Vvo3Struct.EventStoragePacketCount: return -1;
                    case P3Functions.Vvo3Struct.EventStoragePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.EventStoragePacketRead: return -1;
                    case P3Functions.Vvo3Struct.EventStorageRequest: return -1;
                    case P3Functions.Vvo3Struct.EventStorageRequestStatus: return -1;
                    case P3Functions.Vvo3Struct.EventStorageStatus: return -1;
                    case P3Functions.Vvo3Struct.EventStorageTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketCount: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStoragePacketRead: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStorageRequest: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStorageReset: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStorageStatus: return -1;
                    case P3Functions.Vvo3Struct.ParamModifStorageTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.ParamModiftStorageRequestStatus: return -1;
                    // The six echo-curve transfer rows keep FmcwG3's numbers, 237 to 241 and 547.
                    case P3Functions.Vvo3Struct.EchoCurveNumberOfPackages: return 238;
                    case P3Functions.Vvo3Struct.EchoCurveRead: return 240;
                    case P3Functions.Vvo3Struct.EchoCurveSeek: return 241;
                    case P3Functions.Vvo3Struct.EchoCurveRequest: return 547;
                    case P3Functions.Vvo3Struct.EchoCurveStatus: return 237;
                    case P3Functions.Vvo3Struct.EchoCurveTransmissionFinished: return 239;
                    case P3Functions.Vvo3Struct.PhysicalValues: return 200;
                    case P3Functions.Vvo3Struct.LevelProportionalValues: return 202;
                    case P3Functions.Vvo3Struct.LevelEchoInfo: return 602;
                    case P3Functions.Vvo3Struct.ProfileManualAction: return -1;
                    case P3Functions.Vvo3Struct.ProfileActionErrorcode: return -1;
                    case P3Functions.Vvo3Struct.SimulationCurrentOutput: return 142;
                    case P3Functions.Vvo3Struct.SimulationCurrentOutputLimits: return 280;
                    case P3Functions.Vvo3Struct.SimulationPhysical: return 172;
                    case P3Functions.Vvo3Struct.SimulationPhysicalLimits: return 272;
                    case P3Functions.Vvo3Struct.SimulationHeight: return 260;
                    case P3Functions.Vvo3Struct.SimulationHeightLimits: return 273;
                    case P3Functions.Vvo3Struct.SimulationPercent: return 173;
                    case P3Functions.Vvo3Struct.SimulationPercentLimits: return 274;
                    case P3Functions.Vvo3Struct.SimulationLinPercent: return 174;
                    case P3Functions.Vvo3Struct.SimulationLinPercentLimits: return 275;
                    case P3Functions.Vvo3Struct.SimulationReliability: return 261;
                    case P3Functions.Vvo3Struct.SimulationReliabilityLimits: return 276;
                    case P3Functions.Vvo3Struct.SimulationLayerThickness: return -1;
                    case P3Functions.Vvo3Struct.SimulationLayerThicknessLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationTemperature: return 266;
                    case P3Functions.Vvo3Struct.SimulationTemperatureLimits: return 279;
                    case P3Functions.Vvo3Struct.SimulationDielectricity: return -1;
                    case P3Functions.Vvo3Struct.SimulationDielectricityLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfacePhysical: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceHeight: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfacePercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceLinPercent: return -1;
                    case P3Functions.Vvo3Struct.SimulationInterfaceReliability: return -1;
                    // The six SimulationPaFb and SimulationFfFb rows are -1 here, unlike FmcwG3.
                    case P3Functions.Vvo3Struct.SimulationPaFb1: return -1;
                    case P3Functions.Vvo3Struct.SimulationPaFb2: return -1;
                    case P3Functions.Vvo3Struct.SimulationPaFb3: return -1;
                    case P3Functions.Vvo3Struct.SimulationFfFb1: return -1;
                    case P3Functions.Vvo3Struct.SimulationFfFb2: return -1;
                    case P3Functions.Vvo3Struct.SimulationFfFb3: return -1;
                    // TrendActivation, the two record-settings rows, TrendExtendedRecordSettings
                    // and TrendStatus are -1. The seven trend-curve transfer rows keep 614 to 620.
                    case P3Functions.Vvo3Struct.TrendActivation: return -1;
                    case P3Functions.Vvo3Struct.TrendBaseRecordSettings: return -1;
                    case P3Functions.Vvo3Struct.TrendCurvePacketCount: return 617;
                    case P3Functions.Vvo3Struct.TrendCurvePacketPointer: return 620;
                    case P3Functions.Vvo3Struct.TrendCurvePacketRead: return 619;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartStopTime: return 614;
                    case P3Functions.Vvo3Struct.TrendCurveRequestStartTimeNumber: return 615;
                    case P3Functions.Vvo3Struct.TrendCurveStatus: return 616;
                    case P3Functions.Vvo3Struct.TrendCurveTransmissionFinished: return 618;
                    case P3Functions.Vvo3Struct.TrendExtendedRecordSettings: return -1;
                    case P3Functions.Vvo3Struct.TrendStatus: return -1;
                    // All verification rows are -1 here, though FmcwG3 fills them at 217 to 226.
                    case P3Functions.Vvo3Struct.VerificationName: return -1;
                    case P3Functions.Vvo3Struct.VerificationTextCount: return -1;
                    case P3Functions.Vvo3Struct.VerificationTextPointer: return -1;
                    case P3Functions.Vvo3Struct.VerificationValue: return -1;
                    // The false-signal data rows keep 567 to 572 from FmcwG3.
                    case P3Functions.Vvo3Struct.FalseSignalDataPacket: return 571;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketCount: return 569;
                    case P3Functions.Vvo3Struct.FalseSignalDataPacketPointer: return 572;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequest: return 567;
                    case P3Functions.Vvo3Struct.FalseSignalDataRequestStatus: return 568;
                    case P3Functions.Vvo3Struct.FalseSignalDataTransmissionFinished: return 570;
                    case P3Functions.Vvo3Struct.FalseSignalCmdState: return -1;
                    case P3Functions.Vvo3Struct.ModificationCounter: return 145;
                    case P3Functions.Vvo3Struct.PartialNameOrderText: return 307;
                    case P3Functions.Vvo3Struct.PartialValueOrderText: return 308;
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurveState: return 303;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomLimits: return 297;
                    case P3Functions.Vvo3Struct.EchoCurvePlicscomRequest: return 296;
                    case P3Functions.Vvo3Struct.FalseSignalCmdCreateExtend: return 718;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteRegion: return -1;
                    case P3Functions.Vvo3Struct.NameOrderTextPointer: return 309;
                    case P3Functions.Vvo3Struct.ValueOrderTextPointer: return 310;
                    case P3Functions.Vvo3Struct.EchoCurveStorageStoreCurve: return 302;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxDielectricity: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceDistance: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxInterfaceReliability: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelDistance: return 248;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxLevelReliability: return 252;
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoes: return 733;
                    case P3Functions.Vvo3Struct.FalseSignalCmdAddManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdDeleteManualFalseEcho: return -1;
                    case P3Functions.Vvo3Struct.FalseSignalCmdEditManualFalseEcho: return -1;
                    // Of the EchoCurveStorage group, only the comparison configuration (630) and
                    // the transfer rows 631 to 636 keep FmcwG3's numbers. Base, extended and
                    // ring-buffer configuration and EnableRecording are -1. StoreCurve (302) and
                    // StoreCurveState (303) are kept.
                    case P3Functions.Vvo3Struct.EchoCurveStorageBaseRecordingConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageComparisonCurveTransmissionConfiguration: return 630;
                    case P3Functions.Vvo3Struct.EchoCurveStorageEnableRecording: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageExtendedRecordingConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageRingBufferTransmissionConfiguration: return -1;
                    case P3Functions.Vvo3Struct.EchoCurveStorageFinishTransmission: return 635;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacket: return 633;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketCount: return 632;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionPacketPointer: return 634;
                    case P3Functions.Vvo3Struct.EchoCurveStorageTransmissionStatus: return 631;
                    case P3Functions.Vvo3Struct.EchoCurveStorageReset: return 636;
                    // The AdditionalElectronics rows are -1 here. DeviceIdentificationSet keeps
                    // 501.
                    case P3Functions.Vvo3Struct.ElectronicsInformationAdditionalElectronics: return -1;
                    case P3Functions.Vvo3Struct.SoftwareVersionAdditionalElectronics: return -1;
                    case P3Functions.Vvo3Struct.HardwareVersionAdditionalElectronics: return -1;
                    case P3Functions.Vvo3Struct.DeviceIdentificationSet: return 501;
                    case P3Functions.Vvo3Struct.ProbeLengthCalculation: return -1;
                    case P3Functions.Vvo3Struct.ProbeLengthCalculationResult: return -1;
                    case P3Functions.Vvo3Struct.UpperERCalculation: return -1;
                    case P3Functions.Vvo3Struct.UpperERCalculationResult: return -1;
                    // SecondCurrentOutput_Simulation and all verification string and control rows
                    // are -1 in this family.
                    case P3Functions.Vvo3Struct.SecondCurrentOutput_Simulation: return -1;
                    case P3Functions.Vvo3Struct.VerifyString: return -1;
                    case P3Functions.Vvo3Struct.SerialNumberString: return -1;
                    case P3Functions.Vvo3Struct.VerificationControl: return -1;
                    case P3Functions.Vvo3Struct.VerificationRequest: return -1;
                    case P3Functions.Vvo3Struct.VerificationRequestState: return -1;
                    case P3Functions.Vvo3Struct.VerificationParameterID: return -1;
                    case P3Functions.Vvo3Struct.VerificationTextCountString: return -1;
                    case P3Functions.Vvo3Struct.ProofTest: return -1;
                    case P3Functions.Vvo3Struct.ProofTestResult: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorStaticPressureValue: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSensorTemperatureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationFlow: return -1;
                    case P3Functions.Vvo3Struct.SimulationFlowLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorStaticPressureValueLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorPressureValueLimits: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorTemperatureValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationDifferentialPressure: return -1;
                    case P3Functions.Vvo3Struct.SensorSystemConfig: return -1;
                    case P3Functions.Vvo3Struct.SensorLinearizationPoints1And2: return -1;
                    case P3Functions.Vvo3Struct.Totalizer1Reset: return -1;
                    case P3Functions.Vvo3Struct.Totalizer2Reset: return -1;
                    case P3Functions.Vvo3Struct.SimulationDifferntialPressureLimits: return -1;
                    // Warmstart (541) and the two false-echo actions (732 and 720) keep FmcwG3's
                    // numbers.
                    case P3Functions.Vvo3Struct.Warmstart: return 541;
                    case P3Functions.Vvo3Struct.FalseSignalGetManualFalseEchoesAction: return 732;
                    case P3Functions.Vvo3Struct.FalseSignalManualEntriesAction: return 720;
                    case P3Functions.Vvo3Struct.SimulationDensityValue: return -1;
                    case P3Functions.Vvo3Struct.SimulationSensorDensityValueLimits: return -1;
                    // Pin is -1 here, though FmcwG3 gives 227. AbortCounter keeps 511.
                    case P3Functions.Vvo3Struct.Pin: return -1;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState1: return -1;
                    case P3Functions.Vvo3Struct.SimulationSwitchingState2: return -1;
                    case P3Functions.Vvo3Struct.AbortCounter: return 511;
                    // ResetUserMinMaxSupplyVoltage (836) and ResetUserMinMaxMeasurementRate (835)
                    // are filled only in this table. The supply-voltage row is the higher of the
                    // two.
                    case P3Functions.Vvo3Struct.ResetUserMinMaxSupplyVoltage: return 836;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxMeasurementRate: return 835;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketCount: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketPointer: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurvePacketRead: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveRequest: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveStatus: return -1;
                    case P3Functions.Vvo3Struct.ImpedanceCurveTransmissionFinished: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairAmplitude: return -1;
                    case P3Functions.Vvo3Struct.ResetUserMinMaxValuePairFrequency: return -1;
                    // The persistent-storage rows fill 873 to 878 in the order Request, Status,
                    // PacketCount, Packet, PacketPointer, TransmissionFinished. Every other family
                    // returns -1 for all six.
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionRequest: return 873;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionStatus: return 874;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketCount: return 875;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacket: return 876;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionPacketPointer: return 877;
                    case P3Functions.Vvo3Struct.PersistentStorageDTMPartitionTransmissionFinished: return 878;

                    // Same fall-through as the other blocks: an unlisted structure ends at return
                    // 0.
                    default:
                        break;
                }
            }

            // Reached when no family literal matched, or when the matched block's switch took its
            // default branch. No table row returns 0, so a caller can tell this outcome apart from
            // both a real index and the explicit -1 rows.
            return 0;
        }
    }
}
