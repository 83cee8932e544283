/*
 * Holds the menu's availability flags, which are worked out once when the object is built. In the
 * DTM test-mode environment, the device-test flags come from the device's DTM function set, found
 * through the namespace of a method argument created from the device model. The information and
 * documentation entries are always on in that mode. In every other environment all six entries are
 * off.
 */
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;

using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Pages.Documentation
{
    public class ReportsAndDocumentationViewModel
    {
        /// <summary>
        /// Each value matches one menu entry. The page switches on these values in NavigateTo.
        /// </summary>
        public enum NavigationTarget
        {
            DeviceInformations,
            DeviceDocumentation,
            DeviceTest,
            ProofTest,
            SILProofTest,
            WHGProofTest
        }

        private readonly DeviceDataModel _deviceModel;

        public bool IsDeviceInformationsAvailable
        {
            get;
            set;
        }

        public bool IsDeviceDocumentationAvailable
        {
            get;
            set;
        }

        public bool IsDeviceTestAvailable
        {
            get;
            set;
        }

        public bool IsProofTestAvailable
        {
            get;
            set;
        }

        public bool IsSilProofTestAvailable
        {
            get;
            set;
        }

        public bool IsWhgProofTestAvailable
        {
            get;
            set;
        }

        public string ProgressInformationTitle
        {
            get;
            set;
        }

        public ReportsAndDocumentationViewModel()
        {
            _deviceModel = DeviceDataModel.DeviceModel;
            // The DTM function set is looked up only in this mode, so other environments never
            // query the device's DTM functions.
            if (Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.EnvironmentType == EnvironmentType.DTMTestMode)
            {
                var arg = _deviceModel.CreateDtmMethodArgument();
                var dtm = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                IsDeviceInformationsAvailable = true;
                IsDeviceDocumentationAvailable = true;
                IsDeviceTestAvailable = dtm.DeviceTestFunctionAvailable(arg);
                IsSilProofTestAvailable = dtm.SILProofTestFunctionAvailable(arg);
                IsWhgProofTestAvailable = dtm.WHGProofTestFunctionAvailable(arg);
                // The plain proof test entry depends on the combined SIL/WHG test function check.
                IsProofTestAvailable = dtm.DeviceFunctionSilWhgTestFunctionAvailable(arg);
            }
            else
            {
                // Outside test mode, every entry is disabled.
                IsDeviceInformationsAvailable = false;
                IsDeviceDocumentationAvailable = false;
                IsDeviceTestAvailable = false;
                IsSilProofTestAvailable = false;
                IsWhgProofTestAvailable = false;
                IsProofTestAvailable = false;
            }
        }
    }
}
