/*
 * Unlocks a device by writing a PIN hash derived from a device salt and device random bytes, over
 * the VVO stack. When the stack is a VvoStackMock, it instead marks the context unlocked, mirrors
 * that state into the variable and the mock, and returns true. Run takes an object array whose
 * second element is either SilLockAndVerifyData or, in a string array, the text "emergency";
 * emergency requests target the emergency hash items. The device sequence is wait-time check,
 * unlock start, salt and random reads, two-stage hashing, hash write, result read and
 * parameterization-state refresh, and any failing step returns false.
 */
using ModelLibrary.Communication;
using System.Threading;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    class UnlockPlicsV2 : CommunicationFunctionBase
    {
        public override bool Run(object dataContainer, CancellationTokenSource cancelActivity)
        {
            string pin;

            // The mock path skips all device access and needs no PIN.
            VvoStackMock vvoStackMock = VvoStack as VvoStackMock;
            if (vvoStackMock != null)
            {
                Context.OnlineInfo.LockState = DtmContext.DeviceLockStates.tableDeviceLockState_tableenumInst_unlocked;
                DevData.GetVariable("ParameterizationState_State").SetOnlineValue((int)Context.OnlineInfo.LockState);
                vvoStackMock.SetSilLockState((int)Context.OnlineInfo.LockState);
                return true;
            }


            VvoDataItemInt actionUnlockUserId = new VvoDataItemInt("AccessProtection_StartUnlock_UserID") { Value = 0 };
            VvoDataItemByteArray saltBytes = new VvoDataItemByteArray("AccessProtection_Salt_SaltBytes");
            VvoDataItemByteArray randomSetupData = new VvoDataItemByteArray("AccessProtection_RandomBytes_RandomBytes");
            VvoDataItemByteArray tempLock1 = new VvoDataItemByteArray("AccessProtection_Unlock1_HashPart");
            VvoDataItemByteArray tempLock2 = new VvoDataItemByteArray("AccessProtection_Unlock2_HashPart");
            VvoDataItemInt unlockResult = new VvoDataItemInt("AccessProtection_UnlockResult_Result");
            VvoDataItemInt unlockFailureReason = new VvoDataItemInt("AccessProtection_UnlockResult_Reason");

            VvoDataItemInt pmState = new VvoDataItemInt("ParameterizationState_State");
            VvoDataItemInt pmConnectionState = new VvoDataItemInt("ParameterizationState_ConnectionState");
            VvoDataItemInt pmBusId = new VvoDataItemInt("ParameterizationState_BusId");

            pin = "0000";

            // pin can either be a string which is used for unlock or a SilLockAndVerifyData class
            if (dataContainer is object[])
            {
                // Element 1 selects the path; an array with fewer than two elements throws here,
                // outside the try.
                SilLockAndVerifyData pinData = ((object[])dataContainer)[1] as SilLockAndVerifyData;

                if (pinData != null)
                {
                    pin = pinData.Pin;
                    // An emergency request keeps user ID 0 and only swaps the two hash targets.
                    if (pinData.IsEmergencyCode)
                    {
                        actionUnlockUserId = new VvoDataItemInt("AccessProtection_StartUnlock_UserID") { Value = 0 };
                        tempLock1 = new VvoDataItemByteArray("AccessProtection_EmergencyUnlock1_HashPart");
                        tempLock2 = new VvoDataItemByteArray("AccessProtection_EmergencyUnlock2_HashPart");
                    }
                }
                else
                {
                    // This branch casts the whole argument to string[], which succeeds only when
                    // it was created as a string array; a plain object[] throws
                    // InvalidCastException here, before the try.
                    if (((string[])dataContainer)[1] == "emergency")
                    {
                        actionUnlockUserId = new VvoDataItemInt("AccessProtection_StartUnlock_UserID") { Value = 0 };
                        tempLock1 = new VvoDataItemByteArray("AccessProtection_EmergencyUnlock1_HashPart");
                        tempLock2 = new VvoDataItemByteArray("AccessProtection_EmergencyUnlock2_HashPart");
                    }

                    try
                    {
                        pin = ((string[])dataContainer)[0];
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Any non-array argument, a plain string included, returns false before the device
                // is contacted.
                return false;
            }

            VvoDataItemLong timeUntilNextUnlock;
            CommunicationActionStatus readStatus;

            // Only a communication error stops here; the wait time is stored as text even when
            // positive, and any value above 0 ends the attempt before the unlock is started.
            timeUntilNextUnlock = new VvoDataItemLong("AccessProtection_WaitTime_TimeToNextUnlock");
            readStatus = VvoStack.Read(new VvoDataItem[] { timeUntilNextUnlock }, Subaddress, cancelActivity.Token, default, default);
            if (readStatus.Status == CommunicationActionStatus.StatusValue.CommunicationError) return false;
            DevData.GetVariable("AccessProtection_WaitTime_TimeToNextUnlock").ValueStr = timeUntilNextUnlock.Value.ToString();

            if (timeUntilNextUnlock.Value > 0) {
                return false;
            }

            CommunicationActionStatus writeStatus;
            writeStatus = VvoStack.Write(new VvoDataItem[] { actionUnlockUserId }, Subaddress, cancelActivity.Token, default);
            if (writeStatus.Status != CommunicationActionStatus.StatusValue.Ok || actionUnlockUserId.VvoStatus != 0)
            {
                return false;
            }

            readStatus = VvoStack.Read(saltBytes, Subaddress, cancelActivity.Token, default, default);
            if (readStatus.Status != CommunicationActionStatus.StatusValue.Ok || saltBytes.VvoStatus != 0)
            {
                return false;
            }

            // Read after the unlock start and the salt; these bytes are the second hashing input.
            readStatus = VvoStack.Read(randomSetupData, Subaddress, cancelActivity.Token, default, default);
            if (readStatus.Status != CommunicationActionStatus.StatusValue.Ok || randomSetupData.VvoStatus != 0)
            {
                return false;
            }

            // The salt must be exactly 8 bytes; a null salt also fails here.
            if (!(saltBytes.Value != null && saltBytes.Value.Length == 8))
            {
                return false;
            }


            // Each char keeps its low 8 bits, e.g. "0000" becomes four 0x30 bytes.
            byte[] pinAsBytes = new byte[pin.Length];
            char[] pinAsChars = pin.ToCharArray();
            for (int i = 0; i < pinAsBytes.Length; i++)
                pinAsBytes[i] = (byte)pinAsChars[i];
            // First stage hashes PIN with salt, second hashes that digest with the random bytes;
            // the second digest's bytes 0–15 and 16–31 become the two parts.
            byte[] pinHashedWithSalt = DeviceDataModel.Sha256Hash(pinAsBytes, saltBytes.Value);
            byte[] pinHashedWithSaltAndRandom = DeviceDataModel.Sha256Hash(pinHashedWithSalt, randomSetupData.Value);

            tempLock1.Value = new byte[16];
            tempLock2.Value = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                tempLock1.Value[i] = pinHashedWithSaltAndRandom[i];
                tempLock2.Value[i] = pinHashedWithSaltAndRandom[i + 16];
            }

            writeStatus = VvoStack.Write(new VvoDataItem[] { tempLock1, tempLock2 }, Subaddress, cancelActivity.Token, default);
            // Only the overall write status is checked at this step.
            if (writeStatus.Status != CommunicationActionStatus.StatusValue.Ok) return false;


            // Run continues when the read status is Ok and unlockResult's item status is 0; the
            // result and reason values stay in their items.
            readStatus = VvoStack.Read(new VvoDataItem[] { unlockResult, unlockFailureReason }, Subaddress, cancelActivity.Token, default, default);
            if (readStatus.Status != CommunicationActionStatus.StatusValue.Ok || unlockResult.VvoStatus != 0)
            {
                return false;
            }


            // The three items are read in a different order than they are passed to
            // UpdateParamState; DevData and Context are passed along with them.
            readStatus = VvoStack.Read(new VvoDataItem[] { pmState, pmBusId, pmConnectionState }, Subaddress, cancelActivity.Token, default, default);
            if (readStatus.Status != CommunicationActionStatus.StatusValue.Ok || pmState.VvoStatus != 0) return false;
            DeviceDataModel.UpdateParamState(pmState, pmConnectionState, pmBusId, DevData, Context);

            return true;
        }
    }
}
