/*
 * Tells whether a service recording is being started or stopped.
 */
namespace ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording
{
    public enum ServiceRecordingAction
    {
        ServiceRecordingStart,

        ServiceRecordingStop


    }
}
