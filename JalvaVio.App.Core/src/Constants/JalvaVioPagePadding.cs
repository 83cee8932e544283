/*
 * Supplies horizontal page padding that depends on the device idiom: tablets get 10 units on each
 * side and every other idiom gets none. Default builds a Thickness from the left and right values
 * with zero top and bottom, and the total adds both sides, giving 20 on a tablet and 0 elsewhere.
 */
using Xamarin.Forms;

namespace JalvaVio.App.Core.Constants
{
    public static class JalvaVioPagePadding
    {
        /// <summary>
        /// A new Thickness is created on each read, so the idiom is checked every time.
        /// </summary>
        public static Thickness Default
        {
            get
            {
                return new Thickness(LeftPadding, 0, RigthPadding, 0);
            }
        }

        public static int TotalLeftAndRigthPadding
        {
            get
            {
                return LeftPadding + RigthPadding;
            }
        }

        public static int LeftPadding
        {
            get
            {
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    return 10;
                }
                else
                {
                    return 0;
                }
            }
        }

        public static int RigthPadding
        {
            get
            {
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    return 10;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
