/*
 * Exercises the entry validation behaviors by attaching each one to a fresh Entry, setting Text,
 * and checking the behavior's IsValid flag and the colour it gives the entry. Each test runs its
 * body through HeadlessForms.Run. The constructor starts the shared headless Forms setup first,
 * and ViewCore performs that setup only once however many test instances are built.
 */
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using Xunit;
using Zalvaren.App.View.Core.Behaviors;
using Zalvaren.App.View.Core.Styles;

namespace Zalvaren.App.View.Core.Tests
{
    public class BehaviorTests
    {
        public BehaviorTests()
        {
            // xUnit builds a new instance for each test, so this runs before every one; ViewCore's
            // flag limits the init and Ioc registration to the first call.
            ViewCore.Start();
        }

        /// <summary>
        /// Adding the behavior to a new Entry's Behaviors attaches it to that entry. Both are then
        /// handed back with the behavior's own type, so tests can read IsValid without casting.
        /// </summary>
        private static (Entry, T) Attach<T>(T behavior) where T : Behavior<Entry>
        {
            var entry = new Entry();
            entry.Behaviors.Add(behavior);
            return (entry, behavior);
        }

        [Fact]
        public void Email_accepts_an_address_and_refuses_text_without_domain_or_too_long()
        {
            HeadlessForms.Run(() =>
            {
                var (entry, behavior) = Attach(new EmailValidatorBehavior());

                entry.Text = "first.last@example.com";
                Assert.True(behavior.IsValid);
                Assert.Equal(ZalvarenColors.DefaultColor, entry.TextColor);

                entry.Text = "first.last@";
                Assert.False(behavior.IsValid);
                Assert.Equal(ZalvarenColors.ErrorColor, entry.TextColor);

                // 250 letters plus the 12-character domain make 262 characters, and this
                // well-formed but overlong address must still be refused.
                entry.Text = new string('a', 250) + "@example.com";
                Assert.False(behavior.IsValid);
            });
        }

        [Fact]
        public void MinMaxLength_accepts_lengths_within_the_bounds_only()
        {
            HeadlessForms.Run(() =>
            {
                var (entry, behavior) = Attach(new MinMaxLengthBehavior { MinLength = 3, MaxLength = 8 });

                entry.Text = "ab";
                Assert.False(behavior.IsValid);
                entry.Text = "abc";
                Assert.True(behavior.IsValid);
                // Both bounds are inclusive: lengths 3 and 8 pass, while 2 and 9 fail.
                entry.Text = "abcdefgh";
                Assert.True(behavior.IsValid);
                entry.Text = "abcdefghi";
                Assert.False(behavior.IsValid);
            });
        }

        [Fact]
        public void MinLength_accepts_text_from_the_minimum_on()
        {
            HeadlessForms.Run(() =>
            {
                var (entry, behavior) = Attach(new MinLengthBehavior { MinLength = 3 });

                entry.Text = "ab";
                Assert.False(behavior.IsValid);
                entry.Text = "abcdefghijk";
                Assert.True(behavior.IsValid);
            });
        }

        [Fact]
        public void Numeric_colours_numbers_as_valid_and_other_text_as_error()
        {
            HeadlessForms.Run(() =>
            {
                // Only the colour is checked here, so the behavior itself is discarded.
                var (entry, _) = Attach(new NumericValidationBehavior());

                entry.Text = "42";
                Assert.Equal(ZalvarenColors.DefaultColor, entry.TextColor);
                entry.Text = "4x2";
                Assert.Equal(ZalvarenColors.ErrorColor, entry.TextColor);
            });
        }

        [Fact]
        public void Password_needs_eight_characters_of_three_kinds()
        {
            HeadlessForms.Run(() =>
            {
                var (entry, behavior) = Attach(new MyZalvarenPasswordValidatorBehavior());

                entry.Text = "Password1";
                Assert.True(behavior.IsValid);
                // Lower case and digits are only two kinds, so nine characters are not enough.
                entry.Text = "password1";
                Assert.False(behavior.IsValid);
                // Three kinds in only six characters fails on length, while the ten-character
                // pass-word1 then passes with lower case, a symbol and a digit.
                entry.Text = "pass-1";
                Assert.False(behavior.IsValid);
                entry.Text = "pass-word1";
                Assert.True(behavior.IsValid);
            });
        }

        [Fact]
        public void IsEqual_follows_changes_of_either_entry()
        {
            HeadlessForms.Run(() =>
            {
                var other = new Entry { Text = "secret" };
                var (entry, behavior) = Attach(new IsEqualBehavior { OtherEntry = other });

                entry.Text = "secret";
                Assert.True(behavior.IsValid);
                // Changing only the other entry must rerun the check and recolour this entry, so
                // the behavior has to follow both entries.
                other.Text = "secret2";
                Assert.False(behavior.IsValid);
                Assert.Equal(ZalvarenColors.ErrorColor, entry.TextColor);
                entry.Text = "secret2";
                Assert.True(behavior.IsValid);
            });
        }
    }
}
