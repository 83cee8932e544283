/*
 * Writes a PIN-derived lock hash to a device over the VVO stack and then refreshes the
 * parameterization state in the device data. Run takes a (pin, isTemporary) tuple. It first writes
 * an access-protection action value, or a mode value in the temporary case. It then reads the
 * device salt, hashes the PIN with it, and writes the 32-byte digest as two 16-byte hash parts.
 * The temporary case also reads back the active mode before the final state read, and any failed
 * step returns false at once without attempting later steps.
 */
using ModelLibrary.Communication;
using System;
using System.Threading;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    class LockPlicsV2 : CommunicationFunctionBase
    {
        /// <summary>
        /// Returns true only when every write and read in the sequence passes its status test; the
        /// salt read must come before hashing and the hash write before the final state read.
        /// </summary>
        public override bool Run(object dataContainer, CancellationTokenSource cancelActivity)
        {
            VvoDataItemByteArray saltBytes = new VvoDataItemByteArray("AccessProtection_Salt_SaltBytes");
            // Written only in the non-temporary branch; the temporary branch writes the SetMode
            // item instead.
            VvoDataItemInt actionUnlockUserId = new VvoDataItemInt("AccessProtection_Action_Action") { Value = 3 };
            VvoDataItemByteArray randomSetupData = new VvoDataItemByteArray("AccessProtection_RandomBytes_RandomBytes");

            // Default targets for the two hash halves; the temporary branch replaces them with the
            // SetHashTemp items before they are filled.
            VvoDataItemByteArray tempLock1 = new VvoDataItemByteArray("AccessProtection_SetHashTempAndLock1_HashPart");
            VvoDataItemByteArray tempLock2 = new VvoDataItemByteArray("AccessProtection_SetHashTempAndLock2_HashPart");

            VvoDataItemInt pmState = new VvoDataItemInt("ParameterizationState_State");
            VvoDataItemInt pmConnectionState = new VvoDataItemInt("ParameterizationState_ConnectionState");
            VvoDataItemInt pmBusId = new VvoDataItemInt("ParameterizationState_BusId");

            // dataContainer must be a Tuple<string, bool>; any other type makes the as-cast yield
            // null, and reading Item1 then throws.
            var dataContainerPair = dataContainer as Tuple<string, bool>;
            string pin = dataContainerPair.Item1;
            bool isTemporary = dataContainerPair.Item2;

            if (isTemporary)
            {
                tempLock1 = new VvoDataItemByteArray("AccessProtection_SetHashTemp1_HashPart");
                tempLock2 = new VvoDataItemByteArray("AccessProtection_SetHashTemp2_HashPart");

                VvoDataItemInt actionSetUnlockWithTimeout = new VvoDataItemInt("AccessProtection_SetMode_Mode") { Value = 1 };
                CommunicationActionStatus writeStatus;
                writeStatus = VvoStack.Write(new VvoDataItem[] { actionSetUnlockWithTimeout }, Subaddress, cancelActivity.Token, default);
                // This branch fails only on a communication error or a non-Ok cumulative item
                // status, whereas the non-temporary branch requires StatusValue.Ok and item status
                // 0.
                if (writeStatus.Status == CommunicationActionStatus.StatusValue.CommunicationError || writeStatus.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                {
                    return false;
                }
            }
            else
            {
                CommunicationActionStatus writeStatus;
                writeStatus = VvoStack.Write(new VvoDataItem[] { actionUnlockUserId }, Subaddress, cancelActivity.Token, default);
                if (writeStatus.Status != CommunicationActionStatus.StatusValue.Ok || actionUnlockUserId.VvoStatus != 0)
                {
                    return false;
                }
            }




            CommunicationActionStatus readStatus;

            readStatus = VvoStack.Read(saltBytes, Subaddress, cancelActivity.Token, default, default);
            if (readStatus.Status != CommunicationActionStatus.StatusValue.Ok || saltBytes.VvoStatus != 0)
            {
                return false;
            }

            // Each char keeps only its low 8 bits, so "1234" becomes the bytes 0x31 0x32 0x33
            // 0x34.
            byte[] pinAsBytes = new byte[pin.Length];
            char[] pinAsChars = pin.ToCharArray();
            for (int i = 0; i < pinAsBytes.Length; i++)
                pinAsBytes[i] = (byte)pinAsChars[i];
            byte[] pinHashedWithSalt = DeviceDataModel.Sha256Hash(pinAsBytes, saltBytes.Value);

            // The hash must have at least 32 bytes: bytes 0–15 go to the first part and bytes
            // 16–31 to the second.
            tempLock1.Value = new byte[16];
            tempLock2.Value = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                tempLock1.Value[i] = pinHashedWithSalt[i];
                tempLock2.Value[i] = pinHashedWithSalt[i + 16];
            }

            CommunicationActionStatus writeStatus2;
            writeStatus2 = VvoStack.Write(new VvoDataItem[] { tempLock1, tempLock2 }, Subaddress, cancelActivity.Token, default);
            // Both halves go in one write, and it must pass both the overall and the cumulative
            // item status.
            if (writeStatus2.Status != CommunicationActionStatus.StatusValue.Ok || writeStatus2.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) return false;

            if (isTemporary)
            {
                // Only the temporary path reads the active mode back, with the same failure test
                // as its mode write; the value read is stored as the variable's online value.
                var readActionWithTimeout = new VvoDataItemInt("AccessProtection_ActiveMode_Mode");
                readStatus = VvoStack.Read(new VvoDataItem[] { readActionWithTimeout }, Subaddress, cancelActivity.Token, default, default);
                if (readStatus.Status == CommunicationActionStatus.StatusValue.CommunicationError || readStatus.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                {
                    return false;
                }
                DevData.GetVariable("AccessProtection_ActiveMode_Mode").SetOnlineValue(readActionWithTimeout.Value);
            }

            // Parameterization state is read last; only pmState's item status is checked, and all
            // three items are then passed to UpdateParamState with DevData and Context.
            readStatus = VvoStack.Read(new VvoDataItem[] { pmState, pmConnectionState, pmBusId }, Subaddress, cancelActivity.Token, default, default);
            if (readStatus.Status != CommunicationActionStatus.StatusValue.Ok || pmState.VvoStatus != 0) return false;
            DeviceDataModel.UpdateParamState(pmState, pmConnectionState, pmBusId, DevData, Context);

            return true;
        }

    }
}
