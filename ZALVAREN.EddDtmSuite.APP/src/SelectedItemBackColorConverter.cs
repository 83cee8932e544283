/*
 * Maps a bound selection flag to a background color whose selected shade depends on the current
 * branch configuration.
 */
using System;
using System.Globalization;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Enums;
using Ioc = Zalvaren.App.Core.Ioc.Ioc;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;
using Zalvaren.App.Core.Helper.Interfaces;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class SelectedItemBackColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The configuration is read from Ioc on every conversion, so a branch change takes
            // effect on the next rebinding.
            BranchConfiguration branchConfiguration = Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration;

            // Production branches use the company color for selection, and any other environment
            // type uses the generic selection color.
            Color branchSelectionColor = branchConfiguration.EnvironmentType == EnvironmentType.Production ? ZalvarenColors.CompanyColor : ZalvarenColors.SelectionColor;

            Color defaultSelectionColor = ZalvarenColors.DefaultBackgroundColor;

            // Unselected items get the default background. A null or non-bool value makes the cast
            // throw.
            return (bool)value ? branchSelectionColor : defaultSelectionColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
