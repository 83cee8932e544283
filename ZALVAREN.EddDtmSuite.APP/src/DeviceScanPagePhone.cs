/*
 * Phone variant of the device scan page. It marks itself as non-tablet, updates the landscape flag
 * whenever its size changes, and shows the base page's `_bleView` inside a stack layout that a
 * `ViewStack` hosts as the page content.
 */
using System;

using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Styles;

using ZALVAREN.APP.ServiceInterface;

using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
	public class DeviceScanPagePhone : DeviceScanPageBase
	{
		public DeviceScanPagePhone(Action<IDiagnosis> startDiagnosticView = null)
			: base(startDiagnosticView)
		{
			_isTablet = false;

			SizeChanged += (sender, e) =>
			{
				// The page counts as landscape only when it is strictly wider than tall, so a
				// square size counts as portrait.
				_isLandscape = Width > Height;
			};

			_viewStack = new ViewStack();
			Content = _viewStack;

			_viewStack.Initialize(new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					_bleView
				}
			});
		}
	}
}
