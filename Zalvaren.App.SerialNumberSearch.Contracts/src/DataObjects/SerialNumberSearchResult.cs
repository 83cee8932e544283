using Zalvaren.App.SerialNumberSearch.Contracts.Enums;

namespace Zalvaren.App.SerialNumberSearch.Contracts.DataObjects
{
    public class SerialNumberSearchResult
    {
        public ResultTypeEnum ResultType { get; set; }

        /// <summary>
        /// Set only when ResultType is Success.
        /// </summary>
        public SerialNumberDto SerialNumberModel { get; set; }
    }
}
