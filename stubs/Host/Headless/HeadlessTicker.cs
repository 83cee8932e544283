// Stands in for the Android animation ticker: with nothing drawn, animations are off and end at once.
using Xamarin.Forms.Internals;

namespace JalvaVio.App.Host.Headless
{
    sealed class HeadlessTicker : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }
}
