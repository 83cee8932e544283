using System;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The method argument of the device functions, progress forwarding, and the parameters of
    /// the parametrization (lock) state.
    /// </summary>
    public partial class DeviceDataModel
    {
        /// <summary>
        /// The argument the device functions of the description are called with, for one block.
        /// </summary>
        public DtmMethodArgument CreateDtmMethodArgument(int blockIndex = 0)
        {
            return new DtmMethodArgument(DevData, Context, Dictionary, blockIndex, ParameterList);
        }

        private void OnProgress(ProgressInformation progress)
        {
            ProgressCallback?.Invoke(progress);
        }

        public static string ParametrizationStateName(string dtmFamily)
        {
            return "ParameterizationState_State";
        }

        public static string ActionParametrizationActionName(string dtmFamily)
        {
            return "Action_Parameterization_Action";
        }

        public static string ActionParametrizationPinName(string dtmFamily)
        {
            return "Action_Parameterization_PIN";
        }

        /// <summary>
        /// Puts the parametrization state read from the device into the device data and the
        /// context's lock state.
        /// </summary>
        public static void UpdateParamState(VvoDataItemInt state, VvoDataItemInt connectionState, VvoDataItemInt busId, InstanceVariables devData, DtmContext context)
        {
            devData.GetVariable(state.Id)?.SetOnlineValue(state.Value);
            if (connectionState != null && connectionState.VvoStatus == 0)
                devData.GetVariable(connectionState.Id)?.SetOnlineValue(connectionState.Value);
            if (busId != null && busId.VvoStatus == 0)
                devData.GetVariable(busId.Id)?.SetOnlineValue(busId.Value);
            if (context?.OnlineInfo != null)
                context.OnlineInfo.LockState = (DtmContext.DeviceLockStates)state.Value;
        }
    }

    public partial class VvoDeviceCommunication
    {
        private static InstanceVariable GetParametrizationStateVariable(DtmContext context, InstanceVariables instanceVariables)
        {
            return instanceVariables.GetVariable(DeviceDataModel.ParametrizationStateName(context.DtmFamily));
        }
    }
}
