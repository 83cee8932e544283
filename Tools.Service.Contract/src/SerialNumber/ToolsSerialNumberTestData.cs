/*
 * Test record of a product. TestDate is a string rather than a DateTime, so it keeps whatever
 * format the sender used.
 */
namespace Tools.Service.Contract.SerialNumber
{
    public class ToolsSerialNumberTestData
    {
        public int OrderId { get; set; }
        public int DisplaySeqNo { get; set; }
        public string ProductName { get; set; }
        public string SoftwareVersion { get; set; }
        public string TestDate { get; set; }
    }
}
