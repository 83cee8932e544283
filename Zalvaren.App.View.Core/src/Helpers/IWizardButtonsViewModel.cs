/*
 * View-model contract for a pair of wizard buttons, one left and one right. Each side exposes a
 * label, a command, an active state, image visibility and an image source.
 */
namespace Zalvaren.App.View.Core.Helpers
{
    using System.Windows.Input;
    using Xamarin.Forms;

    public interface IWizardButtonsViewModel
    {
        bool RightImageIsVisible { get; }

        bool LeftImageIsVisible { get; }
        
        string RightLabel { get; }

        string LeftLabel { get; }

        ICommand RightCommand { get; }

        ICommand LeftCommand { get; }

        bool RightIsActive { get; }

        bool LeftIsActive { get; }

        ImageSource GetLeftImageSource();

        ImageSource GetRightImageSource();
    }
}
