using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions
    {
        /// <summary>
        /// The element of a child list (the sensors behind a ProTrac input, each with the attributes
        /// address, tag, name and snr) whose address is the given one; null when none is.
        /// </summary>
        public static XmlElement GetChildForAddress(int address, XmlDocument childList)
        {
            foreach (XmlNode node in childList.SelectNodes("//*[@address]"))
            {
                int value;
                if (int.TryParse(((XmlElement)node).GetAttribute("address"), out value) && value == address)
                {
                    return (XmlElement)node;
                }
            }
            return null;
        }
    }
}
