using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    //##############################################################

    /// <summary>
    /// Basisklasse für alle Echodaten-Dateien
    /// </summary>
    public abstract class EchoFileBase
    {
        /// <summary>
        /// Filename, path and extension start as empty strings, never null, so string operations on
        /// them in derived classes need no null check.
        /// </summary>
        protected string filename;
        protected string filepath;
        protected string fileext;

        /// <summary>
        /// Name and path of the temporary working file; SaveAs moves this file to the final name
        /// and path.
        /// </summary>
        protected string filenameTemp;
        protected string filepathTemp;

        /// <summary>
        /// Stays null until ClearLastError or a derived class sets it, so callers reading LastError
        /// before any operation may get null.
        /// </summary>
        protected string lastError;

        private EchoSensorInfo sensorInfo;
        private EchoFileInfo fileInfo;

        protected TextProvider dictionary;

        /// <summary>
        /// File format versions written for P2 and P3 devices; both are currently 5.
        /// </summary>
        public static readonly int CurrentFileVersionP2 = 5;
        public static readonly int CurrentFileVersionP3 = 5;

        /// <summary>
        /// Set through the write-only StoredCurvesFromDevice property and only read by derived
        /// classes.
        /// </summary>
        protected bool bStoredCurvesFromDevice;

        /// <summary>
        /// Zeitpunkt der ersten Echokurve
        /// </summary>
        public abstract double CurveTimeFirst
        {
            get;
        }

        /// <summary>
        /// Zeitpunkt der letzten Echokurve
        /// </summary>
        public abstract double CurveTimeLast
        {
            get;
        }

        /// <summary>
        /// Hohl die Anzahl von in der Datei vorhandenen Echoshot-Datensätzen ab
        /// </summary>
        /// <returns>Anzahl</returns>
        public abstract int Length
        {
            get;
        }

        /// <summary>
        /// Current index of echo data in database list
        /// </summary>
        public abstract int CurrentIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Current data in database list
        /// </summary>
        public abstract EchoShot CurrentData
        {
            get;
        }

        /// <summary>
        /// Gets the index corresponding to the time (timeVal)
        /// </summary>
        /// <param name="timeVal">Time value</param>
        /// <returns>Index or -1</returns>
        public abstract long GetIdxForTime(double timeVal);

        /// <summary>
        /// Erstellt einen neuen Datensatz in der Datenbank
        /// </summary>
        /// <param name="shot">Zu hinzuzufügender EchoShot</param>
        /// <returns>true, falls Vorgang erfolgreich abgeschlossen wurde, sonst false</returns>
        public abstract bool AddShot(EchoShot shot);

        /// <summary>
        /// Öffnet eine Datei, Dateiname zu Beginn per Property festlegen !!!
        /// </summary>
        /// <returns>true, falls Vorgang erfolgreich abgeschlossen wurde, sonst false</returns>
        public abstract bool Open();

        /// <summary>
        /// Erstellt eine neue Datei, Dateiname zu Beginn per Property festlegen !!!
        /// </summary>
        /// <returns>true, falls Vorgang erfolgreich abgeschlossen wurde, sonst false</returns>
        public abstract bool Create();

        /// <summary>
        /// Schließt eine offene Datei
        /// </summary>
        public abstract void Close();

        /// <summary>
        /// Changes filename and path, moves currently edited (temporary) file to the new path and name
        /// </summary>
        /// <param name="sFilename">Filename to change</param>
        /// <returns>true, falls Vorgang erfolgreich abgeschlossen wurde, sonst false</returns>
        public abstract bool SaveAs(string sFilename);

        /// <summary>
        /// Prüft, ob eine Datenbank zum Auslesen geöffnet wurde
        /// </summary>
        /// <returns>true, falls Datenbak geöffnet, sonst false</returns>
        public abstract bool IsOpened();

        /// <summary>
        /// Must fill only the requested items; an empty esiToLoad means every item, following
        /// EchoShot.DeSerialize.
        /// </summary>
        protected abstract EchoShot loadDataFromIndex(int index, params EchoShot.EchoShotItems[] esiToLoad);

        //##############################################################
        //  public methods
        //##############################################################

        /// <summary>
        /// Konstruktor
        /// </summary>
        public EchoFileBase()
        {
            filename = "";
            filepath = "";
            fileext = "";

            filenameTemp = "";
            filepathTemp = "";

            // File and sensor info always exist, so FileInfo and SensorInfo never return null.
            fileInfo = new EchoFileInfo();
            sensorInfo = new EchoSensorInfo();
            bStoredCurvesFromDevice = false;
        }

        public EchoSensorInfo SensorInfo
        {
            get
            {
                return sensorInfo;
            }
        }

        public EchoFileInfo FileInfo
        {
            get
            {
                return fileInfo;
            }
        }

        public string Filename
        {
            get
            {
                return filename;
            }
            set
            {
                filename = value;
            }
        }

        public string Filepath
        {
            get
            {
                return filepath;
            }
            set
            {
                filepath = value;
            }
        }

        public string Fileext
        {
            get
            {
                return fileext;
            }
            set
            {
                fileext = value;
            }
        }

        public string FilenameTemp
        {
            get
            {
                return filenameTemp;
            }
            set
            {
                filenameTemp = value;
            }
        }

        public string FilepathTemp
        {
            get
            {
                return filepathTemp;
            }
            set
            {
                filepathTemp = value;
            }
        }

        public string LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// Write-only; derived classes use the text provider through the protected field.
        /// </summary>
        public TextProvider Dictionary
        {
            set
            {
                dictionary = value;
            }
        }

        public bool StoredCurvesFromDevice
        {
            set
            {
                bStoredCurvesFromDevice = value;
            }
        }

        /// <summary>
        /// Resets to an empty string rather than null.
        /// </summary>
        public void ClearLastError()
        {
            lastError = "";
        }

        /// <summary>
        /// Gets the echodata via index in database list
        /// </summary>
        /// <param name="iIndex">Index to retrieve from database list</param>
        /// <param name="esiToLoad">List of items to load from the database</param>
        /// <returns></returns>
        public virtual EchoShot GetEchoShotFromIndex(int iIndex, params EchoShot.EchoShotItems[] esiToLoad)
        {
            // Pass-through to the derived loader; override to add caching or checks.
            return loadDataFromIndex(iIndex, esiToLoad);
        }

        /// <summary>
        /// Defaults to writable and to Delete being unsupported; derived classes override both.
        /// </summary>
        public virtual bool IsReadOnly()
        {
            return false;
        }

        public virtual bool Delete()
        {
            return false;
        }

    }

}
