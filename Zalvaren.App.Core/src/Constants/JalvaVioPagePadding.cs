/*
 * Horizontal page padding that depends on the device idiom. Tablets get 10 on each side, so
 * Default is a Thickness of 10,0,10,0 and the total is 20; every other idiom gets zero.
 */
using Xamarin.Forms;

namespace Zalvaren.App.Core.Constants
{
    public static class JalvaVioPagePadding
    {
        public static Thickness Default => new Thickness(LeftPadding, 0, RigthPadding, 0);
        public static int TotalLeftAndRigthPadding => LeftPadding + RigthPadding;

        public static int LeftPadding
        {
            get
            {
                if (Device.Idiom == TargetIdiom.Tablet) return 10;

                return 0;
            }
        }

        public static int RigthPadding
        {
            get
            {
                if (Device.Idiom == TargetIdiom.Tablet) return 10;

                return 0;
            }
        }
    }
}
