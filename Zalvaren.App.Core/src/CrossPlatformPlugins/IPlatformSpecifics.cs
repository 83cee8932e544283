using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    /// <summary>
    /// Platform-specific operations that shared code cannot perform directly.
    /// </summary>
    public interface IPlatformSpecifics
    {
        /// <summary>
        /// True when the app works through a companion device on this platform.
        /// </summary>
        bool UseCompanionDevice { get; }

        Task Launcher_OpenAsync(System.Uri uri);

        Task Email_ComposeWithoutAttachmentsAsync(EmailMessage message);

        void PhoneDialer_Open(string number);

        /// <summary>
        ///     Returns the size of the wanted text in the wanted font.
        /// </summary>
        /// <returns>The width of the text.</returns>
        /// <param name="text">Text.</param>
        /// <param name="fontName">The font name. Will be taken from config.json if no name is specified.</param>
        /// <param name="fontSize">The font size. Will be taken from config.json if no size is specified.</param>
        /// <param name="isBold">Is bold.</param>
        double CalculateTextWidth(string text, string fontName = null, float fontSize = float.NaN, bool isBold = false);
    }
}
