/*
 * Builds a read-only detail page from a title and a dictionary. Each entry becomes a bold key
 * label followed by a value label in SlContainer, added in the dictionary's enumeration order. An
 * empty dictionary yields a page showing only its title.
 */
using System.Collections.Generic;
using NormeBex.Contracts.SET.Models;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.SET
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubKeySyncDetailPage : ContentPage
    {
        public SubKeySyncDetailPage(string title, IDictionary<string, string> itemsToShow)
        {
            InitializeComponent();

            // A null dictionary throws here, before the title is set.
            foreach (var item in itemsToShow)
            {
                var keyLabel = new Label()
                {
                    Text = item.Key,
                    Style = ZalvarenLabelStyles.TableCellBoldStyle
                };
                SlContainer.Children.Add(keyLabel);
                var valueLabel = new Label()
                {
                    Text = item.Value,
                    Style = ZalvarenLabelStyles.TableFooterStyle
                };
                SlContainer.Children.Add(valueLabel);
            }

            Title = title;
        }
    }
}
