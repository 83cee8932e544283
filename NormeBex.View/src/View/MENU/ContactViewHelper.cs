using NormeBex.Contracts.MENU.Interfaces;
using Xamarin.Forms;

namespace NormeBex.View.View.MENU
{
    /// <summary>
    /// Opens the contact page from a connected device's page: its service request carries the
    /// device's serial number.
    /// </summary>
    public class ContactViewHelper : IContactViewHelper
    {
        public ContentPage CreateContactView(string serialnumber)
        {
            return new ContactPage
            {
                Serialnumber = serialnumber,
                IsSensorConnected = !string.IsNullOrEmpty(serialnumber)
            };
        }
    }
}
