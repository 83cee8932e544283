/*
 * Holds one stored echo record as a fixed array of string-encoded items, indexed by the
 * EchoShotItems enum, together with the sensor and file metadata that go with a record file.
 * Values enter an EchoShotItem through its Data setter or as raw strings. A whole record goes out
 * either as '#'-separated text through Serialize or as XML through SerializeXml, and comes back
 * through DeSerialize or DeSerializeXml. GetItemData turns a slot back into a typed object on
 * demand and returns a per-item default when the slot is empty. EchoSensorInfo takes the dB and
 * voltage limits from stored strings when the file version is at least 2; otherwise it derives
 * them from the device type number, and EchoFileInfo carries a creation date and a length-capped
 * comment.
 */
using System;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Xml.Serialization;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Enthaelt einen einzelnen Datensatz einer Datenbankdatei
    /// </summary>
    public class EchoShot
    {
        /// <summary>
        /// Record time as a double; DateStr converts it through OsSpecificMethods.FromOADate, and
        /// it is the first field that Serialize writes and DeSerialize reads.
        /// </summary>
        private double date;
        /// <summary>
        /// Neither Serialize nor DeSerialize handles this value; only the XML form carries it, as
        /// an attribute.
        /// </summary>
        private int index;

        /// <summary>
        /// Enumerator aller Listenelemente des Datensatzes
        /// </summary>
        public enum EchoShotItems
        {
            /// <summary>
            /// Each member's numeric value is both its slot in Items and, plus one, its field
            /// position in the '#'-separated text, so stored records depend on this order; moving
            /// or inserting a member shifts every later field of existing data.
            /// </summary>
            Echokurve = 0,	// auch Rohwerte-Kurve mit DCS
            Echos,     // Array der Datenstruktur EchodatenType
            Rohwertkurve,
            Stoerechokurve,
            Stoerechos,
            Distanz, // double
            Dist_Status, // int
            Echo_vermessen, // int
            MB_Ende, // double
            ST_Ende, // double
            St_Steigung_a, // double
            St_Steigung_e, // double
            log_Echokurve,  // auch Rohwerte-Kurve mit DCS
            Echos_vermessen_id, // int
            B_Leerprofil,
            AufzeichnungsRaster, // double
            Distanz_2, // double
            Dist_Status_2, // int
            Echo_vermessen_2, // int
            Echos_vermessen_2_id, // int
            // Datenstrukturen für P3
            DetectionCurveP3,
            EchoCurveP3,
            RawCurveP3,
            EchosP3,
            FalseSignalCurveP3,
            VesselHeight_MeasureEnd, // double
            FalseSignalsP3,
            AdditionalInformationEchoCurve,
            EchoCurveComparisonP3,
            OverfillingDetectionDataP3,
            Percent,
            AbgleichInfoP2,  // double
            RawCurveP3Volt,
            BaselineCurveP3Volt,
            DifferenceBaselineCurveP3Volt,
            DetectionCurveDataFlexP3,
            AdditionalInformationEchoCurveFlexP3,
            /// <summary>
            /// With the members above, last equals 37, which sizes Items and bounds the loops in
            /// Serialize and DeSerialize.
            /// </summary>
            last, // !! Nicht nach last einfügen !!
        }

        /// <summary>
        /// These four public fields are carried only by the XML form, because Serialize writes just
        /// the date and the items; MB_Start keeps -1.1 unless something assigns it.
        /// </summary>
        public double MB_Start = -1.1;
        public double Min_Abgleich;
        public double Max_Abgleich;
        public bool Error;
        /// <summary>
        /// Makes XmlSerializer write each array element as an EchoShotItem, whose ItemType and
        /// SerializedData become XML attributes.
        /// </summary>
        [XmlArrayItem(typeof(EchoShotItem))]
        public EchoShotItem[] Items;

        public EchoShot()
        {
            // One slot per item, all null at first; a null slot serializes as an empty field, and
            // GetItemData answers it with that item's default.
            Items = new EchoShotItem[(int)EchoShotItems.last];
        }

        /// <summary>
        /// Datum- / Uhrzeitwert
        /// </summary>
        [XmlAttribute]
        public double DateValue
        {
            get
            {
                return date;
            }
            set
            {
                date = value;
            }
        }

        /// <summary>
        /// Datums- / Uhrzeitstring
        /// </summary>
        [XmlIgnore]
        public string DateStr
        {
            get
            {
                string s = "";
                try
                {
                    // Any exception raised by the conversion is caught and its message is returned
                    // in place of a date text, so reading DateStr does not throw.
                    s = OsSpecificMethods.FromOADate(date).ToString();
                }
                catch (Exception ex)
                {
                    s = ex.Message;
                }
                return s;
            }
        }

        /// <summary>
        /// Laufende Indexnummer
        /// </summary>
        [XmlAttribute]
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        /// <summary>
        /// Gets the used data from the specified enumerated element via cast to correct data type
        /// </summary>
        /// <param name="ItemNr">Enumerator identifying a specified item</param>
        /// <returns>Requested Item data as object, null if item was not found</returns>
        public object GetItemData(int ItemNr)
        {
            // ItemNr must lie between 0 and 36, because the array access throws for any other
            // value; the decoder is chosen by the stored item's type, while the fallback default
            // further down is chosen by ItemNr.
            object item = null;
            EchoShotItem esi = Items[ItemNr];

            if (esi != null)
            {
                string s = esi.SerializedData;
                // usAppl is passed to the EchoKurveData constructors and comes from the
                // AufzeichnungsRaster slot through a recursive call, which ends because a request
                // for the raster itself skips this block. The extra check on the raw slot is
                // needed because the recursive call returns 0.0 for a missing raster, which must
                // not replace the default of 1. Example: a raster of "2.5" gives usAppl 2 because
                // the cast truncates, and no raster leaves 1.
                int usAppl = 1; // Default value for Non-Echocurve Data

                if (ItemNr != (int)EchoShotItems.AufzeichnungsRaster)
                {
                    object o = GetItemData((int)EchoShotItems.AufzeichnungsRaster);
                    if (o != null && Items[(int)EchoShotItems.AufzeichnungsRaster] != null && !String.IsNullOrEmpty(Items[(int)EchoShotItems.AufzeichnungsRaster].SerializedData))
                    {
                        usAppl = (int)(double)o;
                    }
                }

                // An empty string skips decoding and falls through to the defaults below; an item
                // type without a case also leaves item null.
                if (s != "")
                {
                    // DeSerialize creates each item with the type of its own slot, so there this
                    // type and ItemNr agree.
                    switch (esi.ItemType)
                    {
                        case EchoShotItems.Stoerechokurve: //--  FormstorageShot
                        case EchoShotItems.B_Leerprofil:
                            // Störecho curves and B_Leerprofil always pass 1 instead of the raster
                            // value.
                            item = new EchoKurveData(s, 1);
                            break;
                        case EchoShotItems.Echokurve: //-- Echokurveform. FormstorageShot
                        case EchoShotItems.Rohwertkurve:
                            item = new EchoKurveData(s, usAppl);
                            break;
                        case EchoShotItems.log_Echokurve: 	//-- log. Echokurvenform.	FormstorageShot
                            item = new EchoKurveData(s, usAppl, EchoKurveData.CurveTypes.logechokurve);
                            break;
                        case EchoShotItems.Echos: //-- Echoliste  FormstorageShot
                        case EchoShotItems.Stoerechos:// Echoliste
                            item = EchodatenType.DeSerialize(s);
                            break;
                        case EchoShotItems.Distanz://Messwert 		FormstorageShot
                        case EchoShotItems.MB_Ende://Messbereichsende	FormstorageShot
                        case EchoShotItems.ST_Ende://Messbereichsende	FormstorageShot
                        case EchoShotItems.St_Steigung_a://SteigungsMess a	FormstorageShot
                        case EchoShotItems.St_Steigung_e://SteigungsMess a	FormstorageShot
                        case EchoShotItems.AufzeichnungsRaster://Aufzeichnungsraster	FormstorageShot
                        case EchoShotItems.Distanz_2: //Messwert 2		FormstorageShot
                        case EchoShotItems.VesselHeight_MeasureEnd:
                        case EchoShotItems.Percent: // Messung erst möglich wenn unterste Mindestdistanzlinie übertroffen
                            // These items are parsed with DtmMethodsBase.DoubleParse and returned
                            // boxed as double.
                            item = DtmMethodsBase.DoubleParse(s);
                            break;
                        case EchoShotItems.Dist_Status:     //FormstorageShot
                        case EchoShotItems.Echo_vermessen:
                        case EchoShotItems.Echos_vermessen_id:
                        case EchoShotItems.Dist_Status_2:     //FormstorageShot
                        case EchoShotItems.Echo_vermessen_2:
                        case EchoShotItems.Echos_vermessen_2_id:
                            if (s == "")
                                s = "0";
                            // Status and id items are parsed as double and then truncated to int,
                            // so "3.0" gives 3 and "2.9" gives 2.
                            item = (int)DtmMethodsBase.DoubleParse(s);
                            break;
                        case EchoShotItems.DetectionCurveP3:
                        case EchoShotItems.EchoCurveP3:
                        case EchoShotItems.RawCurveP3:
                        case EchoShotItems.FalseSignalCurveP3:
                        case EchoShotItems.EchoCurveComparisonP3:
                        case EchoShotItems.RawCurveP3Volt:
                        case EchoShotItems.BaselineCurveP3Volt:
                        case EchoShotItems.DifferenceBaselineCurveP3Volt:
                            // Every P3 curve kind shares CurveDataP3 and differs only by the slot
                            // it occupies.
                            item = new CurveDataP3(s);
                            break;
                        case EchoShotItems.EchosP3:
                            item = EchosDataP3.DeSerialize(s);
                            break;
                        case EchoShotItems.FalseSignalsP3:
                            item = FalseSignalsDataP3.DeSerialize(s);
                            break;
                        case EchoShotItems.AdditionalInformationEchoCurve:
                            item = AdditionalInformationEchoCurveP3.DeSerialize(s);
                            break;
                        case EchoShotItems.OverfillingDetectionDataP3:
                            item = new OverfillingDetectionDataP3(s);
                            break;
                        case EchoShotItems.DetectionCurveDataFlexP3:
                            item = new DetectionCurveDataFlexP3(s);
                            break;
                        case EchoShotItems.AdditionalInformationEchoCurveFlexP3:
                            item = AdditionalInformationEchoCurveP3Flex.DeSerialize(s);
                            break;
                        case EchoShotItems.AbgleichInfoP2:
                            item = AbgleichInformationen.DeSerialize(s);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Defaults apply when the slot is null, its string is empty, or decoding returned
            // null. The double items give 0.0 and Percent gives NaN, Dist_Status and Dist_Status_2
            // give 1, the other int items give 0, and every curve, echo list and P3 or P2
            // structure gives null, so callers must check those for null. The boxed types match
            // the decoded ones, so unboxing a double item as int or the reverse throws
            // InvalidCastException.
            if (item == null)
            {
                switch ((EchoShotItems)ItemNr)
                {
                    case EchoShotItems.Stoerechokurve: //--  FormstorageShot
                    case EchoShotItems.B_Leerprofil:
                        item = null;
                        break;
                    case EchoShotItems.Echokurve: //-- Echokurveform. FormstorageShot
                    case EchoShotItems.Rohwertkurve:
                    case EchoShotItems.log_Echokurve: 	//-- log. Echokurvenform.	FormstorageShot
                        item = null;
                        break;
                    case EchoShotItems.Echos: //-- Echoliste  FormstorageShot
                    case EchoShotItems.Stoerechos:// Echoliste
                        item = null;
                        break;
                    case EchoShotItems.Distanz://Messwert 		FormstorageShot
                    case EchoShotItems.MB_Ende://Messbereichsende	FormstorageShot
                    case EchoShotItems.ST_Ende://Messbereichsende	FormstorageShot
                    case EchoShotItems.St_Steigung_a://SteigungsMess a	FormstorageShot
                    case EchoShotItems.St_Steigung_e://SteigungsMess a	FormstorageShot
                    case EchoShotItems.AufzeichnungsRaster://Aufzeichnungsraster	FormstorageShot
                    case EchoShotItems.Distanz_2: //Messwert 2		FormstorageShot
                    case EchoShotItems.VesselHeight_MeasureEnd:
                        item = 0d;
                        break;
                    case EchoShotItems.Percent: // Messung erst möglich wenn unterste Mindestdistanzlinie übertroffen
                        item = Double.NaN;
                        break;
                    case EchoShotItems.Echo_vermessen: //FormstorageShot
                    case EchoShotItems.Echos_vermessen_id:
                    case EchoShotItems.Echo_vermessen_2:
                    case EchoShotItems.Echos_vermessen_2_id:
                        item = 0;
                        break;
                    case EchoShotItems.Dist_Status:     //FormstorageShot
                    case EchoShotItems.Dist_Status_2:     //FormstorageShot
                        item = 1;
                        break;

                    //Datenstrukturen für P3
                    case EchoShotItems.DetectionCurveP3:
                    case EchoShotItems.EchoCurveP3:
                    case EchoShotItems.RawCurveP3:
                    case EchoShotItems.EchosP3:
                    case EchoShotItems.FalseSignalCurveP3:
                    case EchoShotItems.FalseSignalsP3:
                    case EchoShotItems.AdditionalInformationEchoCurve:
                    case EchoShotItems.EchoCurveComparisonP3:
                    case EchoShotItems.OverfillingDetectionDataP3:
                    case EchoShotItems.RawCurveP3Volt:
                    case EchoShotItems.BaselineCurveP3Volt:
                    case EchoShotItems.DifferenceBaselineCurveP3Volt:
                    case EchoShotItems.DetectionCurveDataFlexP3:
                    case EchoShotItems.AdditionalInformationEchoCurveFlexP3:
                        item = null;
                        break;
                    case EchoShotItems.AbgleichInfoP2:
                        item = null;
                        break;
                    default:
                        item = null;
                        break;
                }
            }

            return item;
        }

        /// <summary>
        /// Serialisiert den Speicherdatensatz-Datensatz zu einem XML-String und gibt diesen zurück.
        /// </summary>
        /// <returns>Serialisierter Datensatz</returns>
        public String SerializeXml()
        {
            XmlSerializer serializer;
            // XmlSerializer writes public fields and public read-write properties; DateStr and
            // EchoShotItem.Data are excluded by XmlIgnore.
            serializer = new XmlSerializer(typeof(EchoShot));
            StringWriter sw = new StringWriter();
            serializer.Serialize(sw, this);
            return sw.ToString();
        }

        /// <summary>
        /// De-serialisiert einen XML-String und erzeugt einen Speicherdatensatz-Datensatz.
        /// </summary>
        /// <returns>Serialisierter Datensatz</returns>
        public static EchoShot DeSerializeXml(String content)
        {
            XmlSerializer _serializer;
            _serializer = new XmlSerializer(typeof(EchoShot));
            // Malformed XML makes XmlSerializer.Deserialize throw InvalidOperationException
            // instead of returning null.
            StringReader sr = new StringReader(content);
            return (EchoShot)_serializer.Deserialize(sr);
        }

        /// <summary>
        /// Serialisiert den aktuellen Datensatz und gibt ihn als String zurück
        /// </summary>
        /// <returns>Serialisierter Echoshot</returns>
        public String Serialize()
        {
            // The result is the date followed by one field per item in enum order, each closed by
            // '#', so a record has 38 fields and a trailing separator. An item string that
            // contains '#' would shift every later field when read back, so item encodings must
            // not contain it.
            String sShotComplete = date.ToString() + "#";

            for (int i = 0; i < (int)EchoShotItems.last; i++)
            {
                if (Items[i] == null)
                {
                    sShotComplete += "#";
                }
                else
                {
                    sShotComplete += Items[i].SerializedData + "#";
                }
            }

            return sShotComplete;
        }

        /// <summary>
        /// De-Serialisiert einen String und schreibt den Inhalt in den aktuellen Datensatz
        /// </summary>
        /// <param name="sShot">String mit 	serialisiertem Datensatz</param>
        /// <returns>true, falls Operation erfolgreich abgeschlossen</returns>
        public bool DeSerialize(String sShot, params EchoShotItems[] esiToLoad)
        {
            // An empty esiToLoad, the default for a params argument, loads every item; otherwise
            // only the listed slots are replaced and all others keep their current contents.
            EchoShotItems[] loadItems = esiToLoad;

            if (sShot == null)
                return false;
            if (sShot == "")
                return false;

            // A string from Serialize splits into 39 parts: the date, 37 items and an empty tail
            // after the last '#'.
            String[] s = sShot.Split('#');

            date = DtmMethodsBase.DoubleParse(s[0]);

            for (int i = 0; i < (int)EchoShotItems.last; i++)
            {
                if ((loadItems.Count() == 0) || (loadItems.Contains((EchoShotItems)i)))
                {
                    // A string with fewer fields leaves the remaining slots untouched, null on a
                    // fresh EchoShot, so GetItemData returns their defaults. Example: "d#x#y"
                    // splits into 3 parts and fills only Echokurve and Echos.
                    if (i + 1 < s.Length)
                    {
                        EchoShotItem a = new EchoShotItem((EchoShotItems)i, s[i + 1]);
                        Items[i] = a;
                    }
                }
            }

            // Any non-null, non-empty input ends here with true; the result does not say whether
            // each field was readable.
            return true;
        }
    }

    /// <summary>
    /// Structs alle Typen von Listenelementen der Echoshot-Klasse
    /// </summary>
    public class EchoShotItem
    {
        /// <summary>
        /// The type selects both the decoder in GetItemData and the encoder in the Data setter, so
        /// it has to match the slot that holds the item.
        /// </summary>
        private EchoShot.EchoShotItems itemType;
        private String serializedData;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor and fills both attributes afterwards.
        /// </summary>
        public EchoShotItem()
        {
            serializedData = "";
            itemType = EchoShot.EchoShotItems.Echokurve;
        }

        public EchoShotItem(EchoShot.EchoShotItems itemType)
        {
            this.itemType = itemType;
            serializedData = "";
        }

        public EchoShotItem(EchoShot.EchoShotItems itemType, String stringData)
        {
            this.itemType = itemType;
            this.serializedData = stringData;
        }

        [XmlAttribute]
        public EchoShot.EchoShotItems ItemType
        {
            get
            {
                return itemType;
            }
            set
            {
                itemType = value;
            }
        }

        [XmlAttribute]
        public String SerializedData
        {
            get
            {
                return serializedData;
            }
            set
            {
                serializedData = value;
            }
        }

        [XmlIgnore]
        public object Data
        {
            set
            {
                // The Data setter has no getter and encodes value according to the current
                // ItemType, so ItemType must be set first. Curve and structure types call their
                // own Serialize, so value must be of that type; a mismatch makes the as-cast null
                // and the call throws NullReferenceException. All other items, numbers, status
                // values and echo lists alike, are stored through ToString, and a null value
                // throws there as well.
                switch (itemType)
                {
                    case EchoShot.EchoShotItems.Echokurve:
                    case EchoShot.EchoShotItems.Rohwertkurve:
                    case EchoShot.EchoShotItems.Stoerechokurve:
                    case EchoShot.EchoShotItems.log_Echokurve:
                    case EchoShot.EchoShotItems.B_Leerprofil:
                        serializedData = (value as EchoKurveData).Serialize();
                        break;
                    case EchoShot.EchoShotItems.DetectionCurveP3:
                    case EchoShot.EchoShotItems.EchoCurveP3:
                    case EchoShot.EchoShotItems.RawCurveP3:
                    case EchoShot.EchoShotItems.FalseSignalCurveP3:
                    case EchoShot.EchoShotItems.EchoCurveComparisonP3:
                    case EchoShot.EchoShotItems.RawCurveP3Volt:
                    case EchoShot.EchoShotItems.BaselineCurveP3Volt:
                    case EchoShot.EchoShotItems.DifferenceBaselineCurveP3Volt:
                        serializedData = (value as CurveDataP3).Serialize();
                        break;
                    case EchoShot.EchoShotItems.OverfillingDetectionDataP3:
                        serializedData = (value as OverfillingDetectionDataP3).Serialize();
                        break;
                    case EchoShot.EchoShotItems.AbgleichInfoP2:
                        serializedData = (value as AbgleichInformationen).Serialize();
                        break;
                    default:
                        serializedData = value.ToString();
                        break;
                }
            }
        }
    }

    //##############################################################

    //##############################################################

    /// <summary>
    /// Enthält Basisinformationen eines EchoSensorInfo-Objektes
    /// </summary>
    public class EchoSensorInfo
    {
        /// <summary>
        /// All sensor values are kept as strings; only max_dB, min_mV and max_mV are parsed, on
        /// demand, by MaxDb, MinVolt and MaxVolt.
        /// </summary>
        private string tag;
        private string serialNumber;
        private string deviceName;
        private string deviceTypeNo;
        private string sensorMeasType;
        private string min_abgleich;
        private string max_abgleich;
        private string messgroesse;
        private string spg_offset;
        private string dtmVersion; // Version of DTM hat generate file

        private string max_dB;
        private string min_mV;
        private string max_mV;

        private string deviceVersion;

        /// <summary>
        /// Only from version 2 upward are the stored Max_dB, Min_mV and Max_mV used; below 2 the
        /// limits come from the device type number.
        /// </summary>
        private int iVersion;        // file version

        public EchoSensorInfo()
        {
            tag = String.Empty;
            serialNumber = String.Empty;
            deviceName = String.Empty;
            deviceTypeNo = String.Empty;
            sensorMeasType = String.Empty;
            messgroesse = String.Empty;
            // This is the only field with a non-empty default, and it keeps "1.02" unless
            // Spg_offset is set.
            spg_offset = "1.02";
            min_abgleich = String.Empty;
            max_abgleich = String.Empty;
            dtmVersion = String.Empty;
            max_dB = String.Empty;
            min_mV = String.Empty;
            max_mV = String.Empty;
            deviceVersion = String.Empty;
            iVersion = 0;
        }

        public String DeviceType()
        {
            // Each helper parses deviceTypeNo afresh with ZalvarenSubDeviceId, so its result
            // follows any later change to DeviceTypeNo.
            ZalvarenSubDeviceId dId = new ZalvarenSubDeviceId(deviceTypeNo);
            return dId.DeviceTypeNo;
        }

        public bool IsFlex()
        {
            // IsFlex and IsPuls apply the same test; IsFlex67 additionally requires type "67", and
            // IsFlexP3 additionally requires platform "P3".
            ZalvarenSubDeviceId dId = new ZalvarenSubDeviceId(deviceTypeNo);
            return (dId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls);
        }

        public bool IsFlex67()
        {
            ZalvarenSubDeviceId dId = new ZalvarenSubDeviceId(deviceTypeNo);
            return ((dId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls) && (dId.DeviceTypeNo == "67"));
        }

        /// <summary>
        /// returns if Flex sensor is P3 variant
        /// </summary>
        /// <returns>true, if Flex Sensor P3</returns>
        public bool IsFlexP3()
        {
            ZalvarenSubDeviceId dId = new ZalvarenSubDeviceId(deviceTypeNo);
            return (dId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls && dId.Plattform == "P3");
        }

        public bool IsPuls()
        {
            ZalvarenSubDeviceId dId = new ZalvarenSubDeviceId(deviceTypeNo);
            return (dId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls);
        }
        public bool IsFmcw()
        {
            ZalvarenSubDeviceId dId = new ZalvarenSubDeviceId(deviceTypeNo);
            return (dId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw);
        }

        public bool IsSon()
        {
            ZalvarenSubDeviceId dId = new ZalvarenSubDeviceId(DeviceTypeNo);
            return (dId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son);
        }

        public double MaxDb
        {
            get
            {
                // The stored value wins whenever the version is at least 2 and Max_dB is not
                // empty.
                if (iVersion >= 2)
                {
                    if (Max_dB != String.Empty)
                    {
                        return DtmMethodsBase.DoubleParse(Max_dB);
                    }
                }

                // The fallback stays 120 when the type number is null or the measuring type is
                // none of the three below. For son, types 64 to 66 give 180 and all others 150;
                // for puls, types 61, 62, 63, 67 and 68 give 150 and all others 120; fmcw always
                // gives 150. Example: version 1 with puls type "67" gives 150.0.
                double dReturnVal = 120.0;
                ZalvarenSubDeviceId dId = new ZalvarenSubDeviceId(deviceTypeNo);

                if (dId.DeviceTypeNo != null)
                {
                    int index;
                    if (dId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
                    {
                        index = DtmMethodsBase.IntParse(dId.DeviceTypeNo);
                        if (index == 64 || index == 65 || index == 66)
                        {
                            dReturnVal = 180.0;
                        }
                        else
                        {
                            dReturnVal = 150.0;
                        }
                    }

                    if (dId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
                    {
                        index = DtmMethodsBase.IntParse(dId.DeviceTypeNo);
                        if (index == 61 || index == 62 || index == 63 || 
                            index == 67 || index == 68)
                        {
                            dReturnVal = 150.0;
                        }
                        else
                        {
                            dReturnVal = 120.0;
                        }
                    }
                    if (dId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw)
                    {
                        dReturnVal = 150.0;
                    }
                }

                return dReturnVal;
            }
        }

        public double MinVolt
        {
            get
            {
                if (iVersion >= 2)
                {
                    if (min_mV != String.Empty)
                    {
                        // Stored limits are in millivolts and are returned in volts, so a stored
                        // "-800" gives -0.8.
                        return DtmMethodsBase.DoubleParse(min_mV) / 1000.0;
                    }
                }

                ZalvarenSubDeviceId dId = new ZalvarenSubDeviceId(deviceTypeNo);

                if (dId.DeviceTypeNo != null)
                {
                    // Type numbers starting with "5" fall back to -1.0 V, and every other or null
                    // type to -0.8 V.
                    if (dId.DeviceTypeNo.StartsWith("5"))
                    {
                        return -1.0;
                    }
                    else
                    {
                        return -0.8;
                    }
                }
                else
                {
                    return -0.8;
                }
            }
        }

        public double MaxVolt
        {
            get
            {
                if (iVersion >= 2)
                {
                    if (max_mV != String.Empty)
                    {
                        return DtmMethodsBase.DoubleParse(max_mV) / 1000.0;
                    }
                }

                ZalvarenSubDeviceId dId = new ZalvarenSubDeviceId(deviceTypeNo);

                if (dId.DeviceTypeNo != null)
                {
                    // This follows the same rule as MinVolt, with 2.0 V for "5" types and 1.6 V
                    // otherwise; a stored "1600" mV would also give 1.6.
                    if (dId.DeviceTypeNo.StartsWith("5"))
                    {
                        return 2.0;
                    }
                    else
                    {
                        return 1.6;
                    }
                }
                else
                {
                    return 1.6;
                }
            }
        }

        public bool HasValidVesselHeightAddRange
        {
            get
            {
                //Firmware-Version prüfen
                if (deviceVersion == String.Empty)
                    return false;

                // The firmware text is split at '.' and '/', and texts over 15 characters or with
                // fewer than 2 or more than 4 parts are rejected. The result is true from 4.4
                // upward: "4.4.1" and "4/10" give true, "4.3" gives false, and "5.0" gives true.
                String[] version = deviceVersion.Split(new char[] { '.', '/' });
                if (deviceVersion.Length > 15 || version.Length < 2 || version.Length > 4)
                {
                    return false;
                }

                int firmwareVersionMain = DtmMethodsBase.IntParse(version[0]);
                int firmwareVersionSub = DtmMethodsBase.IntParse(version[1]);
                if ((firmwareVersionMain > 4) || (firmwareVersionMain == 4 && firmwareVersionSub >= 4))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// MaxDb, MinVolt and MaxVolt read this version to choose between stored and derived
        /// limits.
        /// </summary>
        public int Version
        {
            get
            {
                return iVersion;
            }
            set
            {
                iVersion = value;
            }
        }

        public String Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public String SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        public String DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        public String DeviceTypeNo
        {
            get { return deviceTypeNo; }
            set { deviceTypeNo = value; }
        }

        public String SensorMeasType
        {
            get { return sensorMeasType; }
            set { sensorMeasType = value; }
        }

        public String Min_abgleich
        {
            get { return min_abgleich; }
            set { min_abgleich = value; }
        }

        public String Max_abgleich
        {
            get { return max_abgleich; }
            set { max_abgleich = value; }
        }

        public String Messgroesse
        {
            get { return messgroesse; }
            set { messgroesse = value; }
        }

        public String Spg_offset
        {
            get { return spg_offset; }
            set { spg_offset = value; }
        }

        public String DtmVersion
        {
            get { return dtmVersion; }
            set { dtmVersion = value; }
        }

        public String Max_dB
        {
            get { return max_dB; }
            set { max_dB = value; }
        }

        public String Min_mV
        {
            get { return min_mV; }
            set { min_mV = value; }
        }

        public String Max_mV
        {
            get { return max_mV; }
            set { max_mV = value; }
        }

        public String DeviceVersion
        {
            get { return deviceVersion; }
            set { deviceVersion = value; }
        }
    }

    public class EchoFileInfo
    {
        public string DateStr;
        public double Date;
        private string comment;
        private bool bCurveFromEchoCurveStorage;

        public EchoFileInfo()
        {
            try
            {
                // The creation time comes from the current clock; if the conversion throws, 1.0 is
                // stored instead.
                Date = OsSpecificMethods.ToOADate(System.DateTime.Now);
            }
            catch
            {
                Date = 1.0;
            }
            // Assigned through the property, so the same length cap applies here as everywhere
            // else.
            Comment = "";
            // Although the staticFileInfo field is declared below the constructor, it is a normal
            // instance field and is already usable here.
            staticFileInfo = "";
            bCurveFromEchoCurveStorage = false;
        }


        /// <summary>
        /// Das staticFileInfo Feld liefert näheren Aufschluss über
        /// den Inhalt des EchoCurveStorage bzw. den DTM Export
        /// </summary>
        private string staticFileInfo; 
        public string StaticFileInfo
        {
            get
            {
                return staticFileInfo;
            }
            set
            {
                staticFileInfo = value;
            }
        }

        /// <summary>
        /// This is the cap enforced by the Comment setter: a 1200-character text is cut to its
        /// first 1000 characters, and shorter text is kept unchanged.
        /// </summary>
        private int commentLength = 1000;

        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                // The setter reads value.Length first, so assigning null throws
                // NullReferenceException.
                if (value.Length > commentLength)
                {
                    value = value.Substring(0, commentLength);
                }
                comment = value;
            }
        }

        public bool CurveFromEchoCurveStorage
        {
            get
            {
                return bCurveFromEchoCurveStorage;
            }
            set
            {
                bCurveFromEchoCurveStorage = value;
            }
        }
    }
}
