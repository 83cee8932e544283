/*
 * Holds an overfill detection curve as raw 16-bit samples, together with its limit, flag and
 * scaling values, and converts it to and from one ';'-separated record of eleven fields. The
 * string constructor reads the fields in the same order that Serialize writes them, and the state
 * type is shared with CurveDataP3. Unlike CurveDataP3, it has no y offset and keeps no minimum or
 * maximum. Its Serialize(string) changes only the version tag, never the samples.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime
    {
    public class OverfillingDetectionDataP3
        {
        /// <summary>
        /// The only defined code, 32, is what every constructor without a record sets; the string
        /// constructor casts whatever integer it parses.
        /// </summary>
        public enum DetectionDataP3Type:int
            {
            overfill = 32
            }

        private string version;
        private DetectionDataP3Type curveType;
        private CurveDataP3.CurveStates status;
        private double overfillLimit;
        private bool overfilled;
        private double xScale;
        private double xOffset;
        private double yScale;
        /// <summary>
        /// Written and read as a plain integer in the ninth field; the code here places no range on
        /// it.
        /// </summary>
        private int lastActualizedPoint;
        private int anzahlWerte;
        /// <summary>
        /// Never null after construction; each constructor path assigns at least an empty array.
        /// </summary>
        private short [] curveData;

        public OverfillingDetectionDataP3()
            {
            this.version = "1";
            this.curveType = DetectionDataP3Type.overfill;
            this.status = CurveDataP3.CurveStates.empty;
            this.overfillLimit = 0;
            this.overfilled = false;
            this.xScale = 0;
            this.xOffset = 0;
            this.yScale = 0;
            this.lastActualizedPoint = 0;
            this.anzahlWerte = 0;
            this.curveData = new short[0];
            }

        /// <summary>
        /// Same as the parameterless constructor, except that the caller picks the type code.
        /// </summary>
        public OverfillingDetectionDataP3 ( DetectionDataP3Type type )
            {
            this.version = "1";
            this.curveType = type;
            this.status = CurveDataP3.CurveStates.empty;
            this.overfillLimit = 0;
            this.overfilled = false;
            this.xScale = 0;
            this.xOffset = 0;
            this.yScale = 0;
            this.lastActualizedPoint = 0;
            this.anzahlWerte = 0;
            this.curveData = new short[0];
            }

        public OverfillingDetectionDataP3 ( string data )
            {
            // Serialize ends every field with ';', so its output splits into twelve parts; at
            // least eleven are needed, and fewer give the same state as the parameterless
            // constructor.
            string [] OverfillingDetectionDataSplit = data.Split ( Convert.ToChar ( ";" ) );

            if ( OverfillingDetectionDataSplit.Length > 10 )
                {
                this.version = OverfillingDetectionDataSplit [ 0 ];
                // Int32.Parse throws on non-integer text, while the remaining fields go through
                // the DtmMethodsBase helpers.
                this.curveType = (DetectionDataP3Type)Int32.Parse ( OverfillingDetectionDataSplit [ 1 ] );
                this.status = (CurveDataP3.CurveStates)DtmMethodsBase.IntParse(OverfillingDetectionDataSplit[2]);
                this.overfillLimit = DtmMethodsBase.DoubleParse(OverfillingDetectionDataSplit[3]);
                // Any nonzero integer reads as overfilled; Serialize writes it back as 1 or 0.
                this.overfilled = DtmMethodsBase.IntParse(OverfillingDetectionDataSplit[4]) != 0;
                this.xScale = DtmMethodsBase.DoubleParse(OverfillingDetectionDataSplit[5]);
                this.xOffset = DtmMethodsBase.DoubleParse(OverfillingDetectionDataSplit[6]);
                this.yScale = DtmMethodsBase.DoubleParse(OverfillingDetectionDataSplit[7]);
                this.lastActualizedPoint = DtmMethodsBase.IntParse(OverfillingDetectionDataSplit[8]);
                this.anzahlWerte = DtmMethodsBase.IntParse(OverfillingDetectionDataSplit[9]);
                this.curveData = ShortArray.HexToShort ( OverfillingDetectionDataSplit [ 10 ] );
                }
            else
                {
                this.version = "1";
                this.curveType = DetectionDataP3Type.overfill;
                this.status = CurveDataP3.CurveStates.empty;
                this.overfillLimit = 0;
                this.overfilled = false;
                this.xScale = 0;
                this.xOffset = 0;
                this.yScale = 0;
                this.lastActualizedPoint = 0;
                this.anzahlWerte = 0;
                this.curveData = new short[0];
                }
            }

        public string Version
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

        public DetectionDataP3Type CurveType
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

        public CurveDataP3.CurveStates Status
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

        public short [ ] CurveData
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

        public bool Overfilled
            {
            set
                {
                this.overfilled = value;
                }
            get
                {
                return this.overfilled;
                }
            }

        public double OverfillLimit
            {
            set
                {
                this.overfillLimit = value;
                }
            get
                {
                return this.overfillLimit;
                }
            }

        public int LastActualizedPoint
            {
            set
                {
                this.lastActualizedPoint = value;
                }
            get
                {
                return this.lastActualizedPoint;
                }

            }

        /// <summary>
        /// Field order: version, type code, state code, overfillLimit, overfilled flag, xScale,
        /// xOffset, yScale, lastActualizedPoint, anzahlWerte, then the samples through
        /// ShortArray.ShortToHex; doubles use default ToString formatting.
        /// </summary>
        public string Serialize()
            {
            string szData = "";
            szData += this.version + ";";
            szData += ( (int)this.curveType ).ToString() + ";";
            szData += ( (int)this.status ).ToString() + ";";
            szData += this.overfillLimit.ToString() + ";";
            szData += ( this.overfilled ? "1" : "0" ) + ";";
            szData += this.xScale.ToString() + ";";
            szData += this.xOffset.ToString() + ";";
            szData += this.yScale.ToString() + ";";
            szData += this.lastActualizedPoint.ToString() + ";";
            szData += this.anzahlWerte.ToString() + ";";
            szData += ShortArray.ShortToHex(this.curveData) + ";";
            return szData;
            }

        /// <summary>
        /// Swaps in sToVersion only for the call to Serialize and then restores it, so the record
        /// carries the requested tag while the object keeps its own; the samples are written as
        /// they are for every version.
        /// </summary>
        public string Serialize ( string sToVersion )
            {
            string versionOld = this.version;
            short[] saveOld = this.curveData;
            this.version = sToVersion;
            string szData = this.Serialize ();
            this.version = versionOld;
            this.curveData = saveOld;
            return szData;
            }
        }
    }
