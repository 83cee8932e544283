using System;
using NormeBex.View.ViewModel.MENU;
using Xamarin.Forms;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core.Styles;

namespace NormeBex.View.View.MENU
{
    /// <summary>
    /// Shown modally at the start while the key ring of a former version holds keys: lists them,
    /// and on confirmation imports them into the key ring, clears them and calls finished.
    /// </summary>
    public class KeyRingStorageKeyImporterPage : ContentPage
    {
        public KeyRingStorageKeyImporterPage(Action finished)
        {
            var viewModel = Ioc.Current.GetInstance<KeyRingStorageKeyImporterViewModel>();
            var localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            BindingContext = viewModel;

            var confirmButton = new Button
            {
                Text = localizer.GetRessource("5"),
                Style = ZalvarenButtonStyles.ButtonYellow
            };
            confirmButton.Clicked += (_, __) =>
            {
                viewModel.ImportOldKeys();
                finished?.Invoke();
            };

            Content = new StackLayout
            {
                Padding = new Thickness(10, 20),
                Children =
                {
                    new Label { Text = localizer.GetRessource("KopfL_sId_180419_180812").Replace("{0}", viewModel.OldKeys.Count.ToString()), Style = ZalvarenLabelStyles.TableHeaderStyle },
                    new ListView { ItemsSource = viewModel.OldKeys },
                    confirmButton
                }
            };
        }
    }
}
