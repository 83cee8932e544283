/*
 * Label whose constructor turns on tail truncation, so overlong text is cut off at its end.
 */
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.CustomRenderer
{
    public class TruncLabel : Label
    {
        public TruncLabel()
            : base()
        {
            LineBreakMode = Xamarin.Forms.LineBreakMode.TailTruncation;
		}
    }
}
