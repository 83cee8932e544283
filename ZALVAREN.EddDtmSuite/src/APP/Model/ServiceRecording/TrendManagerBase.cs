/*
 * Base for trend-recording managers. Derived classes create the trend file and implement file
 * handling and service callbacks, while this class holds the device environment and the file-state
 * flags. A derived class must assign _trendFile before SetEnv or any read, since only IsEmptyFile
 * checks it for null. SetEnv passes the data context on to the trend file, and the first time a
 * real serial number appears it starts a new file in place of a default-named one. _fileSaved and
 * the length of the trend data together decide whether the file counts as temporary.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording
{
    public abstract class TrendManagerBase
    {
        #region Constructor

        /// <summary>
        /// A new instance starts as a new, saved trend that is still waiting for a serial number.
        /// </summary>
        public TrendManagerBase()
        {
            _newTrend = true;
            _fileSaved = true;
            _waitForFirstTimeWithSerialNumber = true;
        }

        #endregion

        #region Variables

        private bool _waitForFirstTimeWithSerialNumber;
        protected TrendFileBase _trendFile;
        protected InstanceVariables _devData;
        protected TextProvider _dictionary;
        protected DtmContext _context;
        protected Parameters _parList;

        protected bool _newTrend;
        protected bool _fileSaved;

        #endregion

        #region Delegates

        public delegate void MaximumFileSizeReachedEvent(object sender);

        public delegate void NewTrendDataEvent(object sender, TrendData trendData);

        #endregion

        #region Functions

        public abstract bool NewDataSet(string sFilePath, string sFileName);

        public abstract string OpenFile();
        public abstract string SaveFileAs();
        public abstract string NewFile();
        public abstract string NewFile(string sFilepathWithoutExt);

        public virtual bool GetTrendCurve(out TrendData trendData)
        {
            return _trendFile.GetValue(out trendData);
        }

        public abstract void ServiceCallback(string messageType, object messageData);

        /// <summary>
        /// Setting _fileSaved to true first makes the current file count as saved (see
        /// IsTemporaryFile) before the derived NewFile runs.
        /// </summary>
        public virtual string NewFile(string sFileNameWithoutExt, bool bIgnoreOldFile)
        {
            if (bIgnoreOldFile) _fileSaved = true;
            return NewFile(sFileNameWithoutExt);
        }

        public virtual string NewFile(bool bIgnoreOldFile)
        {
            if (bIgnoreOldFile) _fileSaved = true;
            return NewFile();
        }

        public virtual void SetEnv(InstanceVariables devData, Parameters parList, DtmContext context, TextProvider dictionary)
        {
            _devData = devData;
            _dictionary = dictionary;
            _context = context;
            _parList = parList;
            _trendFile.Dictionary = dictionary;
            _trendFile.Context = context;
            _trendFile.DevData = devData;
            //Filename referring to als Serialnumber
            if (devData != null)
            {
                // Example: a first call with Serialnumber "0" changes nothing and keeps waiting. A
                // later call with "12345", while the file is named "0_Trend" (compared
                // case-insensitively), starts a new file and stops the check for good. A nonzero
                // serial with any other file name only ends the waiting.
                if (_waitForFirstTimeWithSerialNumber && (devData.GetVariable("Serialnumber") != null))
                {
                    if (devData.GetVariable("Serialnumber").ValueStr != "0")
                    {
                        if (_trendFile.Filename.ToLower().Equals("0_trend"))
                        {
                            NewFile();
                        }

                        _waitForFirstTimeWithSerialNumber = false;
                    }
                }
            }
        }

        public bool NewTrend
        {
            get { return _newTrend; }
        }

        public virtual bool IsTemporaryFile()
        {
            // An unsaved file is temporary, and so is a saved one whose trend data has length
            // zero. If there is no trend data, only the saved flag decides.
            var result = !_fileSaved;
            _trendFile.GetValue(out var tD);
            if (tD != null)
            {
                var c = tD.GetLength();
                result |= (c == 0);
            }

            return result;
        }

        public string GetFilepath()
        {
            return _trendFile.Filepath;
        }

        public bool IsEmptyFile
        {
            // Unlike IsTemporaryFile, this ignores the saved flag and allows a missing trend file,
            // treating no file or no data as empty.
            get
            {
                if (_trendFile == null)
                    return true;

                _trendFile.GetValue(out var tD);
                if (tD == null)
                    return true;

                return tD.GetLength() == 0;
            }
        }

        #endregion
    }
}
