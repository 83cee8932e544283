/*
 * Plain descriptor and value pair of strings, with a parameterless constructor.
 */
namespace ZALVAREN.EddDtmSuite.APP
{
    public class BackupDetailData
    {
        public BackupDetailData()
        {
        }
    
        public string Descriptor { get; set; }
        public string Value { get; set; }
    }


}
