namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The count-rate measurement of a ProTrac device: started by DataCollectStart, then polled
    /// through the DataCollect* items until DataCollectStart reads back 1 (run finished).
    /// </summary>
    public partial class VvoDeviceCommunication
    {
        /// <summary>
        /// What the count rate is collected for: a point adjustment or the weigh calibration.
        /// </summary>
        public enum ProtracStartGetCountRateMode
        {
            AdjustExp,
            weighCalibrationA
        }

        /// <summary>
        /// Starts a count-rate run on the device. Returns false when the start is refused.
        /// </summary>
        public bool ProtracStartGetCountRate(bool isVersionA, ProtracStartGetCountRateMode mode, bool isNullRate, int time)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "ProtracStartGetCountRate"))
            {
                var start = new VvoDataItemInt("DataCollectStart") { Value = 1 };
                var status = VvoStack.Write(new VvoDataItem[] { start }, Subaddress, cancelActivity.Token);
                return status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.Ok;
            }
        }

        /// <summary>
        /// Reads the state of the count-rate run: the seconds remaining, the count rate, its
        /// accuracy in percent, and whether the run has finished (DataCollectStart reads 1).
        /// The device reports no attenuation in these items, so it stays 0.
        /// </summary>
        public bool ProtracGetCountRate(out int status, out float rate, out float quality, out bool finished, out float attenuation)
        {
            status = 0; rate = 0; quality = 0; finished = false; attenuation = 0;
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "ProtracGetCountRate"))
            {
                var seconds = new VvoDataItemInt("DataCollectNumberOfSecondsRemaining");
                var countRate = new VvoDataItemFloat("DataCollectCountRate");
                var accuracy = new VvoDataItemFloat("DataCollectAccuracy");
                var start = new VvoDataItemInt("DataCollectStart");
                var result = VvoStack.Read(new VvoDataItem[] { seconds, countRate, accuracy, start }, Subaddress, cancelActivity.Token);
                if (result.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    return false;
                status = seconds.Value;
                rate = countRate.Value;
                quality = accuracy.Value;
                finished = start.Value == 1;
                return true;
            }
        }
    }
}
