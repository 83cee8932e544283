using NormeBex.Contracts.MENU.Interfaces;
using NormeBex.View.View.MENU;
using Zalvaren.App.Core.Ioc;

namespace NormeBex.View
{
    /// <summary>
    /// Registers what the view part hands to the other parts: the contact page that the device
    /// pages open.
    /// </summary>
    public static class BootstrapJalvaVioView
    {
        public static void Setup(IIoc ioc)
        {
            ioc.RegisterSingle<IContactViewHelper, ContactViewHelper>();
        }
    }
}
