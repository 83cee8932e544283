/*
 * Declares the named selection values that the method classes compare device variables with, as
 * members nested in the partial class DtmMethodsBase, plus one enum at namespace level. Every enum
 * gives its members explicit values counting up from 0 without gaps, so a member's number is its
 * position; inserting or reordering members changes what a stored or compared number means.
 * Several enums sit inside otherwise empty classes and are named through both, as
 * ApplicationType.applicationTypes.FillLevel. The code holds no state and no logic, and two static
 * classes carry constants instead of enum members.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Selection values of device variables the method classes compare with.
    /// </summary>
    public partial class DtmMethodsBase
    {
        /// <summary>The block type codes by name.</summary>
        public static class VarCat
        {
            /// <summary>
            /// These constants take the values of Kz_Fb, Kz_Eb, Kz_Ab and Kz_Pb, so VarCat.AB and
            /// Kz_Ab name the same block type in a lookup. Being const, the values are compiled
            /// into each caller's code.
            /// </summary>
            public const string FB = Kz_Fb;
            public const string EB = Kz_Eb;
            public const string AB = Kz_Ab;
            public const string PB = Kz_Pb;
        }

        /// <summary>
        /// Five members numbered 0 to 4, with Standard2 (3) placed before Fassen2 (4), so the
        /// numbers do not group the variants by name.
        /// </summary>
        public enum DtmAbType
        {
            Current = 0,
            Fassen = 1,
            Standard = 2,
            Standard2 = 3,
            Fassen2 = 4
        }

        public enum DtmApprovalWhg
        {
            Whg = 0
        }

        public enum DtmSensorType
        {
            Level = 0,
            MediumFlow = 1,
            RefLevelAdjust = 2
        }

        public enum DtmValueType
        {
            Measurement = 0
        }

        public enum DtmFbType
        {
            Flow = 0,
            Distance = 1,
            DistanceVolume = 2
        }

        /// <summary>
        /// The members share names with AbRelaisModeSel but not always numbers: PumpControl1 is 2
        /// here and 8 there, and PumpControl2 is 0 here and 9 there. ContinuousValueTrendRising (6)
        /// and ContinuousValueTrendFalling (7) are the same in both. Converting between the two
        /// enums by integer cast therefore changes the pump modes, and only a mapping by name keeps
        /// them.
        /// </summary>
        public enum AbRelaisModeSelEx
        {
            PumpControl2 = 0,
            PumpControl4 = 1,
            PumpControl1 = 2,
            PumpControl3 = 3,
            DiaphragmControlSwitchingPump1 = 4,
            DiaphragmControlSwitchingPump2 = 5,
            ContinuousValueTrendRising = 6,
            ContinuousValueTrendFalling = 7
        }

        /// <summary>
        /// Twelve members numbered 0 to 11: the three overfill modes and the leakage mode come
        /// first, and the pump controls come last, from 8 to 11.
        /// </summary>
        public enum AbRelaisModeSel
        {
            OverfillProtDamBefareOrLimit = 0,
            OverfillProtDamBehindOrLimit = 1,
            OverfillProtPumpStationMaxValue = 2,
            LeakageDetectionMaxValue = 3,
            DieAphramPumpControlSwitchPump1 = 4,
            DieAphramPumpControlSwitchPump2 = 5,
            ContinuousValueTrendRising = 6,
            ContinuousValueTrendFalling = 7,
            PumpControl1 = 8,
            PumpControl2 = 9,
            PumpControl3 = 10,
            PumpControl4 = 11
        }

        public enum FunctionsSourceBlock
        {
            Filling = 0,
            RelaisOn = 1,
            Pumpcontrol = 2,
            OverfillProtection = 3,
            LeakDetection = 4,
            DryRunProtection = 5
        }

        public enum SourceBlockType
        {
            AnalogInput1 = 0,
            AnalogInput2 = 1
        }

        public enum DifferenceFunctionBlock
        {
            SourceBlockCalc = 0
        }

        public enum SensorChannelType
        {
            Level = 0,
            Immersion = 1
        }

        public enum FbScalingUnitGroup
        {
            UserDefinedUnit = 0
        }

        /// <summary>
        /// Thirteen members numbered 0 to 12, with ExtCurrOne and ExtCurrTwo placed after ExtVolt.
        /// </summary>
        public enum Relaismode
        {
            ExtFail = 0,
            ExtConW = 1,
            ExtConP = 2,
            ExtInduR = 3,
            ExtInduH = 4,
            FixCurrSig = 5,
            CurrADis = 6,
            Hyst = 7,
            WinWarn = 8,
            ExtCurr = 9,
            ExtVolt = 10,
            ExtCurrOne = 11,
            ExtCurrTwo = 12
        }

        public enum AbType
        {
            Pump = 0,
            Pulse = 1,
            Tendence = 2,
            Alarm = 3
        }

        /// <summary>
        /// FlowLiquids only wraps HartDynamicVariableCode, so code writes
        /// FlowLiquids.HartDynamicVariableCode.InstantFlow, whose value is 2.
        /// </summary>
        public class FlowLiquids
        {
            public enum HartDynamicVariableCode
            {
                Volumenfluss = 0,
                sensorTemperatur = 1,
                InstantFlow = 2
            }
        }

        public class SimpleMeasurementValue
        {
            public enum MesswerteEnum
            {
                KeinDisplay = 0
            }
        }

        public class ApplicationType
        {
            public enum applicationTypes
            {
                FillLevel = 0,
                Range = 1,
                OpenLevel = 2,
                Pressure = 3,
                Density = 4,
                DensityDifferential = 5,
                MedianPressure = 6
            }
        }

        public enum Vvo3Units
        {
            bar = 0
        }

        public class ZalvarenDefines
        {
            public enum PaRuStApp
            {
                pressure = 0,
                tank = 1
            }
        }

        public class MediumTypeEnumeration
        {
            public enum MediumTypeEnum
            {
                Liquid = 0,
                Solids = 1
            }
        }

        public class ApplicationTypeEnumeration
        {
            /// <summary>
            /// Demonstration is 2 among the liquid application types but 0 among the solid ones.
            /// The same stored number therefore reads differently depending on which of the two
            /// enums it is compared with: 0 is Water for liquids but Demonstration for solids.
            /// </summary>
            public enum ApplicationTypeLiquidsEnum
            {
                Water = 0,
                Sewage = 1,
                Demonstration = 2,
                Interface = 3,
                InterfaceGasphase = 4
            }
            public enum ApplicationTypeSolidsEnum
            {
                Demonstration = 0
            }
        }

        public class ProbeTypeEnumeration
        {
            public enum ProbeTypePulsRadarEnum
            {
                Endress = 0
            }
        }

        public class MediumSolidsEnumeration
        {
            public enum MediumSolidsEnum
            {
                Granulate = 0
            }
        }

        public class LincenseEnumeration
        {
            public enum LincenseEnum
            {
                ZalvarenDev = 0
            }
        }

        public enum TrendModeSelectionEnum
        {
            distance = 0,
            volume = 1,
            currIntensity = 2,
            sigAmpl = 3,
            fb1 = 4,
            pr = 5,
            flowRate = 6
        }

        /// <summary>The lowest user level that may use the device's online functions.</summary>
        public static class HartOnlineUser
        {
            /// <summary>
            /// The field is a const of DtmContext.DtmUsers rather than an enum member, so it
            /// compares directly with a context's DtmUser. As a const, its value is compiled into
            /// callers.
            /// </summary>
            public const DtmContext.DtmUsers Device = DtmContext.DtmUsers.ServiceEbene1;
        }

        public enum DtmUnitCodes
        {
            Capacity = 0,
            Unknown = 1,
            Meter = 2,
            PressurePascal = 3,
            DensityKgm3 = 4,
            Feet = 5
        }

        public enum ApprovalSilCheckboxSelLevels
        {
            EnableWhgApprovalSil60 = 0
        }

        public enum ApplicationTypeSelLevels
        {
            Liquid = 0
        }

        public enum LinTypeSelLevels
        {
            Volume = 0,
            Flowrate = 1,
            Mass = 2
        }

        public enum CurrentMinMaxSelLevels
        {
            /// <summary>
            /// The values 0 to 3 are list positions, not the numbers in the member names: Sel205
            /// has the value 3.
            /// </summary>
            Sel38 = 0,
            Sel40 = 1,
            Sel200 = 2,
            Sel205 = 3
        }

        public enum DtmApprovalWhgLevels
        {
            EnableWhgApproval = 0
        }

        public enum PowerSchemePr
        {
            Vis = 0
        }

        /// <summary>
        /// eMbFiletype has the Compact variants and Restart that eMbFormattype lacks, so equal
        /// names carry different numbers. MonitorMax is 5 here and 3 in eMbFormattype, and
        /// MonitorMaxMin is 7 here and 4 there. Only Standard (0) and Monitor (1) match by number.
        /// </summary>
        public enum eMbFiletype
        {
            Standard = 0,
            Monitor = 1,
            MonitorCompact = 2,
            MonitorMinMax = 3,
            MonitorMinMaxCompact = 4,
            MonitorMax = 5,
            MonitorMaxCompact = 6,
            MonitorMaxMin = 7,
            MonitorMaxMinCompact = 8,
            Restart = 9
        }

        public enum eMbFormattype
        {
            Standard = 0,
            Monitor = 1,
            MonitorMinMax = 2,
            MonitorMax = 3,
            MonitorMaxMin = 4
        }

        public enum Alarmtable
        {
            Cycle = 0,
            EventWeekly = 1,
            Event = 2,
            Vis = 3
        }

        public enum MessageListContentType
        {
            ContentView = 0,
            Values = 1
        }

        public enum Approvals
        {
            none = 0
        }

        public enum ProtracDeviceClass
        {
            soliAndFiber = 0,
            other = 1
        }

        public enum AbRelaisOperationMode
        {
            Standard = 0,
            Sequenced = 1,
            Alternating = 2
        }

        /// <summary>What starts a memory block's recording or message.</summary>
        public enum TriggerMode
        {
            Time = 0,
            Event = 1
        }

        public enum FlowMeter
        {
            analogInput = 0,
            digitalInput = 1
        }

        public enum DispValue
        {
            temperatureK = 0,
            temperatureF = 1
        }

        public enum DampingFilterType
        {
            auto = 0
        }

        public enum XRayAlarmIndication
        {
            standardAlarm = 0
        }

        public enum DataCollectModeValue
        {
            manual = 0,
            auto = 1
        }

        public enum PlicsComId
        {
            page10004 = 0
        }

        public enum PointLevelAdjustModes
        {
            levelNo2 = 0
        }

        public enum LinRedIdx
        {
            LevelX1 = 0,
            Wt1 = 1,
            Dns1 = 2
        }

        /// <summary>
        /// The first five members match TrendTriggerValue by name and number, from counrRate 0 to
        /// gpoutStatus 4, so a trigger value cast to this enum keeps its meaning. pa1 to pa3 (5 to
        /// 7) have no trigger counterpart, and casting them back gives an unnamed value.
        /// </summary>
        public enum TrendRecordValues
        {
            counrRate = 0,
            level = 1,
            temp = 2,
            action = 3,
            gpoutStatus = 4,
            pa1 = 5,
            pa2 = 6,
            pa3 = 7
        }

        public enum SsSlaveOutput
        {
            level = 0
        }

        public enum VaporSlaveOutput
        {
            level = 0
        }

        public enum WeighScaleSumSlaveOutput
        {
            weight = 0
        }

        public enum TrendTriggerValue
        {
            counrRate = 0,
            level = 1,
            temp = 2,
            action = 3,
            gpoutStatus = 4
        }

        public enum WeighCalibrationModes
        {
            flowXWeight = 0
        }

    }

    /// <summary>
    /// Declared in the namespace, outside DtmMethodsBase, so it is named without the class prefix,
    /// unlike every other enum here.
    /// </summary>
    public enum eFlowOpenChannelType
    {
        RectangularFlume = 0,
        TrapezoidalFlume = 1,
        UFlume = 2,
        VNotchWeir = 3,
        RectangularThinPlateWeir = 4,
        RectangularBroadcrestedWeir = 5
    }

}
