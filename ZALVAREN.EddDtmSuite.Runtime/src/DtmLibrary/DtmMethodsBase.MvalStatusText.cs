namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class DtmMethodsBase
    {
        /// <summary>
        /// The NAMUR NE 107 category of a measured value status bit: 1 failure, 2 function check,
        /// 4 out of specification, 8 maintenance required; 0 and anything else is ok.
        /// </summary>
        public string GetMvalStatusText(DtmMethodArgument arg, string statusNo)
        {
            switch (statusNo)
            {
                case "1":
                    return "Failure";
                case "2":
                    return "Function check";
                case "4":
                    return "Out of specification";
                case "8":
                    return "Maintenance required";
                default:
                    return "OK";
            }
        }
    }
}
