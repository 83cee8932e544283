/*
 * Builds a fixed catalogue of simulated Bluetooth-connected field devices once per process and
 * publishes it through one static list. The static constructor creates each entry by pairing a
 * Bluetooth-side description (an address and a short name) with a simulated front device. That
 * front device carries four constructor strings, a flag and a dictionary of named, boxed values.
 * Data only flows outward: callers read SimuDevices, and nothing here reads the entries back or
 * changes them after the final assignment. Because everything is literal data, the rules to keep
 * when editing are the boxed type of each value and the uniqueness of each key.
 */
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.APP.Model.Mock {
  /// <summary>
  /// Holds no per-instance state; the static field and the static constructor are all of its
  /// behaviour, so every instance gives access to the same list. The runtime runs the static
  /// constructor once, before SimuDevices is first read or an instance is first created, so callers
  /// need no setup call of their own.
  /// </summary>
  public class SimuDeviceList {
    /// <summary>
    /// Public and writable, and shared by all callers for the life of the process. The list, each
    /// SimuBtDevice and each VvoData dictionary exist as single objects, so a change one caller
    /// makes through them, such as adding an entry or overwriting a value, is seen by every other
    /// caller. The field is assigned once, at the end of the static constructor. If that
    /// constructor throws, the field is never assigned and every later use of the type raises
    /// TypeInitializationException.
    /// </summary>
    public static List<SimuBtDevice> SimuDevices;

    /// <summary>
    /// Adds nothing of its own. Creating an instance only triggers the static constructor if it has
    /// not run yet, and the instance carries no state, so the list is reached through the type, not
    /// the instance.
    /// </summary>
    public SimuDeviceList() { }

    /// <summary>
    /// Every entry has the same shape, and the dictionaries use one of two key sets. One set uses
    /// dotted "VVO..." names, "VVO1.93.0" set to (uint) 20 and a uint "Serialnumber". The other
    /// sets "VVO1.93.0" to (uint) 0xFFFF and holds "DeviceIdentification.*" keys, mostly as ulong.
    /// Some entries carry neither marker. The second constructor argument matches the dictionary's
    /// serial number, for example "10000030" with SerialNumber 10000030. In the
    /// DeviceIdentification entries, the fourth argument matches DTM_ID, for example "11164" with
    /// 11164. Keep these pairs in step when adding an entry.
    /// </summary>
    static SimuDeviceList() {
      // The dictionary initializers call Dictionary.Add, so a key written twice in one VvoData
      // block throws ArgumentException. That surfaces as TypeInitializationException on first use
      // of the class. Keys that differ only in case stay separate, because the default string
      // comparer is ordinal and case-sensitive. Values keep their literal boxed type: (byte) 3
      // boxes a byte and 61 boxes an int. C# unboxing must name that exact type, so reading the
      // boxed int 61 as uint throws InvalidCastException, and changing a cast here changes which
      // reads succeed. WithPlicscom3 is set true in most entries, false in some, and left unset in
      // the entry whose address is "44".
      List<SimuBtDevice> devices1 = new List<SimuBtDevice>();

      // VEGAPULS 61 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS 61 HART (P2)",
          "20140001",
          "Sensor",
          "11061") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xE6},
            {"VVO2.29.0", 61},
            {"DeviceName", "VEGAPULS 61"},
            {"DeviceTag", "Sensor"},
            {"Distance", "#E#013"},
            {"Current", 8.123f},
            {"DeviceState", (byte) 13},
            {"ServiceFlag", (byte) 0},
            {"CalibrationDateDay", (byte) 10},
            {"CalibrationDateMonth", (byte) 5},
            {"CalibrationDateYear", (ushort) 2015}
          }
        }
      });

      // VEGASON 61 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGASON 61 HART",
          "20140001",
          "Sensor",
          "21061") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xE6},
            {"VVO2.29.0", 61},
            {"DeviceName", "VEGASON 61"},
            {"DeviceTag", "Sensor"},
            {"Distance", "#E#013"},
            {"Current", 8.123f},
            {"DeviceState", (byte) 13},
            {"ServiceFlag", (byte) 0}
          }
        }
      });

      // VEGASON 61 Profibus
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGASON 61 Profibus",
          "20140001",
          "Sensor",
          "22061") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 0x05},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0x770},
            {"VVO2.29.0", 61},
            {"DeviceName", "VEGASON 61"},
            {"DeviceTag", "Sensor"},
            {"ServiceFlag", (byte) 1}
          }
        }
      });

      // VEGASON 61 FF
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGASON 61 FF",
          "20140001",
          "Sensor",
          "24061") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 0x06},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x56474B},
            {"VVO2.159.2.0.0", (uint) 0x770},
            {"VVO2.29.0", 61},
            {"DeviceName", "VEGASON 61"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // VEGASON S  61
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGASON S 61",
          "20140001",
          "Sensor",
          "20061") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 0x00},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0x4E5D},
            {"VVO2.29.0", 61},
            {"DeviceName", "VEGASON S 61"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // VEGASON S  62
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGASON S 62",
          "20140001",
          "Sensor",
          "20062") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 0x00},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0x4E5E},
            {"VVO2.29.0", 62},
            {"DeviceName", "VEGASON S 62"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // VEGAFLEX 61 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAFLEX 61 HART",
          "20140001",
          "Sensor",
          "31061") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xE7},
            {"VVO2.29.0", 61},
            {"DeviceName", "VEGAFLEX 61"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // VEGAFLEX 61 Profibus
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAFLEX 61 Profibus",
          "20140001",
          "Sensor",
          "32061") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 0x05},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0x771},
            {"VVO2.29.0", 61},
            {"DeviceName", "VEGAFLEX 61"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // VEGAFLEX 61 FF
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAFLEX 61 FF",
          "20140001",
          "Sensor",
          "34061") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 0x06},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x56474B},
            {"VVO2.159.2.0.0", (uint) 0x771},
            {"VVO2.29.0", 61},
            {"DeviceName", "VEGAFLEX 61"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // VEGAFLEX 67 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAFLEX 67 HART",
          "20140001",
          "Sensor",
          "31067") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xE7},
            {"VVO2.29.0", 67},
            {"DeviceName", "VEGAFLEX 67"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // VEGAFLEX 67 Profibus
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAFLEX 67 Profibus",
          "20140001",
          "Sensor",
          "32067") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 0x05},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0x771},
            {"VVO2.29.0", 67},
            {"DeviceName", "VEGAFLEX 67"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // VEGAFLEX 67 FF
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAFLEX 67 FF",
          "20140001",
          "Sensor",
          "34067") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 0x06},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x56474B},
            {"VVO2.159.2.0.0", (uint) 0x771},
            {"VVO2.29.0", 67},
            {"DeviceName", "VEGAFLEX 67"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // SOLITRAC 31 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "SOLITRAC 31 HART",
          "20140001",
          "Sensor",
          "71202") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xCA},
            {"VVO2.29.0", 0xCA},
            {"DeviceName", "SOLITRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // MINITRAC 31 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "MINITRAC 31 HART",
          "20140001",
          "Sensor",
          "71203") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xCB},
            {"VVO2.29.0", 0xCB},
            {"DeviceName", "MINITRAC 31"},
            {"DeviceTag", "Sensor"},
            // The level application (1) with the unit of its lin table, which is the
            // ProtracLinSimulator's, as is the data collection: a run of a fixed time, so its
            // count rates are collected manually (DataCollectMode 0; the count-rate steps take 1
            // as automatic), and the standardisation keeps the rate last collected.
            {"ApplicationTypeSel", (byte) 1},
            {"LevelAdjustUnit", (byte) 57},
            {"DataCollectMode", (byte) 0},
            {"StandardizationPulseRate", 0f}
          }
        }
      });

      // Fibertrac 31 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "FIBERTRAC 31 HART",
          "20140001",
          "Sensor",
          "71200") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xC8},
            {"VVO2.29.0", 0xC8},
            {"DeviceName", "FIBERTRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // WEIGHTRAC 31 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "WEIGHTRAC 31 HART",
          "20140001",
          "Sensor",
          "71206") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xCE},
            {"VVO2.29.0", 0xCE},
            {"DeviceName", "WEIGHTRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Fibertrac 31 FF
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "FIBERTRAC 31 FF",
          "20140001",
          "Sensor",
          "74200") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 6},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x56474B},
            {"VVO2.159.2.0.0", (uint) 0xCF2},
            {"VVO2.29.0", 0xC8},
            {"DeviceName", "FIBERTRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Minitrac 31 FF
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "MINITRAC 31 FF",
          "20140001",
          "Sensor",
          "74203") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 6},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x56474B},
            {"VVO2.159.2.0.0", (uint) 0xCF5},
            {"VVO2.29.0", 0xCB},
            {"DeviceName", "MINITRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Solitrac 31 FF
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "SOLITRAC 31 FF",
          "20140001",
          "Sensor",
          "74202") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 6},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x56474B},
            {"VVO2.159.2.0.0", (uint) 0xCF4},
            {"VVO2.29.0", 0xCA},
            {"DeviceName", "SOLITRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Weightrac 31 FF
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "WEIGHTRAC 31 FF",
          "20140001",
          "Sensor",
          "74206") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 6},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x56474B},
            {"VVO2.159.2.0.0", (uint) 0xCF8},
            {"VVO2.29.0", 0xCE},
            {"DeviceName", "WEIGHTRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Pointrac 31 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "POINTRAC 31 HART",
          "20140001",
          "Sensor",
          "71197") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xC5},
            {"VVO2.29.0", 0xC5},
            {"DeviceName", "POINTRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Pointrac 31 FF
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "POINTRAC 31 FF",
          "20140001",
          "Sensor",
          "74197") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 6},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x56474B},
            {"VVO2.159.2.0.0", (uint) 0xD48},
            {"VVO2.29.0", 0xC5},
            {"DeviceName", "POINTRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Fibertrac 31 Profibus
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "FIBERTRAC 31 Profibus",
          "20140001",
          "Sensor",
          "72200") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 5},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xCF2},
            {"VVO2.29.0", 0xC8},
            {"DeviceName", "FIBERTRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Minitrac 31 Profibus
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "MINITRAC 31 Profibus",
          "20140001",
          "Sensor",
          "72203") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 5},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xCF5},
            {"VVO2.29.0", 0xCB},
            {"DeviceName", "MINITRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Pointrac 31 Profibus
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "POINTRAC 31 Profibus",
          "20140001",
          "Sensor",
          "72197") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 5},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xD48},
            {"VVO2.29.0", 0xC5},
            {"DeviceName", "POINTRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Solitrac 31 Profibus
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "SOLITRAC 31 Profibus",
          "20140001",
          "Sensor",
          "72202") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 5},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xCF4},
            {"VVO2.29.0", 0xCA},
            {"DeviceName", "SOLITRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Weightrac 31 Profibus
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "WEIGHTRAC 31 Profibus",
          "20140001",
          "Sensor",
          "72206") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 5},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xCF8},
            {"VVO2.29.0", 0xCE},
            {"DeviceName", "WEIGHTRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Fibertrac 31 HART SIL
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "FIBERTRAC 31 HART SIL",
          "20140001",
          "Sensor",
          "71223") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xDF},
            {"VVO2.29.0", 0xDF},
            {"DeviceName", "FIBERTRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Solitrac 31 HART SIL
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "SOLITRAC 31 HART SIL",
          "20140001",
          "Sensor",
          "71211") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xD3},
            {"VVO2.29.0", 0xD3},
            {"DeviceName", "SOLITRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Minitrac 31 HART SIL
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "MINITRAC 31 HART SIL",
          "20140001",
          "Sensor",
          "71210") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xD2},
            {"VVO2.29.0", 0xD2},
            {"DeviceName", "MINITRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Pointrac 31 HART SIL
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "POINTRAC 31 HART SIL",
          "20140001",
          "Sensor",
          "71196") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xC4},
            {"VVO2.29.0", 0xC4},
            {"DeviceName", "POINTRAC 31"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Calibration VEGACAL 62 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGACAL 62 HART",
          "20140001",
          "Sensor",
          "61062") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xE3},
            {"VVO2.29.0", 0x3E},
            {"DeviceName", "VEGACAL 62"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Calibration VEGACAL 62 Profibus
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGACAL 62 Profibus",
          "20140001",
          "Sensor",
          "62062") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 5},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0x76E},
            {"VVO2.29.0", 0x3E},
            {"DeviceName", "VEGACAL 62"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Calibration VEGACAL 62 FF
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGACAL 62 FF",
          "20140001",
          "Sensor",
          "64062") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 6},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x56474B},
            {"VVO2.159.2.0.0", (uint) 0x76E},
            {"VVO2.29.0", 0x3E},
            {"DeviceName", "VEGACAL 62"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Bar 51 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGABAR 51 HART",
          "20140001",
          "Sensor",
          "51051") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xE2},
            {"VVO2.29.0", 0x33},
            {"DeviceName", "VEGABAR 51"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Bar 51 Profibus
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGABAR 51 Profibus",
          "20140001",
          "Sensor",
          "52051") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 5},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0x76F},
            {"VVO2.29.0", 0x33},
            {"DeviceName", "VEGABAR 51"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Bar 51 FF
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGABAR 51 FF",
          "20140001",
          "Sensor",
          "54051") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 6},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x56474B},
            {"VVO2.159.2.0.0", (uint) 0x76F},
            {"VVO2.29.0", 0x33},
            {"DeviceName", "VEGABAR 51"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Differential 65 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGADIF 65 HART",
          "20140001",
          "Sensor",
          "81065") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xE1},
            {"VVO2.29.0", 0x41},
            {"DeviceName", "VEGADIF 65"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Differential 65 Profibus
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGADIF 65 Profibus",
          "20140001",
          "Sensor",
          "82065") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 5},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xBFB},
            {"VVO2.29.0", 0x41},
            {"DeviceName", "VEGADIF 65"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Differential 65 FF
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGADIF 65 FF",
          "20140001",
          "Sensor",
          "84065") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 6},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x56474B},
            {"VVO2.159.2.0.0", (uint) 0xBFB},
            {"VVO2.29.0", 0x41},
            {"DeviceName", "VEGADIF 65"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // WELL 5x HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAWELL 5x",
          "20140001",
          "Sensor",
          "51150") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO1.93.7", (byte) 3},
            {"Serialnumber", (uint) 20140001},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0xDD},
            {"VVO2.29.0", 0x96},
            {"DeviceName", "VEGAWELL 5x"},
            {"DeviceTag", "Sensor"}
          }
        }
      });

      // Pulse 64 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS 64 HART",
          "20140001",
          "Sensor",
          "11164") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF    },
            { "DeviceIdentification.ManufacturerID", (ulong) 0x62     },
            { "DeviceIdentification.DeviceType",     (ulong) 0x62BE    },
            { "DeviceIdentification.FieldbusType",   (byte) 1         },
            { "DeviceIdentification.SensorType",     (byte) 4         },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001 },
            { "DeviceIdentification.DTM_ID",         (ulong) 11164    },
            { "DeviceName",                          "VEGAPULS 64"    },
            { "DeviceTag",                           "Sensor"         },
            { "SW_VersionSystem",                    (ushort) 1       },
            { "SW_VersionFunction",                  (uint) 9         },
            { "FirmwareVersion",                     (uint) 4000000   },
            { "SW_VersionError",                     (ushort) 9       },
            { "SW_VersionCustomer",                  (uint) 9         },
            { "SoftwareVersion",                     "4.0.0"          },
            { "HardwareVersion",                     "1.0.2"          },
            { "ApplicationLocked",                   (byte) 0         },
            // The PIN verification's lock reads the last lock's checksum and time, the change counter and date.
            { "ParameterModificationChecksumLastLock_Crc32Value", "5A3C9E01" },
            { "ParameterModificationChecksumLastLock_TimeStamp", (long) 1715938200 },
            { "ParameterModificationInfo_GlobalChangeCounter", (long) 12 },
            { "GlobalChangeYear", (ushort) 2024 }, { "GlobalChangeMonth", (byte) 5 }, { "GlobalChangeDay", (byte) 17 },
            { "GlobalChangeHour", (byte) 9 }, { "GlobalChangeMinute", (byte) 30 }, { "GlobalChangeSecond", (byte) 0 },
            { "DeviceStatusAscii_DeviceStatusAscii", "OK" },
            // The parameterization state, action and PIN that the demo stack's SIL lock answers with.
            { "ParameterizationState_State", 0 }, { "Action_Parameterization_Action", 0 }, { "Action_Parameterization_PIN", 0 },
            { "DeviceUnit",                          (byte) 45        },
            { "FalseSignalFunctionSel",              (byte) 0         },
            { "FalseSignalFunctionDistance",         0f               },
            { "FalseSignal",                         "1;0;0;"         },
            // Measured values with their state, sensor state, damping and the event memory
            // (time;kind;code;state;value;old value, kind P parameter change, S security, else status)
            { "Distance",                            2.346f           },
            { "Percent",                             64.3f            },
            { "MeasuredValueStatus",                 (byte) 0         },
            { "NamurState",                          (byte) 0         },
            { "ZalvarenState",                       (uint) 0         },
            { "DetailedState",                       ""               },
            { "ElectronicsTemperature",              31.5f            },
            { "MeasurementReliability",              42.7f            },
            { "Damping",                             1.0f             },
            { "EventMemory_Counter",                 (long) 4         },
            { "EventMemory_Count",                   (byte) 4         },
            { "EventMemory_Entry", new[] { "2025-01-14T07:30:00;E;0;0", "2025-02-03T11:05:00;E;13;4", "2025-02-03T11:20:00;E;0;0", "2025-03-10T09:00:00;P;;;1.0;2.0" } },
            // The register table: the float format the registers are read with, the address and register set 3.
            { "FloatingPointFormat_FloatingPointFormatCode", (byte) 0 },
            { "ModbusCommSettings_Address",          (byte) 246       },
            { "ModbusRegisterSet3_Status",           (byte) 0         },
            { "ModbusRegisterSet3_Pv",               2.346f           },
            // The clock, display areas and assistants (linearisation, adjustment, tank table).
            { "Time_Year",                           (ushort) 2024    },
            { "Time_Month",                          (byte) 5         },
            { "Time_Day",                            (byte) 17        },
            { "Time_Hour",                           (byte) 9         },
            { "Time_Minute",                         (byte) 30        },
            { "Time_Second",                         (byte) 0         },
            { "Time_Meridiem",                       (byte) 0         },
            { "TimeFormat",                          (byte) 0         },
            { "LedRangesNumRanges_SignalisationStyle", (byte) 2       },
            { "LedRangeColourRange1_UpperValue",     2.0f             },
            { "LedRangeColourRange2_UpperValue",     5.0f             },
            { "LedRangeColourRange3_UpperValue",     8.0f             },
            { "LedRangeColourRange4_UpperValue",     10.0f            },
            { "LedRangeColourRange1_ColourRgbValue", (uint) 0x00FF00  },
            { "LedRangeColourRange2_ColourRgbValue", (uint) 0xFFFF00  },
            { "LedRangeColourRange3_ColourRgbValue", (uint) 0xFF0000  },
            { "LedRangeColourRange4_ColourRgbValue", (uint) 0x0000FF  },
            { "LedRangeColourRange5_ColourRgbValue", (uint) 0xFFFFFF  },
            { "FbUnitSel",                           (byte) 45        },
            { "FbAdjustFormat",                      (byte) 2         },
            { "FbSensorValue",                       3.25f            },
            { "Application_MediumType",              (byte) 0         },
            { "Application_ApplicationTypeLiquids",  (byte) 0         },
            { "Application_VesselHeight_MeasureEnd", 9.0f             },
            { "Level_AdjustmentData_MinPhysicalValue", 10.0f          },
            { "Level_AdjustmentData_MaxPhysicalValue", 1.0f           },
            { "Level_AdjustmentData_MinPercentValue", 0.0f            },
            { "Level_AdjustmentData_MaxPercentValue", 100.0f          },
            { "Interface_Scaling_MinScaledValue",    0.0f             },
            { "Interface_Scaling_MaxScaledValue",    5000.0f          },
            { "Interface_Scaling_ScalingUnit",       (ushort) 41      },
            { "Interface_Scaling_DecimalPlacesDisplay", (byte) 1      },
            { "Level_Scaling_ScalingUnit",           (ushort) 41      },
            { "LinarizationCurve_VesselHeight",      9.0f             },
            { "LinarizationCurve_SensorZeroToVesselTopDistance", 1.0f },
            { "Level_PhysicalDistanceAndHeightValues_Value1", 4.2f    },
            { "LinarizationPoints1And2_FirstLevelValue", 0f }, { "LinarizationPoints1And2_FirstVolumeValue", 0f },
            { "LinarizationPoints1And2_SecondLevelValue", 50f }, { "LinarizationPoints1And2_SecondVolumeValue", 40f },
            { "LinarizationPoints3And4_FirstLevelValue", 100f }, { "LinarizationPoints3And4_FirstVolumeValue", 100f },
            { "LinarizationPoints3And4_SecondLevelValue", 0f }, { "LinarizationPoints3And4_SecondVolumeValue", 0f },
            { "FbSourceBlock",                       (byte) 0         },
            { "FbTag",                               "Input 1"        },
            { "FirmwareVersionAscii",                "4.0.0"          },
            { "HW_VersionAscii",                     "1.0.2"          },
          }
        }
      });

      // Pulse 69 HART
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS 69 HART",
          "20140001",
          "Sensor",
          "11169") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF    },
            { "DeviceIdentification.ManufacturerID", (ulong) 0x62     },
            { "DeviceIdentification.DeviceType",     (ulong) 0x62C1    },
            { "DeviceIdentification.FieldbusType",   (byte) 1         },
            { "DeviceIdentification.SensorType",     (byte) 4         },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001 },
            { "DeviceIdentification.DTM_ID",         (ulong) 11169    },
            { "DeviceName",                          "VEGAPULS 69"          },
            { "DeviceTag",                           "Sensor"         },
            { "SW_VersionSystem",                    (ushort) 1            },
            { "SW_VersionFunction",                  (uint) 9              },
            { "SW_VersionError",                     (ushort) 9            },
            { "SW_VersionCustomer",                  (uint) 9              },
            { "ApplicationLocked",                   (byte) 0         },
          }
        }
      });

      // Pulse 69 Profibus
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS 69 Profibus",
          "20140001",
          "Sensor",
          "12169") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF    },
            { "DeviceIdentification.ManufacturerID", (ulong) 0x62     },
            { "DeviceIdentification.DeviceType",     (ulong) 0xBFA    },
            { "DeviceIdentification.FieldbusType",   (byte) 2         },
            { "DeviceIdentification.SensorType",     (byte) 4         },
            { "DeviceIdentification.SerialNumber",   20140001         },
            { "DeviceIdentification.DTM_ID",         (ulong) 12169    },
            { "DeviceName",                          "VEGAPULS 69"          },
            { "DeviceTag",                           "Sensor"         },
            { "SW_VersionSystem",                    (ushort) 1            },
            { "SW_VersionFunction",                  (uint) 9              },
            { "SW_VersionError",                     (ushort) 9            },
            { "SW_VersionCustomer",                  (uint) 9              }
          }
        }
      });

      // Pulse 69 FF
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS 69 FF",
          "20140001",
          "Sensor",
          "14169") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF    },
            { "DeviceIdentification.ManufacturerID", (ulong) 5654347  },
            { "DeviceIdentification.DeviceType",     (ulong) 0xBFA    },
            { "DeviceIdentification.FieldbusType",   (byte) 3         },
            { "DeviceIdentification.SensorType",     (byte) 4         },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001 },
            { "DeviceIdentification.DTM_ID",         (ulong) 14169    },
            { "DeviceName",                          "VEGAPULS 69"          },
            { "DeviceTag",                           "Sensor"         },
            { "SW_VersionSystem",                    (ushort) 1            },
            { "SW_VersionFunction",                  (uint) 9              },
            { "SW_VersionError",                     (ushort) 9            },
            { "SW_VersionCustomer",                  (uint) 9              }
          }
        }
      });

      // Bar 80
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGABAR 80 series HART",
          "20140001",
          "Sensor",
          "51180") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 98        },
            { "DeviceIdentification.DeviceType",     (ulong) 0x62C3    },
            { "DeviceIdentification.FieldbusType",   (byte) 1          },
            { "DeviceIdentification.SensorType",     (byte) 1          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 51180     },
            { "DeviceName",                          "VEGABAR 80"           },
            { "DeviceTag",                           "Sensor"          },
            // Adjustment in m, scaling in l and the lin table (LinTabX/LinTabY in %, read and
            // written in pairs) of the linearisation table and its assistant.
            { "DeviceUnits_PhysicalValueUnit",       (byte) 45         },
            { "AdjustmentData_MinPhysicalValue",     0.0f              },
            { "AdjustmentData_MaxPhysicalValue",     5.0f              },
            { "AdjustmentData_MinPercentValue",      0.0f              },
            { "AdjustmentData_MaxPercentValue",      100.0f            },
            { "UnitGroup_ScalingUnitGroup",          (byte) 2          },
            { "Scaling_ScalingUnit",                 (byte) 41         },
            { "Scaling_DecimalPlacesDisplay",        (byte) 1          },
            { "Scaling_MinScaledValue",              0.0f              },
            { "Scaling_MaxScaledValue",              2000.0f           },
            { "LinarizationCurve_VesselHeight",      5.0f              },
            { "LinarizationCurve_SensorZeroToVesselTopDistance", 0.0f  },
            { "LinTabX[0]", 0f }, { "LinTabX[1]", 50f }, { "LinTabX[2]", 100f }, { "LinTabX[3]", 0f },
            { "LinTabY[0]", 0f }, { "LinTabY[1]", 40f }, { "LinTabY[2]", 100f }, { "LinTabY[3]", 0f },
            { "SW_VersionSystem",                    (ushort) 1             },
            { "SW_VersionFunction",                  (uint) 9               },
            { "SW_VersionError",                     (ushort) 9             },
            { "SW_VersionCustomer",                  (uint) 9               }
          }
        }
      });

      // Bar 20/30
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("42"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGABAR 20/30 series",
          "10000030",
          "Sensor",
          "50110") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 98        },
            { "DeviceIdentification.DeviceType",     (ulong) 0xC3BE    },
            { "DeviceIdentification.FieldbusType",   (byte) 0          },
            { "DeviceIdentification.SensorType",     (byte) 1          },
            { "DeviceIdentification.SerialNumber",   (ulong) 10000030  },
            { "DeviceIdentification.DTM_ID",         (ulong) 50110     },
            { "DeviceName",                          "VEGABAR 2x"           },
            { "DeviceTag",                           "Sensor"          },
            { "SW_VersionSystem",                    (ushort) 1             },
            { "SW_VersionFunction",                  (uint) 9               },
            { "SW_VersionError",                     (ushort) 9             },
            { "SW_VersionCustomer",                  (uint) 9               }
          }
        }
      });

      // Puls 2x
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("44"),
          ShortName = "10000044"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS 31",
          "10000044",
          "Sensor",
          "11120") {
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceName",                          "VEGAPULS 31"     },
            { "DeviceTag",                           "Sensor"          },
            { "SW_VersionFunction",                  (uint) 9          },
            { "DeviceUnit",                          (byte) 45         },
            { "FalseSignalFunctionSel",              (byte) 0          },
            { "FalseSignalFunctionDistance",         0f                },
            { "FalseSignal",                         "1;0;0;"          },
            // The lin table in %, read as the FMCW sensors' point pairs (level, volume).
            { "LinarizationPoints1And2_FirstLevelValue", 0f }, { "LinarizationPoints1And2_FirstVolumeValue", 0f },
            { "LinarizationPoints1And2_SecondLevelValue", 50f }, { "LinarizationPoints1And2_SecondVolumeValue", 40f },
            { "LinarizationPoints3And4_FirstLevelValue", 100f }, { "LinarizationPoints3And4_FirstVolumeValue", 100f },
            { "LinarizationPoints3And4_SecondLevelValue", 0f }, { "LinarizationPoints3And4_SecondVolumeValue", 0f }
          }
        }
      });

      // Dif 80
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGADIF 80 series HART",
          "23149013",
          "Sensor",
          "81180") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 98        },
            { "DeviceIdentification.DeviceType",     (ulong) 0x62C0    },
            { "DeviceIdentification.FieldbusType",   (byte) 1          },
            { "DeviceIdentification.SensorType",     (byte) 2          },
            { "DeviceIdentification.SerialNumber",   (ulong) 23149013  },
            { "DeviceIdentification.DTM_ID",         (ulong) 81180     },
            { "DeviceName",                          "VEGADIF 80"      },
            { "DeviceTag",                           "Sensor"          },
            { "SW_VersionSystem",                    (ushort) 1        },
            { "SW_VersionFunction",                  (uint) 9          },
            { "SW_VersionError",                     (ushort) 9        },
            { "SW_VersionCustomer",                  (uint) 9          }
          }
        }
      });

      // Bar 80
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGABAR 80 series",
          "20140001",
          "Sensor",
          "50180") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 98        },
            { "DeviceIdentification.DeviceType",     (ulong) 50180     },
            { "DeviceIdentification.FieldbusType",   (byte) 0          },
            { "DeviceIdentification.SensorType",     (byte) 1          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 50180     },
            { "DeviceName",                          "VEGABAR 80"      },
            { "DeviceTag",                           "Sensor"          },
            { "SW_VersionSystem",                    (ushort) 1        },
            { "SW_VersionFunction",                  (uint) 9          },
            { "SW_VersionError",                     (ushort) 9        },
            { "SW_VersionCustomer",                  (uint) 9          }
          }
        }
      });

      // Bar 80
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGABAR 80 series Profibus",
          "20140001",
          "Sensor",
          "52180") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 98        },
            { "DeviceIdentification.DeviceType",     (ulong) 0xBF9     },
            { "DeviceIdentification.FieldbusType",   (byte) 2          },
            { "DeviceIdentification.SensorType",     (byte) 1          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 52180     },
            { "DeviceName",                          "VEGABAR 80"      },
            { "DeviceTag",                           "Sensor"          },
            { "SW_VersionSystem",                    (ushort) 1        },
            { "SW_VersionFunction",                  (uint) 9          },
            { "SW_VersionError",                     (ushort) 9        },
            { "SW_VersionCustomer",                  (uint) 9          },
            { "PA_PB_BlockObject_ProfileRevision",   new byte[] {3, 2} },
          }
        }
      });

      // Bar 80
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGABAR 80 series FF",
          "20140001",
          "Sensor",
          "54180") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 5654347   },
            { "DeviceIdentification.DeviceType",     (ulong) 0xBF9     },
            { "DeviceIdentification.FieldbusType",   (byte) 3          },
            { "DeviceIdentification.SensorType",     (byte) 1          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 54180     },
            { "DeviceName",                          "VEGABAR 80"      },
            { "DeviceTag",                           "Sensor"          },
            { "SW_VersionSystem",                    (ushort) 1        },
            { "SW_VersionFunction",                  (uint) 9          },
            { "SW_VersionError",                     (ushort) 9        },
            { "SW_VersionCustomer",                  (uint) 9          }
          }
        }
      });

      // Bar 80
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGABAR 80 series HART SIL",
          "20140001",
          "Sensor",
          "51181") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 98        },
            { "DeviceIdentification.DeviceType",     (ulong) 0x62C2    },
            { "DeviceIdentification.FieldbusType",   (byte) 1          },
            { "DeviceIdentification.SensorType",     (byte) 1          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 51181     },
            { "DeviceName",                          "VEGABAR 80"      },
            { "DeviceTag",                           "Sensor"          },
            { "SW_VersionSystem",                    (ushort) 1        },
            { "SW_VersionFunction",                  (uint) 9          },
            { "SW_VersionError",                     (ushort) 9        },
            { "SW_VersionCustomer",                  (uint) 9          }
          }
        }
      });

      // Flex 80
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAFLEX 80 series HART",
          "20140001",
          "Sensor",
          "31180") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0",                                   (uint) 0xFFFF     },
            {"DeviceIdentification.ManufacturerID",         (ulong) 98        },
            {"DeviceIdentification.DeviceType",             (ulong) 0x62D5    },
            {"DeviceIdentification.FieldbusType",           (byte) 1          },
            {"DeviceIdentification.SensorType",             (byte) 5          },
            {"DeviceIdentification.SerialNumber",           (ulong) 20140001  },
            {"DeviceIdentification.DTM_ID",                 (ulong) 31180     },
            {"DeviceName",                                  "VEGAFLEX 80"     },
            {"DeviceTag",                                   "Sensor"          },
            // Medium and probe type, the distance of the level and the false signal commands with
            // their distance: of the probe (ProfileManualAction) and of the false signal memory.
            {"DeviceUnit",                                  (byte) 45         },
            {"MediumType",                                  (byte) 0          },
            {"ProbeFlex_Type",                              (byte) 100        },
            {"Level_PhysicalDistanceAndHeightValues_Value1", 1.85f            },
            {"ProfileManualAction_Action",                  (byte) 1          },
            {"ProfileManualAction_Distance",                0f                },
            {"FalseSignalFunctionSel",                      (byte) 0          },
            {"FalseSignalFunctionDistance",                 0f                },
            {"UpperERCalculationResult_Valid",              (byte) 1          },
            {"UpperERCalculationResult_UpperERValue",       (float) 1.2340    },
            {"UpperERCalculation_Distance",                 (float) 0.0000    },
            {"UpperERCalculation_Action",                   (byte) 0          },
            {"ERValue",                                     (float) 1.2000    },
            {"LowerERCalculationResult_Valid",              (byte) 0          },
            {"LowerERCalculationResult_UpperERValue",       (float) 1.2340    },
            {"LowerERCalculation_Distance",                 (float) 0.0000    },
            {"LowerERCalculation_Action",                   (byte) 0          },
            {"LowerERCalculationResult_LowerERValue",       (float) 1.8000    },
            {"EndOfProbeErConfig_Er",                       (float) 1.1000    },
            {"ProbeLengthCalculation_Action",               (byte) 0          },
            {"ProbeLengthCalculationResult_Valid",          (byte) 1          },
            {"ProbeLengthCalculationResult_ProbeLength",    (float) 111.0000  },
            {"SW_VersionSystem",                            (ushort) 1        },
            {"SW_VersionFunction",                          (uint) 9          },
            {"SW_VersionError",                             (ushort) 9        },
            {"SW_VersionCustomer",                          (uint) 9          },
            {"ApplicationLocked",                           (byte) 0          },
            {"ApplicationTypeLiquids",                      (byte) 0          },
            {"ApplicationTypeSolids",                       (byte) 0          },
            // Adjustment (distances of 0 % and 100 %), level scaling in l, the vessel below its
            // socket and the lin table (LinTabX/LinTabY in % of the vessel, read in pairs).
            {"Level_AdjustmentData_MinPhysicalValue",       6.0f              },
            {"Level_AdjustmentData_MaxPhysicalValue",       0.5f              },
            {"Level_AdjustmentData_MinPercentValue",        0.0f              },
            {"Level_AdjustmentData_MaxPercentValue",        100.0f            },
            {"Level_Scaling_MinScaledValue",                0.0f              },
            {"Level_Scaling_MaxScaledValue",                3000.0f           },
            {"Level_Scaling_ScalingUnit",                   (byte) 41         },
            {"Level_Scaling_DecimalPlacesDisplay",          (byte) 0          },
            {"LinarizationCurve_VesselHeight",              5.5f              },
            {"LinarizationCurve_SensorZeroToVesselTopDistance", 0.5f          },
            {"LinTabX[0]", 0f }, {"LinTabX[1]", 50f }, {"LinTabX[2]", 100f }, {"LinTabX[3]", 0f },
            {"LinTabY[0]", 0f }, {"LinTabY[1]", 40f }, {"LinTabY[2]", 100f }, {"LinTabY[3]", 0f }
          }
        }
      });

      // Flex 80
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAFLEX 80 series HART SIL",
          "20140001",
          "Sensor",
          "31181") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 98        },
            { "DeviceIdentification.DeviceType",     (ulong) 25300     },
            { "DeviceIdentification.FieldbusType",   (byte) 1          },
            { "DeviceIdentification.SensorType",     (byte) 5          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 31181     },
            { "DeviceName",                          "VEGAFLEX 80"     },
            { "DeviceTag",                           "Sensor"          },
            { "SW_VersionSystem",                    (ushort) 1        },
            { "SW_VersionFunction",                  (uint) 9          },
            { "SW_VersionError",                     (ushort) 9        },
            { "SW_VersionCustomer",                  (uint) 9          }
          }
        }
      });

      // Flex 80
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAFLEX 80 series Modbus",
          "20140001",
          "Sensor",
          "35180") {
           WithPlicscom3 = true,
           VvoData = new Dictionary<string, object> {
            { "VVO1.93.0",                                  (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID",        (ulong) 98        },
            { "DeviceIdentification.DeviceType",            (ulong) 35180     },
            { "DeviceIdentification.FieldbusType",          (byte) 1          },
            { "DeviceIdentification.SensorType",            (byte) 5          },
            { "DeviceIdentification.SerialNumber",          (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",                (ulong) 35180     },
            { "DeviceName",                                 "VEGAFLEX 80 Modbus"    },
            { "DeviceTag",                                  "Sensor"          },
            { "UpperERCalculationResult_Valid",             (byte) 1          },
            { "UpperERCalculationResult_UpperERValue",      (float) 1.2340    },
            { "UpperERCalculation_Distance",                (float) 0.0000    },
            { "UpperERCalculation_Action",                  (byte) 0          },
            { "ERValue",                                    (float) 1.2000    },
            { "LowerERCalculationResult_Valid",             (byte) 0          },
            { "LowerERCalculationResult_UpperERValue",      (float) 1.2340    },
            { "LowerERCalculation_Distance",                (float) 0.0000    },
            { "LowerERCalculation_Action",                  (byte) 0          },
            { "LowerERCalculationResult_LowerERValue",      (float) 1.8000    },
            { "EndOfProbeErConfig_Er",                      (float) 1.1000    },
            { "ProbeLengthCalculation_Action",              (byte) 0          },
            { "ProbeLengthCalculationResult_Valid",         (byte) 1          },
            { "ProbeLengthCalculationResult_ProbeLength",   (float) 111.0000  },
            { "SW_VersionSystem",                           (ushort) 1        },
            { "SW_VersionFunction",                         (uint) 9          },
            { "SW_VersionError",                            (ushort) 9        },
            { "SW_VersionCustomer",                         (uint) 9          },
            { "ApplicationLocked",                          (byte) 0          },
            { "ApplicationTypeLiquids",                     (byte) 0          },
            { "ApplicationTypeSolids",                      (byte) 0          }
           }
        }
      });

      // Flex 80
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAFLEX 80 series Profibus",
          "20140001",
          "Sensor",
          "32180") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF    },
            { "DeviceIdentification.ManufacturerID", (ulong) 98       },
            { "DeviceIdentification.DeviceType",     (ulong) 0xBF5    },
            { "DeviceIdentification.FieldbusType",   (byte) 2         },
            { "DeviceIdentification.SensorType",     (byte) 5         },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001 },
            { "DeviceIdentification.DTM_ID",         (ulong) 32180    },
            { "DeviceName",                          "VEGAFLEX 80"    },
            { "DeviceTag",                           "Sensor"         },
            { "SW_VersionSystem",                    (ushort) 1       },
            { "SW_VersionFunction",                  (uint) 9         },
            { "SW_VersionError",                     (ushort) 9       },
            { "SW_VersionCustomer",                  (uint) 9         },
            { "PA_PB_BlockObject_ProfileRevision",   new byte[] {3, 2}}
          }
        }
      });

      // Flex 80
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAFLEX 80 series FF",
          "20140001",
          "Sensor",
          "34180") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF    },
            { "DeviceIdentification.ManufacturerID", (ulong) 5654347  },
            { "DeviceIdentification.DeviceType",     (ulong) 0xBF5    },
            { "DeviceIdentification.FieldbusType",   (byte) 3         },
            { "DeviceIdentification.SensorType",     (byte) 5         },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001 },
            { "DeviceIdentification.DTM_ID",         (ulong) 34180    },
            { "DeviceName",                          "VEGAFLEX 80"    },
            { "DeviceTag",                           "Sensor"         },
            { "SW_VersionSystem",                    (ushort) 1       },
            { "SW_VersionFunction",                  (uint) 9         },
            { "SW_VersionError",                     (ushort) 9       },
            { "SW_VersionCustomer",                  (uint) 9         }
          }
        }
      });

      // Wl S 61
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS WL S61 HART",
          "20140001",
          "Sensor",
          "10171") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF    },
            { "DeviceIdentification.ManufacturerID", (ulong) 98       },
            { "DeviceIdentification.DeviceType",     (ulong) 10171    },
            { "DeviceIdentification.FieldbusType",   (byte) 1         },
            { "DeviceIdentification.SensorType",     (byte) 4         },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001 },
            { "DeviceIdentification.DTM_ID",         (ulong) 10171    },
            { "DeviceName",                          "VEGAPULS WL S61" },
            { "DeviceTag",                           "Sensor"         },
          }
        }
      });

      // Wl 61
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS WL 61 HART",
          "20140001",
          "Sensor",
          "11171") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 98        },
            { "DeviceIdentification.DeviceType",     (ulong) 0x62C7    },
            { "DeviceIdentification.FieldbusType",   (byte) 1          },
            { "DeviceIdentification.SensorType",     (byte) 4          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 11171     },
            { "DeviceName",                          "VEGAPULS WL 61"  },
            { "DeviceTag",                           "Sensor"          },
          }
        }
      });

      // Pulse 61
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS 61 HART",
          "20140001",
          "Sensor",
          "11161") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 98        },
            { "DeviceIdentification.DeviceType",     (ulong) 0x62DC    },
            { "DeviceIdentification.FieldbusType",   (byte) 1          },
            { "DeviceIdentification.SensorType",     (byte) 4          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 11161     },
            { "DeviceName",                          "VEGAPULS 61"     },
            { "DeviceTag",                           "Sensor"          },
            { "ApplicationLocked",                   (byte) 0          },
          }
        }
      });

      // Wl 61
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS WL 61 Profibus",
          "20140001",
          "Sensor",
          "12171") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 98        },
            { "DeviceIdentification.DeviceType",     (ulong) 0xCDB     },
            { "DeviceIdentification.FieldbusType",   (byte) 2          },
            { "DeviceIdentification.SensorType",     (byte) 4          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 12171     },
            { "DeviceName",                          "VEGAPULS WL 61"  },
            { "DeviceTag",                           "Sensor"          },
          }
        }
      });

      // Pulse 61
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS 61 Profibus",
          "20140001",
          "Sensor",
          "12161") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 98        },
            { "DeviceIdentification.DeviceType",     (ulong) 0xBFC     },
            { "DeviceIdentification.FieldbusType",   (byte) 2          },
            { "DeviceIdentification.SensorType",     (byte) 4          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 12161     },
            { "DeviceName",                          "VEGAPULS 61"     },
            { "DeviceTag",                           "Sensor"          },
          }
        }
      });

      // Wl 61
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS WL 61 FF",
          "20140001",
          "Sensor",
          "14171") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 5654347   },
            { "DeviceIdentification.DeviceType",     (ulong) 0xCDB     },
            { "DeviceIdentification.FieldbusType",   (byte) 3          },
            { "DeviceIdentification.SensorType",     (byte) 4          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 14171     },
            { "DeviceName",                          "VEGAPULS WL 61"  },
            { "DeviceTag",                           "Sensor"          },
          }
        }
      });

      // Pulse 61
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGAPULS 61 FF",
          "20140001",
          "Sensor",
          "14161") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 5654347   },
            { "DeviceIdentification.DeviceType",     (ulong) 0xBFC     },
            { "DeviceIdentification.FieldbusType",   (byte) 3          },
            { "DeviceIdentification.SensorType",     (byte) 4          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 14161     },
            { "DeviceName",                          "VEGAPULS 61"     },
            { "DeviceTag",                           "Sensor"          },
          }
        }
      });

      // Plicsmobile T81
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSMOBILE"
        },
        FrontDevice = new SimuVvoDevice(
          "PLICSMOBILE T81",
          "20140001",
          "Sensor",
          "160763") {
          WithPlicscom3 = false,
          VvoData = new Dictionary<string, object>
          {
            { "VVO1.93.0",                           (uint) 20         },
            { "VVO2.159.1.0.0",                      (uint) 0x62       },
            { "VVO2.159.2.0.0",                      (uint) 0x2FB      },
            { "VVO2.29.0",                           (uint) 0x2FB      },
            { "VVO1.93.7",                           (byte) 0          },
            { "Serialnumber",                        (uint) 20140001   },
            { "DeviceName",                          "PLICSMOBILE T81" },
            { "FbSensorCommunicationStatistics",     "10/20/30"        },
            // The first measuring point: its tag and the HART address of its sensor.
            { "FbTag",                               "Tank 1"          },
            { "FbSensorAddress",                     (byte) 1          },
            // The VIS message's measured value trigger: the measuring point's threshold (%) and the
            // minimum sending interval (s); the battery's capacity and its message threshold (%).
            { "CbThreshold",                         80.0f             },
            { "MbMinTimeIntervall",                  (uint) 300        },
            { "MaxBatteryCapacity",                  (uint) 2500       },
            { "MbThreshold",                         (byte) 20         },
            // The trends (TB 0 to 3) and the measuring points they record ("id@n" holds block n's
            // value where it differs): trend 0 measuring point 1, trend 1 measuring point 2 ("Tank 2"),
            // trend 2 measuring point 3, which is not active, and trend 3 is off. The message sends
            // trend 0 (bit 0 of its measuring point assignment).
            { "MaxTbCount",                          (byte) 4          },
            { "TrendActive",                         (byte) 1          },
            { "TrendActive@3",                       (byte) 0          },
            { "TrendSourceBlock",                    (byte) 1          },
            { "TrendSourceBlock@1",                  (byte) 2          },
            { "TrendSourceBlock@2",                  (byte) 3          },
            { "TrendSourceBlock@3",                  (byte) 2          },
            { "FbTag@2",                             "Tank 2"          },
            { "MbPbAssignment",                      new byte[] {1,0}  },
            // The modem's SIM card and the providers in reach, which a provider scan finds; the
            // authorization: unlocked (2), no code set.
            { "SimCardAvailable",                    (byte) 1          },
            { "ProviderScanData",                    new[] { "NORD-NET", "SUEDFUNK", "MITTE MOBIL" } },
            { "AuthorizationState",                  (byte) 2          },
            { "DeviceTag",                           "Sensor"          },
            { "VVO2.10.2.0",                         (byte) 0x01       },
            { "VVO2.10.2.1",                         (byte) 0x01       },
            { "VVO2.10.2.2",                         (byte) 0x01       },
            { "VVO2.10.2.3",                         (byte) 0x01       },
            { "FbList",                              new byte[] {3,0}  },
            { "MbList",                              new byte[] {15,0,0,0} },
            { "MbType",                              (byte) 1          },
            { "MbModeSel",                           (byte) 1          },
            { "MbFileType",                          (byte) 11         }
          }
        }
      });

      // VEGABAR 18
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "VEGABAR 18"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGABAR 18",
          "20140001",
          "Sensor",
          "50110") {
          WithPlicscom3 = false,
          VvoData = new Dictionary<string, object>() {
            { "VVO1.93.0",                           (uint) 0xFFFF     },
            { "DeviceIdentification.ManufacturerID", (ulong) 98        },
            { "DeviceIdentification.DeviceType",     (ulong) 50110     },
            { "DeviceIdentification.FieldbusType",   (byte) 0          },
            { "DeviceIdentification.SensorType",     (byte) 1          },
            { "DeviceIdentification.SerialNumber",   (ulong) 20140001  },
            { "DeviceIdentification.DTM_ID",         (ulong) 50110     },
            { "DeviceName",                          "VEGABAR 18"      },
            { "DeviceTag",                           "Sensor"          },
            { "SW_VersionSystem",                    (ushort) 1        },
            { "SW_VersionFunction",                  (uint) 9          },
            { "SW_VersionError",                     (ushort) 9        },
            { "SW_VersionCustomer",                  (uint) 9          }
          }
        }
      });

      // MET-V2 controller with device memory
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "10000046"
        },
        FrontDevice = new SimuVvoDevice(
          "MET-V2 862",
          "20140001",
          "Sensor",
          "162860") {
          WithPlicscom3 = false,
          VvoData = new Dictionary<string, object> {
            { "DeviceTag",                           "Sensor"          },
            { "SoftwareVersion",                     "1.10.0"          },
            { "FirmwareVersion",                     (uint) 1100000    },
            { "DeviceType",                          (uint) 0xB2E      },
            { "DeviceState",                         (byte) 0          },
            { "ParameterizationState_State",         0                 },
            // The clock (24-hour format), relay output 1 with its thresholds in percent, the
            // display's four coloured ranges, the device memory and the function block of the
            // tank table assistant (distance sensor in m, scaled in l).
            { "RTC_Year",                            (ushort) 2024     },
            { "RTC_Month",                           (byte) 5          },
            { "RTC_Day",                             (byte) 17         },
            { "RTC_Hour",                            (byte) 9          },
            { "RTC_Minute",                          (byte) 30         },
            { "RTC_Second",                          (byte) 0          },
            { "TimeFormat",                          (byte) 0          },
            { "AbType",                              (byte) 1          },
            { "AbLowerThreshold",                    20.0f             },
            { "AbUpperThreshold",                    80.0f             },
            { "ColourSelectionRangeCount",           (byte) 3          },
            { "ColourSelectionUpperValueRange1",     25.0f             },
            { "ColourSelectionUpperValueRange2",     50.0f             },
            { "ColourSelectionUpperValueRange3",     75.0f             },
            { "ColourSelectionRange1",               (byte) 1          },
            { "ColourSelectionRange2",               (byte) 2          },
            { "ColourSelectionRange3",               (byte) 8          },
            { "ColourSelectionRangeEnd",             (byte) 3          },
            { "TrendActive",                         (byte) 1          },
            { "TrendSamplerateSel",                  (uint) 60         },
            { "TrendTriggerDifference",              1.0f              },
            { "TrendCount",                          (uint) 1250       },
            { "TrendMaxMemory",                      (uint) 100000     },
            { "TrendStopConditionEnabled",           (byte) 0          },
            { "TrendStopConditionThreshold",         100.0f            },
            { "TrendStopConditionBreak",             (byte) 0          },
            { "FbSensorType",                        (byte) 0          },
            { "FbUnitSel",                           (byte) 45         },
            { "FbScalingUnitSel",                    (byte) 41         },
            { "FbScalingUnitGroupSel",               (byte) 0          },
            { "FbAdjustFormat",                      (byte) 2          },
            { "FbScalingFormat",                     (byte) 0          },
            // The lin table of the function block (level and lin level in %), read point by point.
            { "LinTabX",                             new[] { "0", "50", "100" } },
            { "LinTabY",                             new[] { "0", "30", "100" } }
          }
        }
      });

      // Display HART IO&Dev
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGADIS 82 (HART)",
          "20140001",
          "Sensor",
          "160820") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0x334},
            {"VVO2.29.0", (uint) 0x334},
            {"HartCommunication", (uint) 0x334},
            {"VVO1.93.7", (byte) 0},
            {"Serialnumber", (uint) 20140001},
            {"DeviceName", "VEGADIS 82"},
            {"DeviceTag", "Sensor"},
            {"CalibrationDateDay", (byte) 10},
            {"CalibrationDateMonth", (byte) 5},
            {"CalibrationDateYear", (ushort) 2015},
            {"VVO2.10.2.0", (byte) 0x01},
            {"VVO2.10.2.1", (byte) 0x01},
            {"VVO2.10.2.2", (byte) 0x01},
            {"VVO2.10.2.3", (byte) 0x01},
            {"VVO2.7.0.0.0", (byte) 0x0F},
            {"VVO2.7.1.0.0", (byte) 0x01},
            {"VVO2.7.2.0.0", (byte) 0x01},
            {"VVO2.7.3.0.0", (byte) 0x01},
            {"VVO2.7.4.0.0", (byte) 0x01},
            {"VVO2.7.5.0.0", (byte) 0x01}}
        }
      });

      // Display !HART IO&Dev
      devices1.Add(new SimuBtDevice {
        BluetoothDevice = new VvoBtDevice {
          Address = new BtAddress("10"),
          ShortName = "PLICSCOM"
        },
        FrontDevice = new SimuVvoDevice(
          "VEGADIS 82 (!HART)",
          "20140001",
          "Sensor",
          "160820") {
          WithPlicscom3 = true,
          VvoData = new Dictionary<string, object> {
            {"VVO1.93.0", (uint) 20},
            {"VVO2.159.1.0.0", (uint) 0x62},
            {"VVO2.159.2.0.0", (uint) 0x335},
            {"VVO2.29.0", (uint) 0x335},
            {"HartCommunication", (uint) 0x335},
            {"VVO1.93.7", (byte) 0},
            {"Serialnumber", (uint) 20140001},
            {"DeviceName", "VEGADIS 82"},
            {"DeviceTag", "Sensor"},
            {"CalibrationDateDay", (byte) 10},
            {"CalibrationDateMonth", (byte) 5},
            {"CalibrationDateYear", (ushort) 2015},
            {"VVO2.10.2.0", (byte) 0x01},
            {"VVO2.10.2.1", (byte) 0x01},
            {"VVO2.10.2.2", (byte) 0x01},
            {"VVO2.10.2.3", (byte) 0x01},
            {"VVO2.7.0.0.0", (byte) 0x0F},
            {"VVO2.7.1.0.0", (byte) 0x01},
            {"VVO2.7.2.0.0", (byte) 0x01},
            {"VVO2.7.3.0.0", (byte) 0x01},
            {"VVO2.7.4.0.0", (byte) 0x01},
            {"VVO2.7.5.0.0", (byte) 0x01}}
        }
      });

      // Assigned only after every entry is built, so the field never exposes a partly filled list.
      // Callers enumerating or indexing see the entries in the order of the Add calls above.
      // Addresses repeat ("10" in most entries, "42" and "44" once each), and so does the fourth
      // constructor argument ("50110" and "160820" each appear twice). Position in the list is
      // therefore what separates entries that share those values.
      SimuDevices = devices1;
    }
  }
}
