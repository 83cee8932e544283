using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Base of the block definitions written beside BlockDefEB, BlockDefFB and BlockDefTB: the
    /// parameters, with their defaults, of one block of a block type.
    /// </summary>
    public abstract class BlockDefBase
    {
        protected BlockParameterCollection Items = new BlockParameterCollection();

        /// <summary>Block type code of the group the block belongs to (AB, PB, ...).</summary>
        public abstract string BlockType { get; }

        public BlockParameterCollection GetBlockParameter()
        {
            return this.Items;
        }
    }

    /// <summary>An output block (AB) of the given type, fed by the sensor block source.</summary>
    public class BlockDefAB : BlockDefBase
    {
        public BlockDefAB(string type, string source)
        {
            this.Items.Add(new BlockParameter("AbType", type));
            this.Items.Add(new BlockParameter("AbSourceBlock", source));
            this.Items.Add(new BlockParameter("AbValueSel", "0"));
            this.Items.Add(new BlockParameter("AbChangeCounter", "-1"));
            this.Items.Add(new BlockParameter("AbApprovalWhg", "0"));
        }

        public override string BlockType { get { return DtmMethodsBase.Kz_Ab; } }
    }

    /// <summary>A current output (type 3).</summary>
    public class BlockDefAbStromStd : BlockDefAB
    {
        public BlockDefAbStromStd(string source) : base("3", source)
        {
            this.Items.Add(new BlockParameter("AbCurrentModeSel", "0"));
            this.Items.Add(new BlockParameter("AbCurrentLimitSel", "0"));
        }
    }

    /// <summary>A current output giving pulses (type 10).</summary>
    public class BlockDefAbStromPulse : BlockDefAB
    {
        public BlockDefAbStromPulse(string source) : base("10", source)
        {
            this.Items.Add(new BlockParameter("AbCurrentModeSel", "12"));
            this.Items.Add(new BlockParameter("AbFlowPulseValUnit", "0"));
            this.Items.Add(new BlockParameter("AbProbeTime", "0"));
            this.Items.Add(new BlockParameter("AbProbeTimeEnabled", "0"));
        }
    }

    /// <summary>A display output (type 5).</summary>
    public class BlockDefAbDis : BlockDefAB
    {
        public BlockDefAbDis(string source) : base("5", source)
        {
            this.Items.Add(new BlockParameter("AbUnitSel", "0"));
        }
    }

    /// <summary>The failure signal relay (type 6).</summary>
    public class BlockDefFailureSignalAB : BlockDefAB
    {
        public BlockDefFailureSignalAB() : base("6", "0")
        {
            this.Items.Add(new BlockParameter("AbFalseSignalFunctionSel", "0"));
        }
    }

    /// <summary>A relay output (type 1) switching between two thresholds.</summary>
    public class BlockDefAbStandardRelais : BlockDefAB
    {
        public BlockDefAbStandardRelais(string source) : this(source, "0")
        {
        }

        protected BlockDefAbStandardRelais(string source, string mode) : this("1", source, mode)
        {
        }

        protected BlockDefAbStandardRelais(string type, string source, string mode) : base(type, source)
        {
            this.Items.Add(new BlockParameter("AbRelaisModeSel", mode));
            this.Items.Add(new BlockParameter("AbRelaisModeLocalSel", mode));
            this.Items.Add(new BlockParameter("AbRelaisOperationMode", "0"));
            this.Items.Add(new BlockParameter("AbRelaisGroup", "0"));
            this.Items.Add(new BlockParameter("AbUpperThreshold", "0"));
            this.Items.Add(new BlockParameter("AbLowerThreshold", "0"));
        }
    }

    /// <summary>A relay output (type 1) fed by block source, switching on its own relay output relayNo.</summary>
    public class BlockDefAbRelais : BlockDefAbStandardRelais
    {
        public BlockDefAbRelais(string source, string relayNo) : base(source)
        {
            this.Items.GetItemByName("AbRelaisGroup").DefaultValue = relayNo;
        }
    }

    /// <summary>A relay in a pump control mode (14 to 17).</summary>
    public class BlockDefAbPumpStRelais : BlockDefAbStandardRelais
    {
        public BlockDefAbPumpStRelais(string source, int mode) : base(source, mode.ToString())
        {
            this.Items.Add(new BlockParameter("AbPumpSwitchingForce", "0"));
            this.Items.Add(new BlockParameter("AbPumpSwitchingForceTime", "0"));
            this.Items.Add(new BlockParameter("AbPumpWeatherActive", "0"));
        }
    }

    /// <summary>A pump control relay that also monitors the pump.</summary>
    public class BlockDefAbPumpStRelaisMoni : BlockDefAbPumpStRelais
    {
        public BlockDefAbPumpStRelaisMoni(string source, int mode) : base(source, mode)
        {
            this.Items.Add(new BlockParameter("AbPumpMonitoringActive", "0"));
            this.Items.Add(new BlockParameter("AbPumpMonitoringInput", "0"));
        }
    }

    /// <summary>A relay giving pulses (type 8).</summary>
    public class BlockDefAbRelaisPulse : BlockDefAbStandardRelais
    {
        public BlockDefAbRelaisPulse(string source) : base("8", source, "12")
        {
            this.Items.Add(new BlockParameter("AbFlowPulseValUnit", "0"));
            this.Items.Add(new BlockParameter("AbProbeTime", "0"));
            this.Items.Add(new BlockParameter("AbProbeTimeEnabled", "0"));
        }
    }

    /// <summary>A relay switching on the tendency of the value (type 13).</summary>
    public class BlockDefAbRelaisTendence : BlockDefAbStandardRelais
    {
        public BlockDefAbRelaisTendence(string source) : base("13", source, "0")
        {
        }
    }

    /// <summary>The standard sensor block (FB) fed by block source.</summary>
    public class BlockDefFbStandard : BlockDefFB
    {
        public BlockDefFbStandard(string source, string tag) : base(((int) FbApplications.Generic).ToString(), tag)
        {
            this.Items.Add(new BlockParameter("FbSourceBlock", source));
        }

        public BlockDefFbStandard(int fbType, int source, string tag) : base(fbType.ToString(), tag)
        {
            this.Items.Add(new BlockParameter("FbSourceBlock", source.ToString()));
        }
    }

    /// <summary>A sensor block fed by the channel source of a radiometric (C6x) device.</summary>
    public class BlockDefFBC6X : BlockDefFbStandard
    {
        public BlockDefFBC6X(string source, string tag) : base(source, tag)
        {
        }
    }

    /// <summary>A sensor block of a plicsmobile 2, fed by the input source.</summary>
    public class BlockDefFBPMobile2 : BlockDefFbStandard
    {
        public BlockDefFBPMobile2(string source, string tag) : base(source, tag)
        {
        }
    }

    /// <summary>The sensor block computing the difference of two others (type 7).</summary>
    public class BlockDefFbDifference : BlockDefFB
    {
        public BlockDefFbDifference(string tag) : base(((int) FbApplications.Difference).ToString(), tag)
        {
            this.Items.Add(new BlockParameter("FbSourceBlock", "0"));
        }
    }

    /// <summary>A fieldbus block (PB) fed by block source.</summary>
    public class BlockDefPB : BlockDefBase
    {
        public BlockDefPB(string source)
        {
            this.Items.Add(new BlockParameter("PbSourceBlock", source));
            this.Items.Add(new BlockParameter("PbValueSel", "0"));
            this.Items.Add(new BlockParameter("PbDecimalPointWord", "0"));
        }

        public override string BlockType { get { return DtmMethodsBase.Kz_Pb; } }
    }

    /// <summary>A linearisation table block (LT).</summary>
    public class BlockDefLT : BlockDefBase
    {
        public BlockDefLT()
        {
            this.Items.Add(new BlockParameter("LinTabX", "0"));
            this.Items.Add(new BlockParameter("LinTabY", "0"));
        }

        public override string BlockType { get { return DtmMethodsBase.Kz_Lt; } }
    }

    /// <summary>A communication block (CB) fed by block source.</summary>
    public class BlockDefCB : BlockDefBase
    {
        public BlockDefCB(string source)
        {
            this.Items.Add(new BlockParameter("CbSourceBlock", source));
        }

        public override string BlockType { get { return DtmMethodsBase.Kz_Cb; } }
    }

    /// <summary>
    /// A memory block (MB) of a type (0 none, 1 time, 2 value, 3 status, 4 value and time) and mode.
    /// </summary>
    public class BlockDefMB : BlockDefBase
    {
        /// <summary>What triggers the memory block (MbType).</summary>
        public enum MbTypes { NONE = 0, TIME = 1, EVENT = 2, STATUS = 3, TIMEEVENT = 4 }

        public BlockDefMB(int type, int mode)
        {
            this.Items.Add(new BlockParameter("MbType", type.ToString()));
            this.Items.Add(new BlockParameter("MbModeSel", mode.ToString()));
            this.Items.Add(new BlockParameter("MbSourceBlock", "0"));
            this.Items.Add(new BlockParameter("MbValueSel", "0"));
            this.Items.Add(new BlockParameter("MbInterval", "0"));
            this.Items.Add(new BlockParameter("MbHysteresis", "0"));
        }

        public override string BlockType { get { return DtmMethodsBase.Kz_Mb; } }
    }

    public class BlockDefMBTimeTime : BlockDefMB
    {
        public BlockDefMBTimeTime() : base(1, 0)
        {
        }
    }

    public class BlockDefMBTimeIntervallOldVersion : BlockDefMB
    {
        public BlockDefMBTimeIntervallOldVersion() : base(1, 1)
        {
        }
    }

    public class BlockDefMBTimeIntervall : BlockDefMB
    {
        public BlockDefMBTimeIntervall() : base(1, 2)
        {
        }
    }

    public class BlockDefMBValue : BlockDefMB
    {
        public BlockDefMBValue(int mode) : base(2, mode)
        {
        }
    }

    /// <summary>The measured value memory (value recording without messages).</summary>
    public class BlockDefMBStorage : BlockDefMB
    {
        public BlockDefMBStorage() : base(2, 0)
        {
        }
    }

    public class BlockDefMBStatus : BlockDefMB
    {
        public BlockDefMBStatus() : base(3, 0)
        {
        }
    }

    public class BlockDefMBValueTimeTime : BlockDefMB
    {
        public BlockDefMBValueTimeTime() : base(4, 0)
        {
        }
    }

    public class BlockDefMBValueTimeIntervall : BlockDefMB
    {
        public BlockDefMBValueTimeIntervall() : base(4, 1)
        {
        }
    }
}
