namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A page shown as a step of an assistant: it says whether its values allow the next step and
    /// whether they must be written to the device.
    /// </summary>
    public interface IWizardPageViewModel
    {
        bool IsUploadRequired { get; set; }

        bool ValidatePage();
    }
}
