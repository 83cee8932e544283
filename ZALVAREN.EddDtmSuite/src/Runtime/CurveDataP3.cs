/*
 * Holds one sampled curve as raw 16-bit samples, together with the scale, offset and range values
 * that go with it, and converts it to and from a single ';'-separated text record. The string
 * constructor parses the eleven fields in the same order that Serialize writes them, so a
 * Serialize result can be fed straight back in. That constructor is also the only place where the
 * raw minimum and maximum samples are worked out. MinValue and MaxValue turn those raw extremes
 * into scaled values through yScale and yOffset. Serialize(string) writes the record under another
 * version tag, rescaling the samples between versions "1" and "3" on a temporary copy, so the
 * object ends up unchanged.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime
    {
    public class CurveDataP3
        {
        /// <summary>
        /// Values are written to and read from the second record field as their integer codes, and
        /// the string constructor casts whatever integer it parses, so codes outside this list are
        /// accepted as they are.
        /// </summary>
        public enum CurveTypesP3:int
            {
            rohwert = 16,
            echo = 17,
            detektion = 18,
            falseSignal = 19,
            comparisonEcho = 20,
            baseline = 21,
            differenceBaseline = 22,
            SilFunctionTestCurve = 23
            }
        /// <summary>
        /// Written as the third record field; every constructor path that has no parsed record
        /// leaves the state at empty.
        /// </summary>
        public enum CurveStates:int
            {
            empty = 0,
            valid = 1,
            error = 2
            }
        /// <summary>
        /// Version tag kept as text; Serialize(string) only recognises "1" and "3" when deciding
        /// whether to rescale samples.
        /// </summary>
        private string version;
        private CurveDataP3.CurveTypesP3 curveType;
        private CurveDataP3.CurveStates status;
        private double xScale;
        private double xOffset;
        private double yScale;
        private double yOffset;
        private double bereichseingrenzungStart;
        private double bereichseingrenzungEnd;
        private int anzahlWerte;
        /// <summary>
        /// Raw samples; never null after construction, since every constructor path assigns at
        /// least an empty array.
        /// </summary>
        private short [] curveData;
        /// <summary>
        /// Raw, unscaled extremes of curveData, set only by the string constructor; assigning
        /// CurveData later does not update them.
        /// </summary>
        private short minValue;
        private short maxValue;

        public CurveDataP3()
            {
            this.version = "1";
            this.curveType = CurveTypesP3.echo;
            this.status = CurveStates.empty;
            this.xScale = 0;
            this.xOffset = 0;
            this.yScale = 0;
            this.yOffset = 0;
            this.bereichseingrenzungStart = 0;
            this.bereichseingrenzungEnd = 0;
            this.anzahlWerte = 0;
            this.curveData = new short[0];
            this.maxValue = 0;
            this.minValue = 0;
            }

        public CurveDataP3 ( CurveTypesP3 type )
            {
            this.version = "1";
            this.curveType = type;
            this.status = CurveStates.empty;
            this.xScale = 0;
            this.xOffset = 0;
            this.yScale = 0;
            this.yOffset = 0;
            this.bereichseingrenzungStart = 0;
            this.bereichseingrenzungEnd = 0;
            this.anzahlWerte = 0;
            this.curveData = new short[0];
            this.maxValue = 0;
            this.minValue = 0;
            }

        public CurveDataP3 (string data)
            {
            // Serialize ends every field with ';', so its output splits into twelve parts with an
            // empty last one, which passes the check below.
            string [] CurveDataSplit = data.Split (Convert.ToChar (";"));
            // At least eleven parts are needed for indices 0 to 10; anything shorter falls through
            // to the defaults at the end.
            if (CurveDataSplit.Length > 10)
                {
                this.version = CurveDataSplit[0];
                // Int32.Parse throws on text that is not an integer, while the other numeric
                // fields go through the DtmMethodsBase helpers.
                this.curveType = (CurveTypesP3) Int32.Parse (CurveDataSplit[1]);
                this.status = (CurveStates) DtmMethodsBase.IntParse (CurveDataSplit[2]);
                this.xScale = DtmMethodsBase.DoubleParse (CurveDataSplit[3]);
                this.xOffset = DtmMethodsBase.DoubleParse (CurveDataSplit[4]);
                this.yScale = DtmMethodsBase.DoubleParse (CurveDataSplit[5]);
                this.yOffset = DtmMethodsBase.DoubleParse (CurveDataSplit[6]);
                this.bereichseingrenzungStart = DtmMethodsBase.DoubleParse (CurveDataSplit[7]);
                this.bereichseingrenzungEnd = DtmMethodsBase.DoubleParse (CurveDataSplit[8]);
                this.anzahlWerte = DtmMethodsBase.IntParse (CurveDataSplit[9]);
                this.curveData = ShortArray.HexToShort (CurveDataSplit[10]);
                // Starting the maximum at the smallest short and the minimum at the largest lets
                // the first sample replace both; for samples -5, 3, 10 the loop ends with minValue
                // -5 and maxValue 10.
                this.maxValue = -32768;
                this.minValue = 32767;
                foreach ( short val in this.curveData )
                    {
                    if ( this.minValue > val )
                        this.minValue = val;
                    if ( this.maxValue < val )
                        this.maxValue = val;
                    }

                // With no samples the loop never runs, so the start values would stay inverted
                // (max -32768, min 32767); resetting both to 0 makes MinValue and MaxValue equal
                // yOffset.
                if ( this.curveData.Length == 0 )
                    {
                    this.maxValue = 0;
                    this.minValue = 0;
                    }
                return;
                }
            // Records with too few fields produce the same state as the parameterless constructor.
            this.version = "1";
            this.curveType = CurveTypesP3.echo;
            this.status = CurveStates.empty;
            this.xScale = 0;
            this.xOffset = 0;
            this.yScale = 0;
            this.yOffset = 0;
            this.bereichseingrenzungStart = 0;
            this.bereichseingrenzungEnd = 0;
            this.anzahlWerte = 0;
            this.curveData = new short[0];
            this.maxValue = 0;
            this.minValue = 0;
            }

        public String Version
            {
            set
                {
                this.version = value;
                }
            get
                {
                return this.version;
                }
            }

        public CurveTypesP3 CurveType
            {
            set
                {
                this.curveType = value;
                }
            get
                {
                return this.curveType;
                }
            }

        public CurveStates Status
            {
            set
                {
                this.status = value;
                }
            get
                {
                return this.status;
                }
            }

        public double XScale
            {
            set
                {
                this.xScale = value;
                }
            get
                {
                return this.xScale;
                }
            }

        public double XOffset
            {
            set
                {
                this.xOffset = value;
                }
            get
                {
                return this.xOffset;
                }
            }

        public double YScale
            {
            set
                {
                this.yScale = value;
                }
            get
                {
                return this.yScale;
                }
            }

        public double YOffset
            {
            set
                {
                this.yOffset = value;
                }
            get
                {
                return this.yOffset;
                }
            }

        public double BereichseingrenzungStart
            {
            set
                {
                this.bereichseingrenzungStart = value;
                }
            get
                {
                return this.bereichseingrenzungStart;
                }
            }

        public double BereichseingrenzungEnd
            {
            set
                {
                this.bereichseingrenzungEnd = value;
                }
            get
                {
                return this.bereichseingrenzungEnd;
                }
            }

        public int AnzahlWerte
            {
            set
                {
                this.anzahlWerte = value;
                }
            get
                {
                return this.anzahlWerte;
                }
            }

        public short [] CurveData
            {
            set
                {
                this.curveData = value;
                }
            get
                {
                return this.curveData;
                }
            }

        /// <summary>
        /// Scales the raw maximum: raw 1000 with yScale 0.01 and yOffset -5 gives 5.0; with the
        /// default yScale of 0 the result is just yOffset.
        /// </summary>
        public double MaxValue
            {
            get
                {
                return this.maxValue * this.yScale + this.yOffset;
                }
            }

        public double MinValue
            {
            get
                {
                return this.minValue * this.yScale + this.yOffset;
                }
            }

        /// <summary>
        /// Fields are written in the order the string constructor reads them, each followed by ';';
        /// doubles use default ToString formatting, and the samples go through
        /// ShortArray.ShortToHex into the last field.
        /// </summary>
        public string Serialize()
            {
            string szData = "";
            szData += this.version + ";";
            szData += ((int) this.curveType).ToString () + ";";
            szData += ((int) this.status).ToString () + ";";
            szData += this.xScale.ToString () + ";";
            szData += this.xOffset.ToString () + ";";
            szData += this.yScale.ToString () + ";";
            szData += this.yOffset.ToString () + ";";
            szData += this.bereichseingrenzungStart.ToString () + ";";
            szData += this.bereichseingrenzungEnd.ToString () + ";";
            szData += this.anzahlWerte.ToString () + ";";
            szData += ShortArray.ShortToHex (this.curveData) + ";";
            return szData;
            }

        /// <summary>
        /// Writes the record as if its version were sToVersion, then puts version and curveData
        /// back, so the object is the same afterwards.
        /// </summary>
        public string Serialize (string sToVersion)
            {
            string versionOld = this.version;
            short [] saveOld = this.curveData;
            if ( sToVersion != this.version ) // Konvertierung nur bei abweichender Version
                {
                // Version 1 wird mit YScale und YOffset umgerechnet und gerundet
                if ( (sToVersion == "1") && (this.version == "3") )
                    {
                    short [] temp = (short [])this.curveData.Clone ();  // deep copy
                    for ( int i = 0; i < temp.Length; i++ )
                        {
                        // Version 3 to 1 turns each raw sample into its scaled value: raw 200 with
                        // YScale 0.5 and YOffset 10 gives 110.0.
                        double value = temp[i] * this.YScale + this.YOffset;
                        // The cast drops the fraction, so adding 0.5 first turns 110.6 into 111.1
                        // and then 111, while 110.2 gives 110.
                        temp[i] = (short) (value + 0.5);          // Rundung
                        }
                    this.curveData = temp;
                    }
                else if ( (sToVersion == "3") && (this.version == "1") )
                    {
                    short [] temp = (short [])this.curveData.Clone ();  // deep copy
                    for ( int i = 0; i < temp.Length; i++ )
                        {
                        // Version 1 to 3 applies the inverse mapping: value 110 with YOffset 10
                        // and YScale 0.5 gives raw 200.
                        double value = (temp[i] - this.YOffset) / this.YScale;
                        temp[i] = (short) (value + 0.5);          // Rundung
                        }
                    this.curveData = temp;
                    }
                }
            // For any other pair of versions the samples are written unchanged, and only the
            // version tag differs.
            this.version = sToVersion;
            string szData = this.Serialize ();
            this.version = versionOld;
            this.curveData = saveOld;
            return szData;
            }

        }
    }
