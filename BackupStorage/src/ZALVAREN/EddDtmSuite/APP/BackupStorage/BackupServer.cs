using DataSystemWebConnector;
using System;
using System.Collections.Generic;
using DataSystemWebConnector.Enumerations;

namespace ZALVAREN.EddDtmSuite.APP.BackupStorage
{
    public class BackupServer
    {

        //new vds connector
        static Configuration config;

        static (string username, string password) MyLoginData { get; set; }

        static Configuration Config
        {
            get
            {
                // Built once on first use and then shared by every call; the check is not locked,
                // so two threads reaching it together may each build a configuration.
                if (config == null)
                {

                    // The login pair is set only here, so MyLoginData stays unset until Config is
                    // first read.
                    MyLoginData = (Environment.GetEnvironmentVariable("VDS_BACKUP_USERNAME") ?? "backup-service@example.com", Environment.GetEnvironmentVariable("VDS_BACKUP_PASSWORD") ?? "<password>");

                    config = new Configuration()
                    {
                        Logger = new DbLogger(),
                        Language = LanguageCode.en_US,
                        BaseAdress = new Uri("https://vds-dev.datasystem.example"),
                        MyZalvarenUsername = MyLoginData.username,
                        MyZalvarenPassword = MyLoginData.password,
                    };
                }

                return config;
            }
        }

        /// <summary>
        /// Both members do nothing, so log lines and messages from the connector are dropped.
        /// </summary>
        public class DbLogger : IVdsLogger
        {
            public void Log(LogInfo.LogLevel loglevel, string logInfo)
            {

            }

            public void Message(MessageInfo.MessageType messageType, int detailInfo = 0, string messageSource = "")
            {

            }
        }

        public static List<BackupInfo> GetBackupList(string serialnumber)
        {
            try {

                // A new ParameterBackup is made for each call, all sharing the one configuration.
                ParameterBackup parameterBackup = new ParameterBackup(Config);
                return parameterBackup.GetDeviceBackupList(serialnumber);
            }
            catch(Exception) {
                // Any exception yields null rather than an empty list, so callers must check for
                // null.
                return null;
            }
        }

        /// <summary>
        /// Liefert Datensätze zurück die zum gerät und zur DTM kompatibel sind
        /// </summary>
        /// <param name="dtmId">Eindeutige ID der DTM</param>
        /// <param name="deviceType">Gerätenamen z.B. "VSE001-2"</param>
        /// <param name="searchText">Suchtext welche den Tag der Backups durchsucht</param>
        public static List<BackupInfo> GetBackupList(int dtmId,string deviceType, string searchText)
        {
            try
            {
                ParameterBackup parameterBackup = new ParameterBackup(Config);
                return parameterBackup.GetCompatibleBackupList(dtmId, deviceType, searchText);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string GetBackupData(string serialnumber, DateTime date)
        {
            try 
            { 
                ParameterBackup parameterBackup = new ParameterBackup(Config);
                // Null when the service finds no backup for that serial number and time, as well
                // as on any exception.
                return parameterBackup.GetBackup(serialnumber, date)?.BackupData;
            }
            catch(Exception)
            {
                return null;
            }
        }

        public static bool DeleteBackup(string serialnumber, DateTime date)
        {
            try
            {
                ParameterBackup parameterBackup = new ParameterBackup(Config);
                return parameterBackup.DeleteBackup(serialnumber, date);
            }
            catch (Exception)
            {
                // False covers both a refused delete and any exception.
                return false;
            }

        }

        /// <summary>
        /// Adds a Backup to the Vds Server - Should be called in background threat to not slow down the gui
        /// </summary>
        /// <param name="xml">XML File of backup data</param>
        public static int InsertBackup(string serialNumber, string xml, DateTime dateTime, int changeCounter, string deviceType, int dtmId, string tag)
        {
            // Runs on the calling thread; the method itself starts no background work.
            try {

                ParameterBackup parameterBackup = new ParameterBackup(Config);
                Backup backup = new Backup()
                {
                    BackupInfo = new BackupInfo()
                    {
                        SerialNumber = serialNumber,
                        ChangeCounter = changeCounter,
                        ExportTime = dateTime,
                        DeviceType = deviceType,
                        Tag = tag,
                        DtmId = dtmId,
                    },
                    BackupData = xml
                };

                // The service result is cast to int; a failure anywhere in building or sending the
                // backup returns 0 instead, TransferState.Undefined, which AddBackup itself never
                // returns, so callers take it as a failed transfer.
                return (int)parameterBackup.AddBackup(backup);
            }
            catch(Exception) {
                return 0;
            }

        }



    }
}
