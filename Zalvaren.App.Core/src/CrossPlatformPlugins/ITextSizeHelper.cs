/*
 * Declares text size fitting, with an overload taking a minimum size and a flag for zero.
 */
namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    public interface ITextSizeHelper
    {
        double GetSizeToFit(
            string text);

        double GetSizeToFit(
            string text,
            double minimumSize,
            bool ignoreZero);
    }
}
