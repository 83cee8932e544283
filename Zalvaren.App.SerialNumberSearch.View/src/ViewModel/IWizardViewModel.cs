/*
 * Defines two enums; Undefined comes first in OperatingMode, so a default OperatingMode value is
 * Undefined.
 */
namespace Zalvaren.App.SerialNumberSearch.View.ViewModel
{
    public enum OperatingMode
    {
        Undefined,
        OverfillingProtection,
        DryRunProtection
    }

    public enum WizardNavigationDirection
    {
        Forward,
        Backward
    }
}
