/*
 * Makes the zoomable curve control pan and pinch-zoom along the X axis only.
 */
using JalvaVio.App.Core;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
	public class ZoomableCurveControlEmptyAxieX : ZoomableCurveControlBase
	{
		public ZoomableCurveControlEmptyAxieX(IZoomableCurveControlViewModel vm) : base(vm)
		{
			ZoomOnXAxie = true;
			ZoomOnYAxie = false;
		}
	}
}
