/*
 * Refreshes Android resource ID values when the Resource class is first used, with
 * missing-documentation warnings suppressed throughout.
 */
#pragma warning disable 1591

namespace JalvaVio.App.Droid {
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.1.111")]
	public partial class Resource {
		
		/// <summary>
		/// The runtime runs this only once, before the first use of any Resource member.
		/// </summary>
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
#pragma warning restore 1591
