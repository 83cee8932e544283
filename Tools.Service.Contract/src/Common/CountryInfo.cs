/*
 * One entry of the country list, with its code, its default mandator id and a preselection flag.
 */
namespace Tools.Service.Contract.Common
{
    public class CountryInfo
    {
        public int CountryId { get; set; }
        public string CountryDescription { get; set; }
        public bool IsSelected { get; set; }
        public int DefaultMandatorId { get; set; }
        public string CountryCode { get; set; }
    }
}
