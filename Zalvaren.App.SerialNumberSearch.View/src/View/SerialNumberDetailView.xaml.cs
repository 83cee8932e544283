/*
 * Hosts the serial-number details page, titled with the product name, and adds the content view to
 * its ContentSection layout; back presses cancel a running certificate download instead of
 * leaving.
 */
using System.Collections.Generic;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Xamarin.Forms;

namespace Zalvaren.App.SerialNumberSearch.View.View
{
    public partial class SerialNumberDetailView : ContentPage
    {
        public SerialNumberDetailView(SerialNumberInfo item, List<SerialNumberFeatureInformation> itemFeatureInformation, string serialNumber)
        {
            InitializeComponent();
            Title = item.ProductName;
            // The page passes itself so the content view can navigate and show dialogs from it.
            SerialNumberDetailContent = new SerialNumberDetailContentView(item, itemFeatureInformation, serialNumber, this);
            ContentSection.Children.Add(SerialNumberDetailContent);
        }

        public SerialNumberDetailContentView SerialNumberDetailContent { get; set; }

        protected override bool OnBackButtonPressed()
        {
            // While a download runs, back only cancels it; returning true keeps the page open.
            if (SerialNumberDetailContent.ViewModel.IsDownloading == true)
            {
                SerialNumberDetailContent.ViewModel.CancelDownload();
                return true;
            }
            else
                return base.OnBackButtonPressed();
        }
    }
}
