/*
 * Three record types each turn a fixed list of numeric fields into a ';'-terminated text string
 * and parse it back, writing doubles with at most three decimals and integers without decimals.
 * FalseSignalDataElementP3 holds one entry of four values and parses from an already split array
 * at a position the caller supplies. It advances that position, so a caller can read several
 * entries one after another. AdditionalInformationEchoCurveP3 and
 * AdditionalInformationEchoCurveP3Flex are flat public-field records that split a whole string
 * themselves. Each treats its last field as optional when the split yields one part fewer, and
 * returns null when even the required fields are missing.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime
    {
    public class FalseSignalDataElementP3
        {
        private int idNr;
        private double dBegin;
        private double dEnd;
        private double dAmplitude;

        public FalseSignalDataElementP3()
            {
            this.idNr = 0;
            this.dBegin = 0;
            this.dEnd = 0;
            this.dAmplitude = 0;
            }

        /// <summary>
        /// Writes IdNr, Begin, End and Amplitude in the order DeSerialize reads them; "{0:0.###}"
        /// keeps up to three decimals, so 1.23456 is written as 1.235 and 2.0 as 2, and
        /// String.Format uses the current culture's decimal separator.
        /// </summary>
        public String Serialize()
            {
            String szData = "";
            szData += String.Format ( "{0:0}", this.IdNr ) + ";";
            szData += String.Format ( "{0:0.###}", this.Begin ) + ";";
            szData += String.Format ( "{0:0.###}", this.End ) + ";";
            szData += String.Format ( "{0:0.###}", this.Amplitude ) + ";";
            return szData;
            }

        /// <summary>
        /// Reads four consecutive entries starting at index and moves index past them, so repeated
        /// calls walk through a longer split array; for an array of 7 parts and index 3 it reads
        /// parts 3 to 6 and leaves index at 7.
        /// </summary>
        public static FalseSignalDataElementP3 DeSerialize ( String [] s, ref int index )
            {
            FalseSignalDataElementP3 falseSignal = new FalseSignalDataElementP3 ();
            // With fewer than four entries left from index there is no element: null is returned
            // and index stays where it was, so a caller looping on index does not advance past
            // this point.
            if ( s.Length < 4 + index )
                return null;
            falseSignal.IdNr = DtmMethodsBase.IntParse(s[index]);
            falseSignal.Begin = DtmMethodsBase.DoubleParse(s[1 + index]);
            falseSignal.End = DtmMethodsBase.DoubleParse(s[2 + index]);
            falseSignal.Amplitude = DtmMethodsBase.DoubleParse(s[3 + index]);
            index += 4;
            return falseSignal;
            }

        public int IdNr
            {
            set
                {
                idNr = value;
                }
            get
                {
                return idNr;
                }
            }

        public double Begin
            {
            set
                {
                dBegin = value;
                }
            get
                {
                return dBegin;
                }
            }

        public double End
            {
            set
                {
                dEnd = value;
                }
            get
                {
                return dEnd;
                }
            }

        public double Amplitude
            {
            set
                {
                dAmplitude = value;
                }
            get
                {
                return dAmplitude;
                }
            }

        }

    public class AdditionalInformationEchoCurveP3
        {
        public double Referenceposition;
        public double ReferenceMaxPosition;
        public double MinAdjustment;
        public double MaxAdjustment;
        public double VesselHeight;

        public int LevelEchoId;
        public int LevelEchoStatus;
        public double FocusRangeStart;
        public double FocusRangeEnd;
        public double Distance;
        public int DistanceStatus;
        /// <summary>
        /// The only field that DeSerialize treats as optional; it gets 1.0 when the record lacks
        /// it.
        /// </summary>
        public double AddRange;

        public AdditionalInformationEchoCurveP3()
            {
            }

        /// <summary>
        /// Twelve values, each followed by ';', so the result splits into thirteen parts with an
        /// empty last one; integer fields use "{0:0}" and doubles keep up to three decimals.
        /// </summary>
        public String Serialize()
            {
            return ""
                + String.Format ( "{0:0.###}", this.Referenceposition ) + ";"
                + String.Format ( "{0:0.###}", this.ReferenceMaxPosition ) + ";"
                + String.Format ( "{0:0.###}", this.MinAdjustment ) + ";"
                + String.Format ( "{0:0.###}", this.MaxAdjustment ) + ";"
                + String.Format ( "{0:0.###}", this.VesselHeight ) + ";"
                + String.Format ( "{0:0}", this.LevelEchoId ) + ";"
                + String.Format ( "{0:0}", this.LevelEchoStatus ) + ";"
                + String.Format ( "{0:0.###}", this.FocusRangeStart ) + ";"
                + String.Format ( "{0:0.###}", this.FocusRangeEnd ) + ";"
                + String.Format ( "{0:0.###}", this.Distance ) + ";"
                + String.Format ( "{0:0}", this.DistanceStatus ) + ";"
                + String.Format ( "{0:0.###}", this.AddRange ) + ";"
                ;
            }

        /// <summary>
        /// Returns null when the split gives fewer than eleven parts; otherwise the first eleven
        /// parts are read in Serialize order, with index only moving forward.
        /// </summary>
        public static AdditionalInformationEchoCurveP3 DeSerialize ( String data )
            {
            AdditionalInformationEchoCurveP3 echoData = new AdditionalInformationEchoCurveP3 ();
            int index = 0;
            String [] echoDataSplit = data.Split (Convert.ToChar (";"));

            if ( echoDataSplit.Length < 11 )
                return null;
            echoData.Referenceposition = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.ReferenceMaxPosition = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.MinAdjustment = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.MaxAdjustment = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.VesselHeight = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.LevelEchoId = DtmMethodsBase.IntParse(echoDataSplit[index++]);
            echoData.LevelEchoStatus = DtmMethodsBase.IntParse(echoDataSplit[index++]);
            echoData.FocusRangeStart = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.FocusRangeEnd = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.Distance = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.DistanceStatus = DtmMethodsBase.IntParse(echoDataSplit[index++]);

            // The 1.0 default applies only when the split yields exactly eleven parts, that is,
            // eleven values without a trailing ';'; eleven values with a trailing ';' yield an
            // empty twelfth part, which is passed to DoubleParse instead.
            if ( echoDataSplit.Length >= 12 )
                {
                echoData.AddRange = DtmMethodsBase.DoubleParse ( echoDataSplit[index++] );
                }
            else
                {
                echoData.AddRange = 1.0;
                }
            return echoData;
            }
        }

    public class AdditionalInformationEchoCurveP3Flex
        {
        public double AbgleichMinGesamtfuellstand;
        public double AbgleichMaxGesamtfuellstand;
        public int EchoStatusGesamtfuellstand;
        public int EchoIDGesamtfuellstand;
        public double MesswertGesamtfuellstand;
        public int MesswertstatusGesamtfuellstand;
        public double FokussierbereichAnfang;
        public double FokussierbereichEnde;

        public double AbgleichMinTrennschicht;
        public double AbgleichMaxTrennschicht;
        public int EchoStatusTrennschicht;
        public int EchoIDTrennschicht;
        public double MesswertTrennschicht;
        public int MesswertstatusTrennschicht;
        public double FokussierbereichTrennschichtAnfang;
        public double FokussierbereichTrennschichtEnde;

        public double SicherheitAmSondenende;
        public double SondenLaenge;
        /// <summary>
        /// Written as 1 or 0 by Serialize and read back as true only for the value 1.
        /// </summary>
        public bool TrennschichtAktiv;
        /// <summary>
        /// The only optional field of this record; when DeSerialize finds no twentieth part it
        /// keeps the double default of 0, unlike AddRange in the sibling class, which defaults to
        /// 1.0.
        /// </summary>
        public double EndeWirksameStoersignalausblendung;

        /// <summary>
        /// Twenty values in three groups, in field order and in the order DeSerialize reads them,
        /// each followed by ';'.
        /// </summary>
        public String Serialize()
            {
            return ""
                + String.Format ( "{0:0.###}", this.AbgleichMinGesamtfuellstand ) + ";"
                + String.Format ( "{0:0.###}", this.AbgleichMaxGesamtfuellstand ) + ";"
                + String.Format ( "{0:0}", this.EchoStatusGesamtfuellstand ) + ";"
                + String.Format ( "{0:0}", this.EchoIDGesamtfuellstand ) + ";"
                + String.Format ( "{0:0.###}", this.MesswertGesamtfuellstand ) + ";"
                + String.Format ( "{0:0}", this.MesswertstatusGesamtfuellstand ) + ";"
                + String.Format ( "{0:0.###}", this.FokussierbereichAnfang ) + ";"
                + String.Format ( "{0:0.###}", this.FokussierbereichEnde ) + ";"
                + String.Format ( "{0:0.###}", this.AbgleichMinTrennschicht ) + ";"
                + String.Format ( "{0:0.###}", this.AbgleichMaxTrennschicht ) + ";"
                + String.Format ( "{0:0}", this.EchoStatusTrennschicht ) + ";"
                + String.Format ( "{0:0}", this.EchoIDTrennschicht ) + ";"
                + String.Format ( "{0:0.###}", this.MesswertTrennschicht ) + ";"
                + String.Format ( "{0:0}", this.MesswertstatusTrennschicht ) + ";"
                + String.Format ( "{0:0.###}", this.FokussierbereichTrennschichtAnfang ) + ";"
                + String.Format ( "{0:0.###}", this.FokussierbereichTrennschichtEnde ) + ";"
                + String.Format ( "{0:0.###}", this.SicherheitAmSondenende ) + ";"
                + String.Format ( "{0:0.###}", this.SondenLaenge ) + ";"
                + String.Format ( "{0:0}", this.TrennschichtAktiv ? 1 : 0 ) + ";"
                + String.Format ( "{0:0.###}", this.EndeWirksameStoersignalausblendung ) + ";"
                ;
            }

        /// <summary>
        /// Needs at least nineteen parts, the number of required fields; fewer gives null, and how
        /// each part is parsed is left to DtmMethodsBase.IntParse and DoubleParse.
        /// </summary>
        public static AdditionalInformationEchoCurveP3Flex DeSerialize ( String data )
            {
            AdditionalInformationEchoCurveP3Flex echoData = new AdditionalInformationEchoCurveP3Flex ();
            int index = 0;
            String [] echoDataSplit = data.Split ( Convert.ToChar ( ";" ) );

            if ( echoDataSplit.Length < 19 )
                return null;
            echoData.AbgleichMinGesamtfuellstand = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.AbgleichMaxGesamtfuellstand = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.EchoStatusGesamtfuellstand = DtmMethodsBase.IntParse(echoDataSplit[index++]);
            echoData.EchoIDGesamtfuellstand = DtmMethodsBase.IntParse(echoDataSplit[index++]);
            echoData.MesswertGesamtfuellstand = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.MesswertstatusGesamtfuellstand = DtmMethodsBase.IntParse(echoDataSplit[index++]);
            echoData.FokussierbereichAnfang = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.FokussierbereichEnde = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);

            echoData.AbgleichMinTrennschicht = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.AbgleichMaxTrennschicht = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.EchoStatusTrennschicht = DtmMethodsBase.IntParse(echoDataSplit[index++]);
            echoData.EchoIDTrennschicht = DtmMethodsBase.IntParse(echoDataSplit[index++]);
            echoData.MesswertTrennschicht = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.MesswertstatusTrennschicht = DtmMethodsBase.IntParse(echoDataSplit[index++]);
            echoData.FokussierbereichTrennschichtAnfang = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.FokussierbereichTrennschichtEnde = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);

            echoData.SicherheitAmSondenende = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            echoData.SondenLaenge = DtmMethodsBase.DoubleParse(echoDataSplit[index++]);
            // Any integer other than 1, such as 2 or -1, reads as false.
            echoData.TrennschichtAktiv = DtmMethodsBase.IntParse(echoDataSplit[index++]) == 1;

            // As with AddRange, a trailing ';' after nineteen values yields an empty twentieth
            // part that goes to DoubleParse rather than leaving the default.
            if ( echoDataSplit.Length >= 20 )
                {
                echoData.EndeWirksameStoersignalausblendung = DtmMethodsBase.DoubleParse ( echoDataSplit[index++] );
                }
            return echoData;
            }
        }
    }
