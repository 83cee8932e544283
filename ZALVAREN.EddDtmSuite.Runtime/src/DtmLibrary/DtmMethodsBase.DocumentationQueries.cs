using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// What the device documentation asks of every device family's functions.
    /// </summary>
    public partial class DtmMethodsBase
    {
        /// <summary>The device type supports switching the platform (TypeData.PlattformSupport).</summary>
        public bool PlattformSwitchSupport(DtmContext context)
        {
            return context.TypeData.PlattformSupport;
        }

        /// <summary>The text of a numeric device status.</summary>
        public string GetStatusText(DtmMethodArgument arg, int statusNo)
        {
            return GetStatusText(arg, statusNo.ToString());
        }

        /// <summary>The device is a plicsmobile of the second generation.</summary>
        public bool IsPlicsMobile2(DtmMethodArgument arg)
        {
            return IsPlicsMobile2(arg.Context.DeviceTypeId);
        }

        /// <summary>
        /// The physical values at 0 % and 100 % from an adjustment of minAbgl at minProzent and
        /// maxAbgl at maxProzent; the adjustment itself when both percent values are the same.
        /// </summary>
        public static void NormalizePhysAdjTo100Percent(double minAbgl, double maxAbgl, double minProzent, double maxProzent, ref double minPhys, ref double maxPhys)
        {
            if (Math.Abs(maxProzent - minProzent) > 0.001)
            {
                double maxMinProzent = (maxAbgl - minAbgl) / (maxProzent - minProzent);
                minPhys = minAbgl - maxMinProzent * minProzent;
                maxPhys = minPhys + maxMinProzent * 100;
            }
            else
            {
                minPhys = minAbgl;
                maxPhys = maxAbgl;
            }
        }
    }
}
