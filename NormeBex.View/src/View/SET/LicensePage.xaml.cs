/*
 * Code-behind for a Xamarin.Forms page whose content is defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.SET
{
	public partial class LicensePage : ContentPage
	{
		public LicensePage()
		{
			// Builds the XAML-defined content; named elements are null before this runs.
			InitializeComponent();
		}
	}
}
