using System;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A wizard page that reports changes of its validity to the assistant.
    /// </summary>
    public interface IWizardPageViewModelExtension
    {
        Action<bool> SetNextIsEnabled { get; set; }
    }
}
