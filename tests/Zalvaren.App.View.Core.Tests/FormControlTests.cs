/*
 * Checks that the mail and password confirmation groups report IsValid only once the main field
 * passes its own rule and the confirmation field holds the same text. Headless Forms and the app
 * registrations are started through ViewCore in the constructor, as in the behavior tests.
 */
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using Xunit;
using Zalvaren.App.View.Core.ZalvarenControls.Form;

namespace Zalvaren.App.View.Core.Tests
{
    public class FormControlTests
    {
        public FormControlTests()
        {
            ViewCore.Start();
        }

        [Fact]
        public void Confirmation_groups_are_valid_once_both_fields_pass_and_match()
        {
            HeadlessForms.Run(() =>
            {
                var mail = new MailConfirmationInputControlGroup { IsRequired = true, TitleText = "E-mail" };
                // Marking the group required appends " *" to the title it was given.
                Assert.Equal("E-mail *", mail.TitleText);
                ((Entry)mail.Control).Text = "first.last@example.com";
                // Text typed into the underlying Entry shows up in EntryText, but with no
                // confirmation set yet the group stays invalid.
                Assert.Equal("first.last@example.com", mail.EntryText);
                Assert.False(mail.IsValid);
                mail.EntryTextConfirm = "first.last@example.com";
                Assert.True(mail.IsValid);

                var password = new PasswordConfirmationInputControlGroup { IsRequired = true };
                password.EntryText = "password1";
                password.EntryTextConfirm = "password1";
                // Matching values are not enough on their own: password1 lacks an upper-case
                // letter and fails the three-kinds rule, while Password1 passes.
                Assert.False(password.IsValid);
                password.EntryText = "Password1";
                password.EntryTextConfirm = "Password1";
                Assert.True(password.IsValid);
            });
        }
    }
}
