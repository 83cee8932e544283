/*
 * Scroll view wrapping a result list declared in XAML. The constructor exposes the XAML-named
 * ResultList as SearchResultList so the search page can handle taps on results.
 */
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.SerialNumberSearch.Contracts.DataObjects;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Zalvaren.App.View.Core.ZalvarenControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Zalvaren.App.SerialNumberSearch.Contracts;

namespace Zalvaren.App.SerialNumberSearch.View.View
{
	public partial class SerialNumberResultListView : ScrollView
	{
		public SerialNumberResultListView()
		{
			InitializeComponent();
			SearchResultList = ResultList;
		}

		public ListView SearchResultList { get; set; }
	}
}
