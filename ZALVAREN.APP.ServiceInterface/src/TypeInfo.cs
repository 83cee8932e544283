/*
 * Returned by IDiagnosis.GetTypeInfo; VvoGeneration cannot tell P3 from VVO3, since they share a
 * value.
 */
namespace ZALVAREN.APP.ServiceInterface
{
    public class TypeInfo
    {
        public string DtmTypeId { get; set; } 
        public DeviceInformation.VvoGenerations VvoGeneration { get; set; }
    }
}
