/*
 * Has the same three string members as DiagnosticValue, but the IDiagnosis reads return
 * DiagnosticValue.
 */
namespace ZALVAREN.APP.ServiceInterface
{
    public class DiagnosisValue
    {
        public string ID { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
    }
}
