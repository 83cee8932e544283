/*
 * Holds the product features, the product name and a feature title for one feature page, each as a
 * property that raises change notification through SetProperty.
 */
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;

namespace Zalvaren.App.SerialNumberSearch.View.ViewModel
{
    public class SerialNumberFeatureViewModel : ViewModelBase
    {
        private ProductFeatures _productFeatures;

        private string _productName;
        private string _productFeatureTitle;

        /// <summary>
        /// Assigns through the property setters, so SetProperty also runs for the initial values;
        /// no argument is checked for null.
        /// </summary>
        public SerialNumberFeatureViewModel(ProductFeatures productFeatures,
                                            string productName,
                                            string productFeatureTitle)
        {
            ProductFeatures = productFeatures;
            ProductName = productName;
            ProductFeatureTitle = productFeatureTitle;
        }

        public string ProductName
        {
            set => SetProperty(ref _productName, value);
            get => _productName;
        }

        public string ProductFeatureTitle
        {
            set => SetProperty(ref _productFeatureTitle, value);
            get => _productFeatureTitle;
        }

        public ProductFeatures ProductFeatures
        {
            set => SetProperty(ref _productFeatures, value);
            get => _productFeatures;
        }
    }
}
