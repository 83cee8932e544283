/*
 * Makes the zoomable curve control pan and pinch-zoom along the Y axis only.
 */
using JalvaVio.App.Core;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
	public class ZoomableCurveControlEmptyAxieY : ZoomableCurveControlBase
	{
		public ZoomableCurveControlEmptyAxieY(IZoomableCurveControlViewModel vm) : base(vm)
		{
			ZoomOnXAxie = false;
			ZoomOnYAxie = true;
		}
	}
}
