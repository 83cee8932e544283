using ZALVAREN.EddDtmSuite.APP.Model.Mock;

namespace ZALVAREN.EddDtmSuite.APP.Model.Mock
{
    /// <summary>
    /// Interface handling simulation of echo curve responses
    /// </summary>
    public interface IEchoCurveSimulator
    {
        /// <summary>
        /// Simulation knobs for echo curve requests: status returned before the request, request
        /// delay and an injected packet pointer error.
        /// </summary>
        int Status143BeforeRequest { get; set; }
        int RequestDelay { get; set; }
        bool GeneratePacketPointerError { get; set; }

        /// <summary>
        /// Simulates one read or write of the item and returns whether it was handled.
        /// </summary>
        bool Communicate(bool write, VvoDataItem item);
    }
}
