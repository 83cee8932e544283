using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A page whose values can be edited and written to the device; the edit actions report their
    /// progress and ask for the shown values to be updated.
    /// </summary>
    public interface IEditableParameterPage
    {
        void UpdateUiElements(bool updateDynamicValues, bool updateVisibility);

        void OnProgress(ProgressInformation progressInformation);
    }
}
