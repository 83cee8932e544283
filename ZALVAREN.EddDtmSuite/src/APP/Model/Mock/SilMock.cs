/*
 * Mocks a device's parameterization lock and verification dialog on top of the key/value store of
 * a SimuVvoDevice. The constructor works out which of two spellings the device uses for its PIN,
 * action and state entries, and Read and Write then work on those entries. Writing an action
 * either records a request or changes the state, and reading the action carries out a pending
 * unlock by comparing PINs. Verification entries come one at a time from one of two fixed tables,
 * with a shared counter advanced by each value read, so each entry's ID and name must be read
 * before its value.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.APP.Model.Mock
{
    class SilMock
    {
        /// <summary>
        /// Set from the device data in the constructor or through IsSil; Read reports SIL active as
        /// 1 either way.
        /// </summary>
        bool isSil;
        SimuVvoDevice addressedDevice;
        /// <summary>
        /// Tables keyed from 0 upward, each entry holding a parameter number, a label and a
        /// displayed value; verifyData points to whichever table VerificationRequest_Selection
        /// chose, the SIL one by default.
        /// </summary>
        Dictionary<int, Tuple<int, string, string>> silVerifyData;
        Dictionary<int, Tuple<int, string, string>> nonSilVerifyData;
        Dictionary<int, Tuple<int, string, string>> verifyData;

        public bool IsSil
        {
            get { return isSil; }
            set { isSil = value; }
        }

        /// <summary>
        /// Key names for the PIN, parameterization state and action entries, resolved in the
        /// constructor; a name stays null when the device has neither spelling.
        /// </summary>
        string apName = null;
        string psName = null;
        string acName = null;

        /// <summary>
        /// Index of the verification entry being served; reset to 0 by action 5 and by a selection
        /// write, and advanced by each value read.
        /// </summary>
        int verifyCnt = 0;

        public SilMock(SimuVvoDevice addressedDevice)
        {
            silVerifyData = new Dictionary<int, Tuple<int, string, string>>();
            silVerifyData.Add(0, new Tuple<int, string, string>(12, "Auswahl Anwendung", "Füllstand"));
            silVerifyData.Add(1, new Tuple<int, string, string>(13, "Integration", "1.000 s") );
            silVerifyData.Add(2, new Tuple<int, string, string>(103, "Min-Abgleich phys.", "0.000 bar") );
            silVerifyData.Add(3, new Tuple<int, string, string>(104, "Max-Abgleich phys.", "1.000 bar") );
            silVerifyData.Add(4, new Tuple<int, string, string>(115, "Offset Kunde", "0.010 bar") );
            silVerifyData.Add(5, new Tuple<int, string, string>(16, "Linearisierungstyp", "Linear") );
            silVerifyData.Add(6, new Tuple<int, string, string>(17, "Behälterhöhe", "1.000 bar") );
            silVerifyData.Add(7, new Tuple<int, string, string>(18, "Stutzenkorektur", "0.000 bar") );
            silVerifyData.Add(8, new Tuple<int, string, string>(110, "Slave ein/aus", "Aus") );

            nonSilVerifyData = new Dictionary<int, Tuple<int, string, string>>();
            nonSilVerifyData.Add(0, new Tuple<int, string, string>(4, "Anzeigewert 1", "Phys Einh der Anw"));
            nonSilVerifyData.Add(1, new Tuple<int, string, string>(6, "Beleuchtung", "Aus"));
            nonSilVerifyData.Add(2, new Tuple<int, string, string>(539, "WirkdruckgeberMax", "1.000 m³"));
            nonSilVerifyData.Add(3, new Tuple<int, string, string>(9, "Skal. 100%", "100.000"));
            nonSilVerifyData.Add(4, new Tuple<int, string, string>(10, "Skal. Einheit", "-"));
            nonSilVerifyData.Add(5, new Tuple<int, string, string>(11, "Skal. Format", "#.###"));

            verifyData = silVerifyData;

            this.addressedDevice = addressedDevice;
            // The underscore-style key wins when both spellings exist.
            if (addressedDevice.VvoData.ContainsKey("Action_Parameterization_PIN"))
            {
                apName = "Action_Parameterization_PIN";
            }
            else if (addressedDevice.VvoData.ContainsKey("ActionParametrizationPin"))
            {
                apName = "ActionParametrizationPin";
            }

            if (addressedDevice.VvoData.ContainsKey("Action_Parameterization_Action"))
            {
                acName = "Action_Parameterization_Action";
            }
            else if (addressedDevice.VvoData.ContainsKey("ActionParametrization"))
            {
                acName = "ActionParametrization";
            }

            if (addressedDevice.VvoData.ContainsKey("ParameterizationState_State"))
            {
                psName = "ParameterizationState_State";
            }
            else if (addressedDevice.VvoData.ContainsKey("SilState"))
            {
                psName = "SilState";
            }

            if (addressedDevice.VvoData.ContainsKey("ParameterizationState_SIL_Active"))
            {
                // Compared through ToString, so the stored value must print as "1" to count as
                // SIL.
                isSil = addressedDevice.VvoData["ParameterizationState_SIL_Active"].ToString() == "1";
            }

        }

        internal void Read(VvoDataItem item)
        {
            switch (item.Id)
            {
                // Reading the action returns 0 and clears the stored action, so a pending request
                // is handled only once. If the stored action was 8, the PIN under apName is
                // compared with the device's Pin entry, and a match sets the state to 2. With no
                // Pin entry or an unresolved name, nothing changes.
                case "Action_Parameterization_Action":
                case "ActionParametrization":
                    ((VvoDataItemInt)item).Value = 0;
                    int oldAction = 0;
                    oldAction = (int)addressedDevice.VvoData[acName];

                    addressedDevice.VvoData[acName] = 0;
                    if (oldAction == 8)
                    {
                        int pin = 1;
                        if (addressedDevice.VvoData.ContainsKey("Pin"))
                        {
                            pin = (int)(addressedDevice.VvoData["Pin"]);
                            if (psName != null && apName != null)
                            {
                                if ((int)addressedDevice.VvoData[apName] == pin)
                                {
                                    addressedDevice.VvoData[psName] = 2;
                                }
                            }
                        }
                    }
                    break;

                // Always 1; no request state is kept.
                case "VerificationRequestState_State":
                    ((VvoDataItemInt)item).Value = 1;
                    break;

                // 9 for the SIL table, 6 for the other one.
                case "VerificationTextCount_Count":
                    ((VvoDataItemInt)item).Value = verifyData.Keys.Count;
                    break;

                // The same count as text, for example "9".
                case "VerificationTextCountString_TextCount":
                    ((VvoDataItemString)item).Value = verifyData.Keys.Count.ToString();
                    break;

                // ID and name read the current entry without advancing; only the value read below
                // moves to the next entry.
                case "VerificationParameterID_ID":
                    ((VvoDataItemInt)item).Value = verifyData[verifyCnt].Item1;
                    break;

                case "VerificationName_VerificationName":
                    ((VvoDataItemString)item).Value = verifyData[verifyCnt].Item2;
                    break;

                case "VerificationValue_VerificationValue":
                    ((VvoDataItemString)item).Value = verifyData[verifyCnt].Item3;
                    // The tables only have keys 0 to count − 1, so reading past the last entry
                    // needs a reset by action 5 or a selection write first.
                    verifyCnt++;
                    break;

                case "ParameterizationState_SIL_Active":
                    ((VvoDataItemInt)item).Value = 1;
                    break;

                // Returns whatever the action handlers last stored: 2 after an unlock, 3 after
                // action 5, 4 after action 7.
                case "ParameterizationState_State":
                    ((VvoDataItemInt)item).Value = (int)addressedDevice.VvoData[psName];
                    break;

                // A fixed string that does not depend on the device.
                case "VerifyString_VerifyString":
                    ((VvoDataItemString)item).Value = "1.23+4.56-789.0";
                    break;

                case "SerialNumberString_SerialNumber":
                    ((VvoDataItemString)item).Value = ((long)addressedDevice.VvoData["Serialnumber"]).ToString();
                    break;

            }
        }

        /// <summary>
        /// Actions 5 and 7 change the device data at once, action 8 is only recorded, and other
        /// action values change nothing.
        /// </summary>
        internal void Write(VvoDataItem item)
        {
            switch (item.Id)
            {
                case "Action_Parameterization_Action":
                case "ActionParametrization":
                    // Action 5 sets state 3 and restarts the verification list at its first entry.
                    if (item.ToString() == "5")
                    {
                        addressedDevice.VvoData[psName] = 3;
                        verifyCnt = 0;
                    }
                    if (item.ToString() == "8")
                    {
                        // Action 8 only records 8 under the action key. The unlock itself is decided
                        // on the next action read.
                        addressedDevice.VvoData[acName] = 8;
                    }
                    // Action 7 overwrites the PIN entry with 7 and sets state 4.
                    if (item.ToString() == "7")
                    {
                        addressedDevice.VvoData[apName] = 7;
                        addressedDevice.VvoData[psName] = 4;
                    }
                    break;
                // "0" selects the SIL table and any other value the non-SIL one; either way,
                // serving restarts at entry 0.
                case "VerificationRequest_Selection":
                    verifyCnt = 0;
                    if (item.ToString() == "0")
                        verifyData = silVerifyData;
                    else
                        verifyData = nonSilVerifyData;
                    break;
            }

        }
    }
}
