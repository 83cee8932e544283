using ZALVAREN.EddDtmSuite.APP.Model;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Label of a value row: the value font size, cut at the end when too long.
    /// </summary>
    public class VLabel : Label
    {
        public VLabel()
        {
            FontSize = AppConstants.ParameterValueFontSize;
            LineBreakMode = LineBreakMode.TailTruncation;
        }
    }
}
