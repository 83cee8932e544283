namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A page shown as a step of an assistant: it says whether its values allow the next step and
    /// whether they must be written to the device, and takes and hands on the data the steps of
    /// the assistant share.
    /// </summary>
    public interface IWizardPageViewModel
    {
        bool IsUploadRequired { get; set; }

        /// <summary>The data this step hands on to the next; null when it has none of its own.</summary>
        object WizardData { get; }

        /// <summary>Takes the data the earlier steps handed on (null on the first step).</summary>
        void Initialize(object wizardData);

        bool ValidatePage();
    }
}
