namespace Zalvaren.App.Core.ServiceRecording
{
    /// <summary>
    /// The running service recording, kept in the key-value store: its Id names its folder and
    /// files, IsInitialized is set once the recording has started.
    /// </summary>
    public class ServiceRecordingStatus
    {
        public string Id { get; set; }

        public bool IsInitialized { get; set; }
    }
}
