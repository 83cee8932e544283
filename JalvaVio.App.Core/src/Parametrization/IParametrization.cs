using System;
using ZALVAREN.APP.ServiceInterface;
using Xamarin.Forms;

namespace JalvaVio.App.Core.Parametrization
{
    /// <summary>
    /// Parametrization interface. This interface must be implemented by the API 
    /// </summary>
    public interface IParametrization
    {
        /// <summary>
        /// Retrieves the diagnosis page, e.g. GetDiagnosticStartPage(startDiagnosticView).
        /// </summary>
        /// <param name="startDiagnosticView">Function that starts the internal navigation to the diagnosis view, e.g. startDiagnosticView(Diagnosis).</param>
        IParametrizationContainer GetDiagnosticStartPage(Action<IDiagnosis> startDiagnosticView);
    }

    /// <summary>
    /// Defines the methods for the API implementation.
    /// </summary>
    public interface IParametrizationContainer
    {
        /// <summary>
        /// The ContentPage that offers all Devices.
        /// </summary>
        ContentPage DeviceScanPage { get; set; }

        /// <summary>
        /// Contains the diagnosis object. Without this object, the API is not usable.
        /// </summary>
        IDiagnosis Diagnosis { get; set; }

        /// <summary>
        /// Sending back that the connection to the device is lost.
        /// </summary>
        Action<bool> ConnectionLostAction { get; set; }

        /// <summary>
        /// Function that will be called when the client is entering sleep mode.
        /// </summary>
        void OnSleep();

        /// <summary>
        /// Function that will be called when the client is resuming from sleep mode.
        /// </summary>
        void OnResume();
    }
}
