using System.Threading;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;

namespace ZALVAREN.EddDtmSuite.Tests
{
    public class DemoDeviceTests
    {
        [Fact]
        public void ConnectedDemoDeviceReadsWritesAndReadsBackAParameter()
        {
            var adapter = new BluetoothAdapterMock();
            adapter.InitializeTestData("VEGAPULS 61 HART (P2)");
            Assert.True(adapter.Connect(new BtAddress("10"), true));
            var stack = new VvoStackMock { BluetoothAdapter = adapter };
            // The device sits behind a PLICSCOM, so it is addressed with one subaddress byte.
            var subaddress = new byte[1];

            var tag = new VvoDataItemString("DeviceTag");
            var current = new VvoDataItemFloat("Current");
            var status = stack.Read(new VvoDataItem[] { tag, current }, subaddress, CancellationToken.None);
            Assert.Equal(CommunicationActionStatus.StatusValue.Ok, status.Status);
            Assert.Equal("Sensor", tag.Value);
            Assert.Equal(8.123f, current.Value);

            status = stack.Write(new VvoDataItem[] { new VvoDataItemString("DeviceTag") { Value = "Tank 7" } }, subaddress, CancellationToken.None);
            Assert.Equal(CommunicationActionStatus.VvoStatusSum.Ok, status.CummulativeVvoStatus);

            var readBack = new VvoDataItemString("DeviceTag");
            stack.Read(readBack, subaddress, CancellationToken.None);
            Assert.Equal("Tank 7", readBack.Value);

            // A parameter the device does not have, and an address where no device sits.
            var unknown = new VvoDataItemInt("NoSuchParameter");
            Assert.Equal(CommunicationActionStatus.VvoStatusSum.ParameterStatus, stack.Read(unknown, subaddress, CancellationToken.None).CummulativeVvoStatus);
            Assert.NotEqual(0, unknown.VvoStatus);
            Assert.Equal(CommunicationActionStatus.StatusValue.CommunicationError, stack.Read(new VvoDataItemString("DeviceTag"), new byte[] { 0, 9 }, CancellationToken.None).Status);
        }
    }
}
