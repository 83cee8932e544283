using Xamarin.Forms;

namespace NormeBex.Contracts.MENU.Interfaces
{
    /// <summary>
    /// Creates the contact page, optionally for one device.
    /// </summary>
    public interface IContactViewHelper
    {
        /// <summary>
        /// Creates the Content Page for the Contacts.
        /// </summary>
        /// <param name="serialnumber">If this parameter is stated, the content page shows this serial number instead of the service ticket number
        /// </param>
        /// <returns>Contact ContentPage</returns>
        ContentPage CreateContactView(string serialnumber);
    }
}
