using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZALVAREN.EddDtmSuite.APP.Model.Mock
{
    /// <summary>
    /// The provider scan and the authorization of a demo PLICSMOBILE. A scan (ProviderScanState
    /// written 1) is busy for a few reads of its state, then finished (0) with the providers in
    /// reach, the device's ProviderScanData, as the scan data items 42 on; a device without a SIM
    /// card (SimCardAvailable 0) ends the scan with an error (2). A code written to
    /// AuthorizationStateWrite becomes the device's code (AuthorizationCode) and locks it
    /// (AuthorizationState 0); that code written to AuthorizationState unlocks it (2), any other
    /// code leaves the state.
    /// </summary>
    internal class Plicsmobile2Simulator
    {
        private const int ScanStateReads = 3;
        private const int FirstScanDataItem = 42;

        private readonly Dictionary<SimuVvoDevice, int> _scanStateReadsLeft = new Dictionary<SimuVvoDevice, int>();
        private readonly Dictionary<SimuVvoDevice, string[]> _providersFound = new Dictionary<SimuVvoDevice, string[]>();

        /// <summary>False for the items it does not answer.</summary>
        public bool Communicate(SimuVvoDevice device, bool write, VvoDataItem item)
        {
            switch (item.Id)
            {
                case "ProviderScanState" when write:
                    if (Number(item) == 1)
                    {
                        _scanStateReadsLeft[device] = ScanStateReads;
                        device.VvoData["ProviderScanState"] = (byte)1;
                    }
                    return true;
                case "ProviderScanState":
                    ((VvoDataItemInt)item).Value = ReadScanState(device);
                    return true;
                case "ProviderScanData" when !write:
                    string[] found;
                    int index = item.ItemNo - FirstScanDataItem;
                    ((VvoDataItemString)item).Value = _providersFound.TryGetValue(device, out found) && index >= 0 && index < found.Length ? found[index] : "";
                    return true;
                case "AuthorizationStateWrite" when write:
                    device.VvoData["AuthorizationCode"] = Number(item);
                    device.VvoData["AuthorizationState"] = (byte)0;
                    return true;
                case "AuthorizationState" when write:
                    object code;
                    if (device.VvoData.TryGetValue("AuthorizationCode", out code) && Convert.ToInt64(code, CultureInfo.InvariantCulture) == Number(item))
                        device.VvoData["AuthorizationState"] = (byte)2;
                    return true;
                default:
                    return false;
            }
        }

        private int ReadScanState(SimuVvoDevice device)
        {
            int left;
            if (_scanStateReadsLeft.TryGetValue(device, out left) && left > 0)
            {
                _scanStateReadsLeft[device] = --left;
                if (left == 0)
                {
                    object sim, names;
                    bool simCard = !device.VvoData.TryGetValue("SimCardAvailable", out sim) || Convert.ToInt32(sim, CultureInfo.InvariantCulture) != 0;
                    _providersFound[device] = simCard && device.VvoData.TryGetValue("ProviderScanData", out names) ? (string[])names : new string[0];
                    device.VvoData["ProviderScanState"] = (byte)(simCard ? 0 : 2);
                }
                else
                {
                    return 1;
                }
            }
            object state;
            return device.VvoData.TryGetValue("ProviderScanState", out state) ? Convert.ToInt32(state, CultureInfo.InvariantCulture) : 0;
        }

        private static long Number(VvoDataItem item)
        {
            return item is VvoDataItemLong l ? l.Value : ((VvoDataItemInt)item).Value;
        }
    }
}
