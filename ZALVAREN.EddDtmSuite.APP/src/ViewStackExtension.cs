using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Finds the view stack that shows a view, for a popup that moves itself.
    /// </summary>
    internal static class ViewStackExtension
    {
        /// <summary>The nearest view stack among the element's parents; null when there is none.</summary>
        public static ViewStack FindViewStack(this Element element)
        {
            var parent = element?.Parent;
            while (parent != null && !(parent is ViewStack))
            {
                parent = parent.Parent;
            }

            return parent as ViewStack;
        }
    }
}
