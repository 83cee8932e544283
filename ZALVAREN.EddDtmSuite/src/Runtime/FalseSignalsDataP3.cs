/*
 * Holds a list of false-signal entries with a version tag and a state, and writes or reads them as
 * one ';'-separated record: version, count and state, then four fields per entry produced by
 * FalseSignalDataElementP3. The count in the header drives both loops, while the array may be
 * shorter than the count or contain null entries.
 */
using System;
namespace ZALVAREN.EddDtmSuite.Runtime
    {
    public class FalseSignalsDataP3
        {
        /// <summary>
        /// Separate from CurveDataP3.CurveStates; adds Unchanged with code 3.
        /// </summary>
        public enum CurveStates:int
            {
            empty = 0,
            valid = 1,
            error = 2,
            Unchanged = 3
            }

        private int iFalseSignalsCount;
        private string sVersion;
        private CurveStates status; // Status empty bzw Flag korrekt gelesen
        private FalseSignalDataElementP3 [] falseSignalDataP3;

        public FalseSignalsDataP3()
            {
            this.sVersion = "1";
            this.iFalseSignalsCount = 0;
            this.status = CurveStates.empty;
            this.falseSignalDataP3 = new FalseSignalDataElementP3[0];
            }

        public String Version
            {
            set
                {
                this.sVersion = value;
                }
            get
                {
                return this.sVersion;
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

        public Int32 FalseSignalsCount
            {
            set
                {
                this.iFalseSignalsCount = value;
                }
            get
                {
                return this.iFalseSignalsCount;
                }
            }

        public FalseSignalDataElementP3 [] FalseSignalDataP3
            {
            set
                {
                this.falseSignalDataP3 = value;
                }
            get
                {
                return this.falseSignalDataP3;
                }
            }

        // Serialisierung der P3 FalseSignal Daten
        public String Serialize()
            {
            // Any state other than valid forces the count to 0, both in the output and in the
            // stored field, so such a record carries only its three header values.
            if ( this.status != CurveStates.valid )
                this.iFalseSignalsCount = 0;
            String szData = "";
            szData += this.sVersion + ";";
            szData += this.iFalseSignalsCount.ToString () + ";";
            szData += ((int) this.status).ToString () + ";";
            // Entries past the end of the array, or null entries, are skipped, so the header count
            // can exceed the number of entries actually written.
            for ( int i = 0; i < this.iFalseSignalsCount; i++ )
                {
                if ( i < this.falseSignalDataP3.Length && this.falseSignalDataP3[i] != null )
                    szData += this.falseSignalDataP3[i].Serialize ();
                }
            return szData;
            }

        // DeSerialisierung der P3 FalseSignal Daten
        public static FalseSignalsDataP3 DeSerialize ( String data )
            {
            FalseSignalsDataP3 falseSignalsData = new FalseSignalsDataP3 ();
            String [] fsDataSplit = data.Split (Convert.ToChar (";"));

            if ( fsDataSplit.Length < 3 )
                return null;
            falseSignalsData.Version = fsDataSplit[0];
            // Int32.Parse throws on non-numeric count or state text.
            falseSignalsData.iFalseSignalsCount = Int32.Parse (fsDataSplit[1]);
            falseSignalsData.Status = (CurveStates) Int32.Parse (fsDataSplit[2]);
            falseSignalsData.FalseSignalDataP3 = new FalseSignalDataElementP3[falseSignalsData.FalseSignalsCount];

            int n = 3;
            // Each element call advances n by four, so for a header count of 2 the entries are
            // read from parts 3 to 6 and 7 to 10; when parts run out, the remaining slots stay
            // null.
            for ( int i = 0; i < falseSignalsData.iFalseSignalsCount; i++ )
                {
                if ( n < fsDataSplit.Length )
                    {
                    FalseSignalDataElementP3 falseSignal = FalseSignalDataElementP3.DeSerialize (fsDataSplit,
                                                                            ref n);
                    falseSignalsData.falseSignalDataP3[i] = falseSignal;
                    }
                }
            return falseSignalsData;
            }
        }
    }
