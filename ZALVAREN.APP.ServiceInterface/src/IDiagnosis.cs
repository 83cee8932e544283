using System;
using System.Collections.Generic;
using System.Threading;

namespace ZALVAREN.APP.ServiceInterface
{
    /// <summary>
    /// Device diagnosis service. Most reads return a ServiceResult and hand back data through out
    /// parameters. Out values are only meaningful when the result is Success.
    /// </summary>
    public interface IDiagnosis
    {
        /// <summary>
        /// The bool gives the new connection state.
        /// </summary>
        event Action<bool> ConnectionStateChanged;

        /// <summary>
        /// Get device information for VVO-device, e.g. Parameterization/Auswahl
        /// </summary>
        /// <param name="deviceInformation"></param>
        /// <returns></returns>
        ServiceResult ReadDeviceInformation(out DeviceInformation deviceInformation);

        /// <summary>
        /// Read the list of all available measurement values that are provided by the device (props needed before status bar info)
        /// </summary>
        /// <param name="measurementValues"></param>
        /// <returns></returns>
        ServiceResult ReadMeasurementValuesList(out IEnumerable<MeasurementValueDescriptor> measurementValues, bool useDtmFunction = false);

        /// <summary>
        /// Read the actual values for the given IDs, that have been read before with ReadMeasurementValuesList
        /// </summary>
        /// <param name="requestedValues"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        ServiceResult ReadMeasurementValues(IEnumerable<MeasurementValueRequest> requestedValues, out IEnumerable<MeasurementValue> values);

        /// <summary>
        /// Single read of device state as namur severity and complete namur info as text string
        /// </summary>
        /// <returns></returns>
        ServiceResult ReadDeviceStatus(out DeviceStatus status);

        /// <summary>
        /// Inside a device function call:
        ///  Read the measurement result string and device status for the status bar
        ///  The measurement result string will be formatted according to the specified user settings and is independent from the currently set primary measurement variable
        ///  The measurement value id references to the list previously read by ReadMeasurementValuesList.
        ///  If we are connected to the device and can read the requested measurement result, but the device status is unknown it will expliclty set Namur to OK. (at least VVO implements it so at the moment)
        /// </summary>
        /// <param name="requestedMeasurementValueId"></param>
        /// <param name="status">Set to namur OK if requestedMeasurementValueId could be read sucessfully from device but device status is unknown.</param>
        /// <param name="measurementValue"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        ServiceResult ReadStatusbarInfo(string requestedMeasurementValueId, out DeviceStatus status, out MeasurementValue measurementValue, CancellationToken cancel);

        /// <summary>
        /// Read device diagnosis value groups, the first step to diagnosis value groups.
        /// </summary>
        /// <param name="diagnosisGroups"></param>
        /// <returns></returns>
        ServiceResult ReadDiagnosisGroups(out IEnumerable<DiagnosticValueGroup> diagnosisGroups);

        /// <summary>
        /// Read diagnosis values for a group.
        /// </summary>
        /// <param name="selectedGroup">Group from ReadDiagnosisGroups</param>
        /// <param name="values"></param>
        /// <returns></returns>
        ServiceResult ReadDiagnosisValues(DiagnosticValueGroup selectedGroup, out IEnumerable<DiagnosticValue> values);

        /// <summary>
        /// Read eventloag from device
        /// </summary>
        /// <param name="eventLog"></param>
        /// <param name="ProgressCallback"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        ServiceResult ReadEventLog(out EventLog eventLog, Action<int> ProgressCallback, CancellationToken cancel);

        /// <summary>
        /// Delicate the check characteriscs of the event log entries generation count.
        /// </summary>
        /// <param name="newDataAvailable"></param>
        /// <returns></returns>
        ServiceResult CheckForNewEventData(out bool newDataAvailable);

        /// <summary>
        /// Read device OrderText
        /// </summary>
        /// <param name="orderTextList"></param>
        /// <param name="ProgressCallback"></param>
        /// <returns></returns>
        ServiceResult ReadOrderText(out IEnumerable<OrderText> orderTextList, Action<int> ProgressCallback);
        /// <summary>
        /// Ends use of this service instance.
        /// </summary>
        void Close();

        /// <summary>
        /// Cancel Communication in progress
        /// </summary>
        void CancelCommunication();

        /// <summary>
        /// Get base data for the echo curve view
        /// </summary>
        /// <returns></returns>
        EchoDiagramBaseData GetEchoDiagramBaseData();

        /// <summary>
        /// Read the measurement data
        /// </summary>
        /// <param name="curves"></param>
        /// <param name="resolution"></param>
        /// <param name="data"></param>
        /// <param name="ProgressCallback"></param>
        /// <returns></returns>
        ServiceResult ReadEchoCurveData(EchoCurve.EchoCurvesSelection curves, EchoCurveTypes.Resolution resolution, out EchoDiagram data, Action<int> ProgressCallback);

        /// <summary>
        /// Looks up display text by id.
        /// </summary>
        string GetLocalizedText(string TextId);

        /// <summary>
        /// Get type info etc. needed for internal logic
        /// </summary>
        /// <returns></returns>
        TypeInfo GetTypeInfo();

        /// <summary>
        /// Read a single parameter as string, which is needed for internal logic
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        string GetParameterValue(string parameterName);

        /// <summary>
        /// Event raised when the app is about to go to background
        /// </summary>
        event Action OnAppSleep;

        /// <summary>
        /// Event raised when the app is about to be activated after sent to background
        /// </summary>
        event Action OnAppResume;
    }

}
