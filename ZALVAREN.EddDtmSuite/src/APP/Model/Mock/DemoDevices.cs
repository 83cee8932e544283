/*
 * Builds a simulated set of Bluetooth field devices and serves them to the app as VvoDevice
 * objects for demo mode. DemoDevices fills the shared SimuDevices list from the branch
 * configuration or from a built-in catalogue, then prepares each entry's data and advertising
 * frames. GetDemoDeviceList maps that list, once per initialisation, into plain devices or into
 * gateways with sub devices. SimuBtDevice pairs each simulated Bluetooth endpoint with its front
 * device, resolves sub addresses and builds the advertising frames. DeviceIdentificationMock
 * answers identification from the mock adapter's connected device once InitializeMock has supplied
 * that adapter.
 */
using System;
using Zalvaren.App.Core.Enums;
using System.Linq;
using System.Threading;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model.Mock
{
    /// <summary>
    /// Static holder of the simulated device catalogue: the InitializeTestData overloads write
    /// SimuDevices and clear the cached array, and GetDemoDeviceList rebuilds that array from
    /// SimuDevices on demand.
    /// </summary>
    public static class DemoDevices
    {
        /// <summary>
        /// Cached result of GetDemoDeviceList; both InitializeTestData overloads set it to null so
        /// the next call maps the new SimuDevices instead of returning a stale array.
        /// </summary>
        static VvoDevice[] vvoDevice;
        /// <summary>
        /// In the SoftLabeler environment the catalogue is rebuilt on every call, and because that
        /// clears the cache, the array is remapped each time; in other environments initialisation
        /// runs only while SimuDevices is still null and the cached array is reused.
        /// </summary>
        public static VvoDevice[] GetDemoDeviceList()
        {
            if(Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.EnvironmentType == EnvironmentType.SoftLabeler)
            {
                InitializeTestData();
            }
            else if(SimuDevices == null)
            {
                InitializeTestData();
            }
            if (vvoDevice == null)
            {
                // Each simulated entry becomes a VvoGatewayDevice when its front device has at
                // least one sub device and a plain VvoDevice otherwise; both carry the same copied
                // fields and are flagged as demo and connectable.
                vvoDevice = SimuDevices
                    .Select(btd =>
                    {
						// The static counter drops by 5 before each entry, so the first mapped
						// device gets -25 and the second -30; it is not reset here, so a later
						// rebuild continues from the last value.
						rssi -= 5;
						if (btd.FrontDevice.SubDevice !=null && btd.FrontDevice.SubDevice.Count > 0)
                        {
                            var gw = new VvoGatewayDevice();
                            gw.BluetoothAddress = btd.BluetoothDevice.Address;
							gw.BluetoothDeviceDtmId = btd.FrontDevice.DtmId;
							gw.BluetoothDeviceSerialNumber = btd.FrontDevice.SerialNumber;
							gw.BluetoothDeviceVersion = "";
							gw.DeviceName = btd.FrontDevice.DeviceName;
							gw.DeviceTag = btd.FrontDevice.DeviceTag;
							gw.DtmId = btd.FrontDevice.DtmId;
							gw.ExposedNamurState = btd.FrontDevice.ExposedNamurState;
							gw.ExposedPv = btd.FrontDevice.ExposedPv;
							gw.IsBluetoothDevice = true;
							gw.IsChecked = 0d;
							gw.IsConnectable = true;
							gw.IsHidden = false;
							gw.LastScanTime = DateTime.Now;
							gw.ScanFlag = true;
							gw.Rssi = rssi;
							gw.SerialNumber = btd.FrontDevice.SerialNumber;
							// One zero byte when the entry sits behind WithPlicscom3, none
							// otherwise, which is exactly the length SimuBtDevice.GetDevice
							// accepts as addressing the front device itself.
							gw.VvoSubaddress = btd.FrontDevice.WithPlicscom3 ? new byte[1] : new byte[0];
                            // Sub devices reuse the parent's Bluetooth address, so a connection to
                            // the gateway's address reaches them through their sub addresses.
                            gw.SubDevices = btd.FrontDevice.SubDevice.Select(sbtd => CreateVvoDevice(sbtd, btd.BluetoothDevice)).ToList();
                            gw.IsDemoDevice = true;

                            return gw;
                        }
                        else
                        {
                            var dev = new VvoDevice();
                            dev.BluetoothAddress = btd.BluetoothDevice.Address;
                            dev.BluetoothDeviceDtmId = btd.FrontDevice.DtmId;
                            dev.BluetoothDeviceSerialNumber = btd.FrontDevice.SerialNumber;
                            dev.BluetoothDeviceVersion = "";
                            dev.DeviceName = btd.FrontDevice.DeviceName;
                            dev.DeviceTag = btd.FrontDevice.DeviceTag;
                            dev.DtmId = btd.FrontDevice.DtmId;
                            dev.ExposedNamurState = btd.FrontDevice.ExposedNamurState;
                            dev.ExposedPv = btd.FrontDevice.ExposedPv;
                            dev.IsBluetoothDevice = true;
                            dev.IsChecked = 0d;
                            dev.IsConnectable = true;
                            dev.IsHidden = false;
                            dev.LastScanTime = DateTime.Now;
                            dev.ScanFlag = true;
                            dev.Rssi = rssi;
                            dev.SerialNumber = btd.FrontDevice.SerialNumber;
                            dev.VvoSubaddress = btd.FrontDevice.WithPlicscom3 ? new byte[1] : new byte[0];
							dev.IsDemoDevice = true;
							return dev;
                        }
                    }).ToArray();
            }

            return vvoDevice;
        }

        /// <summary>
        /// Maps a simulated sub device to a VvoDevice that shares the parent's Bluetooth address.
        /// Its sub address is one byte MySubAddress, or the parsed channel followed by MySubAddress
        /// when MyChannel is set; MyChannel "1" with MySubAddress 0 gives {1, 0}. byte.Parse throws
        /// when the channel text is not a number from 0 to 255.
        /// </summary>
        private static VvoDevice CreateVvoDevice(SimuVvoDevice btd, VvoBtDevice parent)
        {
            var dev = new VvoDevice();
			dev.BluetoothDeviceVersion = "";
			dev.ExposedNamurState = btd.ExposedNamurState;
			dev.ExposedPv = btd.ExposedPv;
			dev.IsBluetoothDevice = true;
			dev.IsChecked = 0d;
			dev.IsConnectable = true;
			dev.IsHidden = false;
			dev.LastScanTime = DateTime.Now;
			dev.ScanFlag = true;
			dev.VvoSubaddress = btd.MyChannel == null ? new byte[1] { (byte)btd.MySubAddress } : new byte[2] { byte.Parse(btd.MyChannel), (byte)btd.MySubAddress };
            dev.DeviceName = btd.DeviceName;
            dev.DeviceTag = btd.DeviceTag;
            dev.DtmId = btd.DtmId;
            dev.SerialNumber = btd.SerialNumber;
            dev.BluetoothAddress = parent.Address;
            dev.BluetoothDeviceDtmId = btd.BluetoothDeviceDtmId;
            dev.BluetoothDeviceSerialNumber = btd.BluetoothDeviceSerialNumber;
            return dev;
        }

        
		/// <summary>
		/// Current simulated catalogue; each initialisation replaces it with a new list rather than
		/// editing the old one, and GetDemoDeviceList reads it.
		/// </summary>
		internal static List<SimuBtDevice> SimuDevices
		{ get; set; }

        /// <summary>
        /// Starting signal strength for the mapped demo devices, lowered by 5 per device in
        /// GetDemoDeviceList.
        /// </summary>
        static int rssi = -20;
        /// <summary>
        /// Null or "Demo" uses the full catalogue; any other name narrows SimuDevices to the single
        /// entry of SimuDeviceList.SimuDevices with that DeviceName and then adds lookup-table data
        /// chosen by its DtmId.
        /// </summary>
        public static void InitializeTestData(string simuDeviceName = "Demo")
        {
            vvoDevice = null;

            if ((simuDeviceName == null) || (simuDeviceName == "Demo"))
            {
                // With no arguments, C# prefers the parameterless overload over this one with its
                // optional parameter, so this delegates rather than recursing.
                InitializeTestData();
                return;
            }
            else
            {
                SimuDevices = new List<SimuBtDevice>
                    {
                        SimuDeviceList.SimuDevices.Where(d => d.FrontDevice.DeviceName == simuDeviceName).FirstOrDefault()
                    };
            }

         var selectedDevice = SimuDevices[0];
         // Only the listed DtmIds receive extra table data in the selected device's VvoData; any
         // other DtmId leaves it as it is. This path does not call InitVvoData or
         // CreateAdvertisingInfo.
         switch (selectedDevice.FrontDevice.DtmId)
         {
             case "12169":
             case "14169":
                 SimuVvoDevice.AddLintabP3Fmcw(selectedDevice.FrontDevice.VvoData);
                 break;
             case "32180":
             case "34180":
             case "35180":
                 SimuVvoDevice.AddLintabP3Flex(selectedDevice.FrontDevice.VvoData);
                 break;
             case "52180":
             case "54180":
                 SimuVvoDevice.AddLintabP3Bar(selectedDevice.FrontDevice.VvoData);
                 break;
         }
        }

        /// <summary>
        /// Fills SimuDevices according to the environment type: FullLabeler and non-generic
        /// SoftLabeler entries come from configured demo device types, every other case from the
        /// built-in catalogue. Afterwards every entry gets its VVO data initialised and its
        /// advertising frames built, in that order.
        /// </summary>
        public static void InitializeTestData()
        {
            vvoDevice = null;

            // Both dictionaries use the same integer key, which later pairs each Bluetooth
            // endpoint with its front device.
            var btDevices = new Dictionary<int, VvoBtDevice>();
            var simuBtDevices = new Dictionary<int, SimuVvoDevice>();

            var appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();
            var currentBranchConfiguration = appConfiguration.CurrentBranchConfiguration;
            // Generated entries start at 10: the first gets serial "10000010" and address "10",
            // the next "10000011" and "11", and so on.
            var num = 10;
            switch (currentBranchConfiguration.EnvironmentType)
            {
                case EnvironmentType.FullLabeler:
                    foreach (var dev in currentBranchConfiguration.FullLabelerData.DemoDeviceTypes)
                    {
                        var serialNumber = (10000000 + num).ToString("D");
                        btDevices.Add(num, new VvoBtDevice { Address = (new BtAddress(num.ToString())), ShortName = serialNumber });
                        // Unlike the SoftLabeler branch below, this one also copies ManufacturerId
                        // into the simulated device.
                        simuBtDevices.Add(num, new SimuVvoDevice(dev.DeviceName, serialNumber, "Demo", dev.DtmId.ToString("D"))
                        {
                            ManufacturerId = dev.ManufacturerId,
                            WithPlicscom3 = dev.ViaPlicscom3,
                            DeviceTypeId = dev.DeviceTypeId
                        });
                        num++;
                    }

                    SimuDevices = new List<SimuBtDevice>();
                    foreach (var item in btDevices.Keys)
                    {
                        var b = btDevices[item];
                        SimuDevices.Add(new SimuBtDevice
                        {
                            BluetoothDevice = b,
                            FrontDevice = simuBtDevices[item]
                        });
                    }
                    break;
                // C# does not depend on the order of case labels, so this default still covers
                // every environment type except FullLabeler and SoftLabeler.
                default:
					UseZalvarenDemoDevices();
                    break;
                case EnvironmentType.SoftLabeler:                    
                    // The list is emptied first, so a soft labeler whose DemoDeviceTypes is null
                    // ends with no devices and GetDemoDeviceList returns an empty array.
                    SimuDevices = new List<SimuBtDevice>();
                    // Identity comparison: only the very GenericSoftLabeler instance selects the
                    // built-in catalogue; an equal but separate object goes down the configured
                    // branch.
                    if (ReferenceEquals(currentBranchConfiguration.SelectedSoftLabeler, SoftLabelerData.GenericSoftLabeler))
                    {
                        UseZalvarenDemoDevices();
                    }
                    else
                    {
                        if (currentBranchConfiguration.SelectedSoftLabeler.DemoDeviceTypes != null)
                        {
                            foreach (var dev in currentBranchConfiguration.SelectedSoftLabeler.DemoDeviceTypes)
                            {
                                var serialNumber = (10000000 + num).ToString("D");
                                btDevices.Add(num, new VvoBtDevice { Address = (new BtAddress(num.ToString())), ShortName = serialNumber });
                                simuBtDevices.Add(num, new SimuVvoDevice(dev.DeviceName, serialNumber, "Demo", dev.DtmId.ToString("D"))
                                {
                                    WithPlicscom3 = dev.ViaPlicscom3,
                                    DeviceTypeId = dev.DeviceTypeId
                                });
                                num++;
                            }

                            foreach (var item in btDevices.Keys)
                            {
                                var b = btDevices[item];
                                SimuDevices.Add(new SimuBtDevice
                                {
                                    BluetoothDevice = b,
                                    FrontDevice = simuBtDevices[item]
                                });
                            }
                        }
                    }
                    break;
            }

            // Runs over whichever list the switch built, including an empty one.
            foreach (var sbtd in SimuDevices)
            {
                sbtd.FrontDevice.InitVvoData();
                sbtd.CreateAdvertisingInfo();
            }
        }

        /// <summary>
        /// Hard-coded catalogue; entries inside the IsDev blocks appear only in developer
        /// configurations. Keys must be unique because Dictionary.Add throws on a duplicate, and a
        /// key need not match the address, as entries 49 and 47 show.
        /// </summary>
        private static void UseZalvarenDemoDevices()
        {
            var btDevices = new Dictionary<int, VvoBtDevice>();
            var simuBtDevices = new Dictionary<int, SimuVvoDevice>();

            var appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();
            var isDev = appConfiguration.IsDev;

            btDevices.Add(260, new VvoBtDevice { Address = (new BtAddress("260")), ShortName = "PLICSCOM" });
            simuBtDevices.Add(260, new SimuVvoDevice("VEGAPULS 6X", "11000260", "Demo", "11260") { WithPlicscom3 = true });
            if (isDev)
            {
                btDevices.Add(8260, new VvoBtDevice { Address = (new BtAddress("8260")), ShortName = "PLICSCOM" });
                simuBtDevices.Add(8260, new SimuVvoDevice("VEGAPULS 6X Profinet", "18000260", "Demo", "18260") { WithPlicscom3 = true });
            }
            btDevices.Add(261, new VvoBtDevice { Address = (new BtAddress("261")), ShortName = "PLICSCOM" });
            // Same serial number and DtmId as entry 260; only the third constructor argument
            // differs.
            simuBtDevices.Add(261, new SimuVvoDevice("VEGAPULS 6X", "11000260", "Demo SIL+WHG", "11260") { WithPlicscom3 = true });
			
			
			btDevices.Add(10142, new VvoBtDevice { Address = (new BtAddress("10142")), ShortName = "11000142" });
            simuBtDevices.Add(10142, new SimuVvoDevice("VEGAPULS 42", "10142000", "Demo", "10142") { WithPlicscom3 = false });
			
            btDevices.Add(18, new VvoBtDevice { Address = (new BtAddress("18")), ShortName = "PLICSCOM" });
            simuBtDevices.Add(18, new SimuVvoDevice("VEGAPULS 64", "32210464", "Demo", "11164") { WithPlicscom3 = true, DeviceTypeId = 25278 });


            btDevices.Add(43, new VvoBtDevice { Address = (new BtAddress("43")), ShortName = "10000040" });
            simuBtDevices.Add(43, new SimuVvoDevice("VEGAPOINT 21", "10000040", "Demo", "1000020") { WithPlicscom3 = false });

            btDevices.Add(49, new VvoBtDevice { Address = (new BtAddress("142")), ShortName = "10000030" });
            // Only some entries set ConfigInfo, ExposedPv or ExposedNamurState; the rest keep
            // whatever SimuVvoDevice defaults to.
            simuBtDevices.Add(49, new SimuVvoDevice("VEGABAR 29", "10000039", "Demo", "50110") { WithPlicscom3 = false, ConfigInfo = "ZL", ExposedPv = "8.76bar", ExposedNamurState = 0 });

            btDevices.Add(42, new VvoBtDevice { Address = (new BtAddress("42")), ShortName = "10000030" });
            simuBtDevices.Add(42, new SimuVvoDevice("VEGABAR 38", "10000030", "Demo", "50110") { WithPlicscom3 = false, ExposedPv = "0.16bar", ExposedNamurState = 2 });

            btDevices.Add(143, new VvoBtDevice { Address = (new BtAddress("143")), ShortName = "11000040" });
            simuBtDevices.Add(143, new SimuVvoDevice("VEGAPULS Air 41", "11000040", "Demo", "10112") { WithPlicscom3 = false });

            btDevices.Add(4324, new VvoBtDevice { Address = (new BtAddress("4324")), ShortName = "12400040" });
            simuBtDevices.Add(4324, new SimuVvoDevice("VEGAPOINT 24", "12400040", "Demo", "1000024") { WithPlicscom3 = false });
			
			if (isDev)
            { 
				btDevices.Add(50, new VvoBtDevice { Address = (new BtAddress("50")), ShortName = "33778296" });
				// This one asks for its PIN, 4711, before it connects.
				simuBtDevices.Add(50, new SimuVvoDevice("VEGAPULS 64", "33778296", "Demo4B&R", "11164") { WithPlicscom3 = true, DeviceTypeId = 25278, VvoData =
				{
					{ "AuthenticationState.TimeAvailability", (byte) 1 },
					{ "AuthenticationState.TimeToNextAuthentication", (uint) 0 },
					{ "AuthenticationState.UsernameNecessary", (byte) 0 },
					{ "AuthenticationState.AuthenticationRequired", (byte) 1 },
					{ "AuthenticationState.AccessCodeFormat", (byte) 0 },
					{ "Pin", (uint) 4711 }
				} });
			
				btDevices.Add(151, new VvoBtDevice { Address = (new BtAddress("151")), ShortName = "10000151" });
				simuBtDevices.Add(151, new SimuVvoDevice("VEGADIS", "10000151", "Demo", "160820") { WithPlicscom3 = true });
			}
            btDevices.Add(45, new VvoBtDevice { Address = (new BtAddress("45")), ShortName = "10000045" });
            simuBtDevices.Add(45, new SimuVvoDevice("VEGAPULS C 21", "10000045", "Demo", "11121") { WithPlicscom3 = false, ExposedPv = "12.34%", ExposedNamurState = 0 });


			btDevices.Add(46, new VvoBtDevice { Address = (new BtAddress("46")), ShortName = "10000046" });
            simuBtDevices.Add(46, new SimuVvoDevice("VEGAMET 862", "10000046", "Demo", "162860") { WithPlicscom3 = false });

			btDevices.Add(47, new VvoBtDevice { Address = (new BtAddress("96")), ShortName = "10000946" });
            simuBtDevices.Add(47, new SimuVvoDevice("VEGAMET 841", "10000946", "Demo", "162840") { WithPlicscom3 = false });

			btDevices.Add(48, new VvoBtDevice { Address = (new BtAddress("48")), ShortName = "10000048" });
            simuBtDevices.Add(48, new SimuVvoDevice("VEGAMET 141", "10000048", "Demo", "162140") { WithPlicscom3 = false });

			btDevices.Add(51, new VvoBtDevice { Address = (new BtAddress("51")), ShortName = "10000051" });
            simuBtDevices.Add(51, new SimuVvoDevice("VEGAMET 342", "10000051", "Demo", "162340") { WithPlicscom3 = false });

			btDevices.Add(44, new VvoBtDevice { Address = (new BtAddress("44")), ShortName = "10000044" });
            simuBtDevices.Add(44, new SimuVvoDevice("VEGAPULS 31", "10000044", "Demo", "11120") { WithPlicscom3 = false });

			btDevices.Add(10, new VvoBtDevice { Address = (new BtAddress("10")), ShortName = "11111111" });
            simuBtDevices.Add(10, new SimuVvoDevice("VEGABAR 83", "27320164", "Demo", "51180") { WithPlicscom3 = true, DeviceTypeId = 25283 });

            
			btDevices.Add(13, new VvoBtDevice { Address = (new BtAddress("13")), ShortName = "22222222" });
            simuBtDevices.Add(13, new SimuVvoDevice("VEGAPULS 68", "22274869", "Demo", "11168") { WithPlicscom3 = true, DeviceTypeId = 25302 });

			btDevices.Add(14, new VvoBtDevice { Address = (new BtAddress("14")), ShortName = "PLICSCOM" });
            simuBtDevices.Add(14, new SimuVvoDevice("VEGAPULS 69", "27797543", "Demo", "11169") { WithPlicscom3 = true, DeviceTypeId = 25281 });
			
            btDevices.Add(19, new VvoBtDevice { Address = (new BtAddress("19")), ShortName = "PLICSCOM" });
            simuBtDevices.Add(19, new SimuVvoDevice("VEGAFLEX 81", "23649171", "Demo", "31180") { WithPlicscom3 = true, DeviceTypeId = 25301 });

			
			
			
			if (isDev)
			{
				btDevices.Add(52, new VvoBtDevice { Address = (new BtAddress("52")), ShortName = "PLICSCOM" });
            	simuBtDevices.Add(52, new SimuVvoDevice("VEGAFLEX 81 PA", "23649172", "Demo", "32180") { WithPlicscom3 = true, DeviceTypeId = 3061 });

				btDevices.Add(53, new VvoBtDevice { Address = (new BtAddress("53")), ShortName = "23649173" });
				simuBtDevices.Add(53, new SimuVvoDevice("VEGABAR 83 PA", "27320164", "Demo", "52180") { WithPlicscom3 = true, DeviceTypeId = 3065 });
			}
			
            btDevices.Add(9, new VvoBtDevice { Address = (new BtAddress("9")), ShortName = "PLICSCOM" });
            simuBtDevices.Add(9, new SimuVvoDevice("VEGADIF 85", "23149013", "Demo", "81180") { WithPlicscom3 = true, DeviceTypeId = 25280 });
			
			if (isDev)
			{
				btDevices.Add(54, new VvoBtDevice { Address = (new BtAddress("54")), ShortName = "PLICSCOM" });
				simuBtDevices.Add(54, new SimuVvoDevice("VEGADIF 65", "23149014", "Demo", "51065") { WithPlicscom3 = true, DeviceTypeId = 226 });
			}
			
            btDevices.Add(8, new VvoBtDevice { Address = (new BtAddress("8")), ShortName = "PLICSMOBILE" });
            simuBtDevices.Add(8, new SimuVvoDevice("PLICSMOBILE", "20140008", "Demo", "160763"));
			
			if (isDev)
			{
				btDevices.Add(160, new VvoBtDevice { Address = (new BtAddress("160")), ShortName = "PLICSCOM" });
				simuBtDevices.Add(160, new SimuVvoDevice("WEIGHTRAC 31", "26219080", "Demo", "71206") { WithPlicscom3 = true, DeviceTypeId = 206 });
			}
			
			
            btDevices.Add(16, new VvoBtDevice { Address = (new BtAddress("16")), ShortName = "PLICSCOM" });
            simuBtDevices.Add(16, new SimuVvoDevice("MINITRAC 31", "26216080", "Demo", "71203") { WithPlicscom3 = true, DeviceTypeId = 200 });

            // The list is rebuilt by walking the keys and pairing each endpoint with the front
            // device stored under the same key.
            SimuDevices = new List<SimuBtDevice>();
            foreach (var item in btDevices.Keys)
            {
                var b = btDevices[item];
                SimuDevices.Add(new SimuBtDevice
                {
                    BluetoothDevice = b,
                    FrontDevice = simuBtDevices[item]
                });
            }

            
            // First throws when no entry matches; the three serials looked up below all belong to
            // entries added outside the IsDev blocks, so each lookup finds one. Giving these
            // entries sub devices is what makes GetDemoDeviceList turn them into gateways.
            var simualtedGw = SimuDevices.First(d => d.FrontDevice.SerialNumber == "20140008");
            // Four sub devices at sub addresses 1 to 4 behind this simulated gateway.
            simualtedGw.FrontDevice.VvoData.Add("VVO2.47", new byte[] { 1, 4, 2, 4, 3, 4, 4, 4 });
			simualtedGw.FrontDevice.SubDevice = new List<SimuVvoDevice> { new SimuVvoDevice("VEGAPULS 68", "20140005", "Demo", "11168") { MySubAddress = 1, DeviceTypeId = 25302 } };
			simualtedGw.FrontDevice.SubDevice.Add(new SimuVvoDevice("VEGABAR 83", "27320164", "Demo", "51180") { MySubAddress = 2, DeviceTypeId = 25283 });
			simualtedGw.FrontDevice.SubDevice.Add(new SimuVvoDevice("VEGASON 61", "20140026", "Demo", "21061") { MySubAddress = 3, DeviceTypeId = 230 });
			simualtedGw.FrontDevice.SubDevice.Add(new SimuVvoDevice("VEGABAR 83", "20140036", "Demo", "51180") { MySubAddress = 4, DeviceTypeId = 25283 });
			

            // Both sub devices use sub address 0 and differ only by channel, so CreateVvoDevice
            // gives them {0, 0} and {1, 0}.
            simualtedGw = SimuDevices.First(d => d.FrontDevice.SerialNumber == "10000046");
            simualtedGw.FrontDevice.VvoData.Add("VVO2.47", new byte[] { 1, 4, 2, 4 });
            simualtedGw.FrontDevice.SubDevice = new List<SimuVvoDevice> { new SimuVvoDevice("VEGAPULS C21", "20140021", "Demo", "11121") { MySubAddress = 0, MyChannel = "0" } };
            simualtedGw.FrontDevice.SubDevice.Add(new SimuVvoDevice("VEGAPULS C 21", "20140022", "Demo", "11121") { MySubAddress = 0, MyChannel = "1" , DeviceTypeId = 25277});

            // One sub device at sub address 0x0A, which CreateVvoDevice turns into the one-byte
            // sub address {10}.
            simualtedGw = SimuDevices.First(d => d.FrontDevice.SerialNumber == "26216080");
            simualtedGw.FrontDevice.VvoData.Add("VVO1.100", new byte[] { 0x0A, 4});
            simualtedGw.FrontDevice.SubDevice = new List<SimuVvoDevice> { new SimuVvoDevice("MINITRAC 31", "20140019", "Demo", "71203") { MySubAddress = 0x0A, DeviceTypeId = 200 } };

        }
    }

	/// <summary>
	/// Identification that returns data from the mock adapter's connected simulated device instead
	/// of talking to hardware. InitializeMock must run first, because the typed adapter field is
	/// set only there.
	/// </summary>
	public class DeviceIdentificationMock : DeviceIdentification
	{
		/// <summary>
		/// Typed view of BluetoothAdapter, needed to reach ConnectedDevice.
		/// </summary>
		private BluetoothAdapterMock bluetoothAdapter;
		public IBluetoothAdapter BluetoothAdapter { get; set; }
		/// <summary>
		/// Delay in milliseconds applied per identification and per found sub device; zero or less
		/// skips the wait.
		/// </summary>
		public int SimulatedIdentDelayTime { get; set; }
        public bool DoRecursiveSearch { get; set; }
		public DeviceIdentificationMock() : base()
		{
            DoRecursiveSearch = true;
		}
		public void InitializeMock(IBluetoothAdapter BlAdapter)
		{
			BluetoothAdapter = BlAdapter;
			// The cast throws InvalidCastException for any adapter that is not a
			// BluetoothAdapterMock.
			bluetoothAdapter = (BluetoothAdapterMock)BluetoothAdapter;
		}
        

		/// <summary>
		/// Returns the connected entry's front device after the optional delay; deviceInformation
		/// is not read, and the wait does not observe the cancellation token.
		/// </summary>
		protected override VvoDevice DoIdentify(CancellationToken cancelationToken, BluetoothDeviceInformation deviceInformation)
        {
            var dev = bluetoothAdapter.ConnectedDevice.FrontDevice;
            if (SimulatedIdentDelayTime > 0)
            {
                // The event is never set, so WaitOne simply blocks for the whole timeout before
                // the event is disposed.
                using (var mrse = new ManualResetEvent(false))
                {
                    mrse.WaitOne(SimulatedIdentDelayTime);
                }
            }
            return dev;
        }

		/// <summary>
		/// Throws when nothing is connected; otherwise returns the connected front device's sub
		/// devices, or an empty list when it has none or DoRecursiveSearch is false. With three sub
		/// devices and a delay of 500, the call takes about 1.5 seconds.
		/// </summary>
		public override IEnumerable<VvoDevice> IdentifyAndSearchSubDevice(VvoGatewayDevice gateway, CancellationToken cancelationToken, Action<VvoDevice> newDeviceCallback, bool isUsedInParametrization = false)
		{
            var results = new List<VvoDevice>();
            if (bluetoothAdapter.ConnectedDevice == null)
            {
                throw new InvalidOperationException("No connection for DeviceIdentification");
            }
            if ((bluetoothAdapter.ConnectedDevice.FrontDevice.SubDevice != null) && DoRecursiveSearch)
            {
                foreach (var bDev in bluetoothAdapter.ConnectedDevice.FrontDevice.SubDevice)
                {
                    // This changes the shared simulated sub-device object itself, so the flag
                    // stays false in SimuDevices for later calls.
                    bDev.IsBluetoothDevice = false;
                    results.Add(bDev);
                    if (SimulatedIdentDelayTime > 0)
                    {
                        using (var mrse = new ManualResetEvent(false))
                        {
                            mrse.WaitOne(SimulatedIdentDelayTime);
                        }
                    }

					// The callback gets a clone, while the returned list holds the original
					// objects.
					if (newDeviceCallback != null)
						newDeviceCallback(bDev.Clone());
                }
            }
            return results;
        }
    }

    /// <summary>
    /// Pairs one simulated Bluetooth endpoint with the front device reached through it, plus the
    /// advertising frames that endpoint sends.
    /// </summary>
    public class SimuBtDevice
    {
        public VvoBtDevice BluetoothDevice { get; set; }

        public SimuVvoDevice FrontDevice { get; set; }

        /// <summary>
        /// Five frames built by CreateAdvertisingInfo; they stay null for front devices without
        /// WithPlicscom3.
        /// </summary>
        public byte[][] AdvertisingBytes { get; set; }

        /// <summary>
        /// A sub address of length 0 reaches the front device without WithPlicscom3, and length 1
        /// with it; with the flag, length 0 gives null. Longer addresses go to a sub device, with
        /// the leading byte removed first when the flag is set: {0, 3} with the flag looks up {3},
        /// and {2} without it looks up {2}.
        /// </summary>
        internal SimuVvoDevice GetDevice(byte[] subaddress)
        {
            byte count = 0;
            if (subaddress != null) count = (byte)subaddress.Length;
            if (count == 0 && !FrontDevice.WithPlicscom3)
            {
                return FrontDevice;
            }
            if (count == 1 && FrontDevice.WithPlicscom3)
            {
                return FrontDevice;
            }
            if (count == 0 && FrontDevice.WithPlicscom3)
            {
                return null;
            }
            return FrontDevice.GetSubDevice(FrontDevice.WithPlicscom3 ? SnipSubaddress(subaddress) : subaddress);
        }

        /// <summary>
        /// Drops the first byte: {0, 1, 0} becomes {1, 0}. GetDevice calls it only for lengths of 2
        /// or more, so the result is never empty.
        /// </summary>
        private byte[] SnipSubaddress(byte[] subaddress)
        {
            var res = new byte[subaddress.Length - 1];
            for (int i = 0; i < res.Length; i++)
                res[i] = subaddress[i + 1];
            return res;
        }

        /// <summary>
        /// Shows the front device's name wherever the entry is turned into text, such as in lists
        /// or the debugger.
        /// </summary>
        public override string ToString()
        {
            return FrontDevice.DeviceName;
        }

        /// <summary>
        /// Builds five frames for front devices with WithPlicscom3: a fixed frame, the tag, the
        /// name, DtmId plus serial number, and a counter byte with a process value text. Any
        /// exception is swallowed and leaves AdvertisingBytes as it was.
        /// </summary>
        internal void CreateAdvertisingInfo()
        {
            if (FrontDevice.WithPlicscom3)
            {
                try
                {
                    var advertising0 = ByteArray.HexToBytes("4D04010262000000FD73020000000000");
                    var advertising1 = ByteArray.HexToBytes("4D040201").ToList(); //ASCII encoded
                    var adv1_String = ByteArray.AsciiToByteArray(FrontDevice.DeviceTag).ToList();
                    // Short text is zero-padded to 19 bytes, so a three-byte tag gains 16 zeros;
                    // longer text is kept at full length.
                    if ((adv1_String).Count < 19)
                    {
                        adv1_String.AddRange(new byte[19 - adv1_String.Count]);
                    }
                    advertising1.AddRange(adv1_String);

                    var advertising2 = ByteArray.HexToBytes("4D0403").ToList();// ASCII encoded
                    var adv2_String = ByteArray.AsciiToByteArray(FrontDevice.DeviceName).ToList();
                    if ((adv2_String).Count < 19)
                    {
                        adv2_String.AddRange(new byte[19 - adv2_String.Count]);
                    }
                    advertising2.AddRange(adv2_String);

                    var advertising3 = ByteArray.HexToBytes("4D040462000000").ToList();
                    var adv3_String = ByteArray.LongToBytesVVO2(FrontDevice.DtmId).ToList();
                    advertising3.AddRange(adv3_String);

                    adv3_String = ByteArray.LongToBytesVVO2(FrontDevice.SerialNumber).ToList();
                    advertising3.AddRange(adv3_String);
                    int userButtonCounter = 0;

                    // Only the device whose name matches this literal gets a changing counter:
                    // (second / 10) % 5 gives 0 to 4, so second 37 yields 3 and seconds 50 to 59
                    // yield 0.
                    if (FrontDevice.DeviceName == "VEGAFLEX 81")
                    {
                        userButtonCounter = (DateTime.Now.Second / 10) % 5;
                    }
                    var advertising4 = ByteArray.HexToBytes($"4D0405{userButtonCounter:X02}").ToList(); //ASCII encoded
                    // Maps (second + serial) mod 60 onto -10 to about 108: serial 23649171 at
                    // second 29 gives remainder 20, then 20 / 60 * 120 - 10 = 30. long.Parse
                    // throws on a non-numeric serial, which the catch absorbs.
                    var pvValue = ((DateTime.Now.Second + long.Parse(FrontDevice.SerialNumber)) % 60d) / 60d * 120d - 10d;

                    string format = "f2";
                    string unit = "%";

                    // "f2" gives two decimals with the current culture's separator, so 30 becomes
                    // "30.00%" here.
                    var adv4_String = ByteArray.AsciiToByteArray(string.Format("{0:" + format + "}{1}", pvValue, unit)).ToList();
                    advertising4.AddRange(adv4_String);
                    advertising3.AddRange(ByteArray.HexToBytes("01000000")); //Special Device Info index: 01 -> simulate no issue

                    // The order of the five frames matches the order in which they were built
                    // above.
                    AdvertisingBytes = new byte[][] 
                    { 
                        advertising0, 
                            advertising1.ToArray(), 
                            advertising2.ToArray(), 
                            advertising3.ToArray(),
                            advertising4.ToArray()
                    };

                }
                catch (Exception)
                {

                }
            }
        }
    }
}
