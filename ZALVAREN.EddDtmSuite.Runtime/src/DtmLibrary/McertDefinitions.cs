/*
 * Maps an open channel type number to the dimensions a user enters for the MCERTS flow
 * linearisation, and to picture and header text ids built from the name of the
 * eFlowOpenChannelType member. GetParameterList builds a new array on every call, giving each
 * dimension a name, a text id, a unit and a drawing symbol. The int overloads cast the number to
 * the enum, so a number with no member gives its digits in place of a name, e.g. "FlowMcert99".
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The dimensions that define each open channel (FlowOpenChannelType, see eFlowOpenChannelType)
    /// for the MCERTS flow linearisation, with their signs, and the channel's picture and header text.
    /// </summary>
    public static class McertDefinitions
    {
        public static McertParameter[] GetParameterList(int channelType, string unit)
        {
            // The approach width B is the first entry of every non-empty list; it is created anew
            // for each call.
            McertParameter approach = new McertParameter("ApproachWidth", "FlowMcertApproachWidth", unit, "B");
            // Any number without a case here, including one no enum member has, falls to default
            // and gets an empty array.
            switch ((eFlowOpenChannelType) channelType)
            {
                case eFlowOpenChannelType.RectangularFlume:
                    return new[] { approach, new McertParameter("ThroatWidth", "FlowMcertThroatWidth", unit, "b"), new McertParameter("HumpHeight", "FlowMcertHumpHeight", unit, "p"), new McertParameter("ThroatLength", "FlowMcertThroatLength", unit, "L") };
                case eFlowOpenChannelType.TrapezoidalFlume:
                    // Slope m is a ratio, so it has no unit and IsLenghtUnit false marks it as not
                    // a length.
                    return new[] { approach, new McertParameter("ThroatWidth", "FlowMcertThroatWidth", unit, "b"), new McertParameter("HumpHeight", "FlowMcertHumpHeight", unit, "p"), new McertParameter("ThroatLength", "FlowMcertThroatLength", unit, "L"), new McertParameter("Slope", "FlowMcertSlope", "", "m") { IsLenghtUnit = false } };
                case eFlowOpenChannelType.UFlume:
                    // The U flume names its throat width D, unlike b for the other flumes.
                    return new[] { approach, new McertParameter("ThroatWidth", "FlowMcertThroatWidth", unit, "D"), new McertParameter("HumpHeight", "FlowMcertHumpHeight", unit, "p"), new McertParameter("ThroatLength", "FlowMcertThroatLength", unit, "L") };
                case eFlowOpenChannelType.VNotchWeir:
                    // The notch angle is given in degrees, so it is also marked as not a length.
                    return new[] { approach, new McertParameter("NotchAngle", "FlowMcertNotchAngle", "°", "α", 20, 100) { IsLenghtUnit = false }, new McertParameter("CrestHeight", "FlowMcertCrestHeight", unit, "p") };
                case eFlowOpenChannelType.RectangularThinPlateWeir:
                    return new[] { approach, new McertParameter("CrestWidth", "FlowMcertCrestWidth", unit, "b"), new McertParameter("CrestHeight", "FlowMcertCrestHeight", unit, "p") };
                case eFlowOpenChannelType.RectangularBroadcrestedWeir:
                    return new[] { approach, new McertParameter("CrestWidth", "FlowMcertCrestWidth", unit, "b"), new McertParameter("CrestHeight", "FlowMcertCrestHeight", unit, "p"), new McertParameter("CrestLength", "FlowMcertCrestLength", unit, "L") };
                default:
                    return new McertParameter[0];
            }
        }

        public static string GetPictureName(eFlowOpenChannelType channelType)
        {
            // The name is upper-cased, e.g. RectangularFlume gives "MCERT_RECTANGULARFLUME".
            return "MCERT_" + channelType.ToString().ToUpperInvariant();
        }

        public static string GetPictureName(int channelType)
        {
            return GetPictureName((eFlowOpenChannelType) channelType);
        }

        public static string GetHeaderTextId(int channelType)
        {
            // No upper-casing here, e.g. VNotchWeir gives "FlowMcertVNotchWeir".
            return "FlowMcert" + ((eFlowOpenChannelType) channelType).ToString();
        }
    }
}
