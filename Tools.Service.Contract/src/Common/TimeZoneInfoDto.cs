namespace Tools.Service.Contract.Common
{
    public class TimeZoneInfoDto
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// Offset from UTC in minutes.
        /// </summary>
        public decimal UtcOffset { get; set; }
    }
}
