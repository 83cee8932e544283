/*
 * Stores, per device serial number, the id of the chosen primary measurement value in the
 * key-value store taken from IoC. Each key is a fixed prefix followed directly by the serial
 * number.
 */
namespace JalvaVio.App.Core.Parametrization
{
    using Zalvaren.App.Core.Helper;
    using Zalvaren.App.Core.Ioc;

    using ZALVAREN.APP.ServiceInterface;

    /// <summary>
    /// Class for application settings.
    /// </summary>
    public class ApplicationSettings : IApplicationSettings
    {
        #region Fields

        /// <summary>
        /// The serial number is appended with no separator, so serial "ABC" gives the key ending in
        /// "value.idABC".
        /// </summary>
        private const string SelectedPrimaryMeasurementValueIdKey =
            "com.zalvaren.tools.diagnostics.selected.primary.measurement.value.id";

        private readonly IKeyValueStore _keyValueStore;

        #endregion

        #region Constructor

        public ApplicationSettings()
        {
            // The store is resolved once here, so IKeyValueStore must be registered before this
            // class is built.
            _keyValueStore = Ioc.Current.GetInstance<IKeyValueStore>();
        }

        #endregion

        #region IApplicationSettings implementation
        public string GetSelectedPrimaryMeasurementValueId(string serialNumber)
        {
            // A blank serial number has no key, so null is returned without reading the store.
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                return null;
            }

            return _keyValueStore.Load<string>(SelectedPrimaryMeasurementValueIdKey + serialNumber);
        }

        public void SetSelectedPrimaryMeasurementValueId(string serialNumber, string measurementValueId)
        {
            // A blank serial number or id is ignored, and any value saved earlier stays in place.
            if (string.IsNullOrWhiteSpace(serialNumber) || string.IsNullOrWhiteSpace(measurementValueId))
            {
                return;
            }

            _keyValueStore.Save(SelectedPrimaryMeasurementValueIdKey + serialNumber, measurementValueId);
        }

        #endregion
    }
}
