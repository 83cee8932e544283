/*
 * Runs the P2 echo curve loader end to end against a simulated Bluetooth device. The shared
 * container gets proxies for configuration, event logging and compression, built by Answer from
 * AnswerProxy, so each interface answers from one value. A device data model is filled with the
 * variables the loader reads and set as the static DeviceDataModel.DeviceModel. The mock adapter
 * is connected to the simulator for device type 11061, and one request for the false echo and raw
 * curves is run. The Collection attribute keeps xUnit from running this class in parallel with
 * other classes in the DeviceDataModel collection.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Logging;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Tests
{
    [Collection(nameof(DeviceDataModel))]
    public class EchoCurveTests
    {
        [Fact]
        public void DemoDeviceFalseEchoAndRawCurvesLoadThroughTheP2Loader()
        {
            // Every call whose return type accepts a BranchConfiguration gets this one instance;
            // all other calls get null or a zeroed value.
            Ioc.Current.RegisterSingle(Answer<IAppConfiguration>(new BranchConfiguration()));
            // With a null value every call answers with the default: null for reference types, a
            // zeroed struct for value types, nothing for void.
            Ioc.Current.RegisterSingle(Answer<IAppEventLogger>(null));
            Ioc.Current.RegisterSingle(Answer<ICompression>(null));

            var devData = new InstanceVariables();
            // Each id is added as a Real variable; only FirmwareVersion gets a value below.
            foreach (var id in new[] { "DeviceUnit", "CableLength", "FalseSignalMemoryEnd", "OperationRangeMax", "MeasRangeMax", "LabParamUword30",
                                       "EchoLoaderCurveIdRef", "EchoLoaderCurvePacketRef", "EchoLoaderCurveCompressionRef", "FirmwareVersion",
                                       "AdjustMinPercent", "AdjustMaxPercent", "AdjustMinPhysical", "AdjustMaxPhysical", "GradientFSTFront", "GradientFSTback" })
                devData.Variables.Add(new InstanceVariable(id, InstanceVariables.InstanceDataTypes.Real));
            // The version the connection reads from the device; this firmware takes the compressed packets.
            devData.GetVariable("FirmwareVersion").SetOnlineValue("3010000");
            var model = new DeviceDataModel { Context = new DtmContext { Plattform = "P2", DeviceTypeId = "11061" }, DevData = devData };
            // Static and shared across the collection, so it must be set before the loader runs.
            DeviceDataModel.DeviceModel = model;

            var adapter = new BluetoothAdapterMock();
            // Picks the simulator whose front device DTM id matches the context's DeviceTypeId;
            // First throws if none matches.
            adapter.InitializeTestData(SimuDeviceList.SimuDevices.First(d => d.FrontDevice.DtmId == "11061").FrontDevice.DeviceName);
            // Connect must succeed before the loader reaches the adapter through VvoStackMock.
            Assert.True(adapter.Connect(new BtAddress("10"), true));
            var loader = new EchoCurveLoaderP2
            {
                Context = model.Context,
                DevData = devData,
                VvoStack = new VvoStackMock { BluetoothAdapter = adapter, DeviceModel = model },
                Subaddress = new byte[1]
            };
            // The raw curve is loaded with the echo list, which the echoes request provides.
            var request = new EchoCurveRequestP2 { Curves = EchoCurve.EchoCurvesSelection.EchoCurveFalseEcho | EchoCurve.EchoCurvesSelection.EchoCurveRwkLin };

            // The token source is never cancelled, so the loader runs to completion.
            Assert.True(loader.Run(request, new CancellationTokenSource()));
            // Assert.Single fails on zero or on more than one false echo curve.
            var curve = Assert.Single(request.Data.Curves, c => c.CurveType == EchoCurve.EchoCurvesSelection.EchoCurveFalseEcho);
            // The false echo curve the demo device's simulator holds: 149 points, 0.05167 m apart.
            Assert.Equal(149, curve.Points.Length);
            // Precision 5 compares both values rounded to five decimal places.
            Assert.Equal(0.05167, curve.Points[1].Distance - curve.Points[0].Distance, 5);
            Assert.Equal(74, curve.Points[0].Amplitude);
            // The raw curve is looked up by the MainCurve type, not by the RwkLin flag the request
            // set.
            Assert.Equal(514, request.Data.Curves.Single(c => c.CurveType == EchoCurve.EchoCurvesSelection.MainCurve).Points.Length);
        }

        /// <summary>
        /// DispatchProxy.Create needs T to be an interface; the cast through object is needed
        /// because T is not statically known to derive from AnswerProxy.
        /// </summary>
        internal static T Answer<T>(object value) where T : class
        {
            var proxy = DispatchProxy.Create<T, AnswerProxy>();
            ((AnswerProxy)(object)proxy).Value = value;
            return proxy;
        }

        // Answers a call whose return type fits Value with it, every other call with the default.
        public class AnswerProxy : DispatchProxy
        {
            /// <summary>
            /// The single answer this proxy gives; null makes every call return the default.
            /// </summary>
            public object Value;

            /// <summary>
            /// IsInstanceOfType also matches base types and interfaces of Value. For example, with
            /// a BranchConfiguration value a property typed BranchConfiguration gets it, a bool
            /// member gets false, and a string member gets null. Void is excluded because Activator
            /// cannot create it.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args) =>
                Value != null && method.ReturnType.IsInstanceOfType(Value) ? Value
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? System.Activator.CreateInstance(method.ReturnType) : null;
        }
    }
}
