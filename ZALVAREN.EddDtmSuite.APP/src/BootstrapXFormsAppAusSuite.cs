/*
 * Subscribes one static instance to the SilDeviceLocked message. Each such message from a
 * VvoDeviceCommunication sender generates documentation for the current device model and the
 * function name carried by the message.
 */
using System;
using Zalvaren.App.Core;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Helper;
using ZALVAREN.EddDtmSuite.APP.Documentation;
using ZALVAREN.EddDtmSuite.APP.Model;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class BootstrapXFormsAppAusSuite
    {
        /// <summary>
        /// The static field keeps the subscriber alive for as long as the subscription exists.
        /// </summary>
        private static readonly BootstrapXFormsAppAusSuite _instance = new BootstrapXFormsAppAusSuite();

        public static void Setup()
        {
            MessagingCenter.Subscribe<VvoDeviceCommunication, string>(_instance,
                Zalvaren.App.Core.Constants.NormeBexConstants.Messages.SilDeviceLocked, async (sender, functionName) =>
                {
                    await DocumentationHelper.GenerateDocumentation(
                        DeviceDataModel.DeviceModel, functionName,
                        null);
                });
        }
    }
}
