/*
 * Binds the page to a media collection it receives and removes entries when delete labels are
 * tapped. It watches that collection only while shown and pops itself once the collection is
 * empty.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using static Zalvaren.App.View.Core.ZalvarenControls.Form.MediaPickerControl;
using Zalvaren.App.Core.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.View.Core.ZalvarenControls.Form
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MediaPickerDetailPage : ContentPage
    {
        public MediaPickerDetailPage(ObservableCollection<MediaPickerResult> files)
        {
            InitializeComponent();
            Files = files;
            BindingContext = this;
            Files.CollectionChanged += FilesOnCollectionChanged;
        }

        private void FilesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Detaching before popping keeps further changes from popping again.
            if (!Files.Any())
            {
                Files.CollectionChanged -= FilesOnCollectionChanged;
                Navigation.PopAsync();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removing first keeps one subscription, since the constructor already attached one.
            Files.CollectionChanged -= FilesOnCollectionChanged;
            Files.CollectionChanged += FilesOnCollectionChanged;
        }

        protected override void OnDisappearing()
        {
            // While hidden, an emptied collection must not pop this page.
            Files.CollectionChanged -= FilesOnCollectionChanged;
            base.OnDisappearing();
        }

        public ObservableCollection<MediaPickerResult> Files { get; internal set; }

        private void Delete_Tapped(object sender, EventArgs e)
        {
            var label = (Label) sender;
            var grid = (Grid) label.Parent;
            // Expects a Grid whose second child is the name label; other layouts fail the casts.
            var nameLabel = (Label) grid.Children[1];
            // Prefer the tapped row's own item; otherwise take the first file with this name.
            var item = label.BindingContext as MediaPickerResult ?? Files.First(x => x.FileName == nameLabel.Text);
            // Removing the last file triggers the handler that closes the page.
            Files.Remove(item);
        }
    }
}
