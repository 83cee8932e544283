using BackupStorage.Enums;

namespace BackupStorage.Dtos
{
    /// <summary>
    /// One parameter backup: its info and the device's parameters as XML. A backup that was not
    /// found has an empty Info (SerialNumber 0) and no Xml.
    /// </summary>
    public class Backup
    {
        public ExtendedBackupInfo Info { get; set; }
        public string Xml { get; set; }
        public string DocumentType { get; set; }
        public BackupState BackupState
        {
            get => Info.BackupState;
            set => Info.BackupState = value;
        }

        public Backup()
        {
            Info = new ExtendedBackupInfo();
        }

        public override string ToString()
        {
            // Logs only the data length, not the content.
            return $"{Info}, XmlLength={Xml?.Length ?? 0}";
        }
    }
}
