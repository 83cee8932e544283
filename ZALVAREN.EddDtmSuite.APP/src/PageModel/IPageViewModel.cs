/*
 * Declares what a parametrization page model offers its view and hosting page: the page it shows,
 * flags for cancellation and assistant use, and settable callbacks through which tree updates,
 * progress, parameter changes, lock state, service recording and info messages can be reported.
 */
using System;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// View model of a parametrization page, shown by the view that <see cref="UiElementFactory.CreatePageView"/> picks for its <see cref="PageId"/>.
    /// </summary>
    public interface IPageViewModel
    {
        string PageName { get; set; }

        string PageId { get; set; }

        Page SelectedPage { get; }

        bool HeaderAndImageCreatedByParentView { get; }

        bool HasPageItems { get; }

        bool IsCancelled { get; set; }

        bool IsExecutedInWizzard { get; set; }

        Action TreeUpdateRequired { get; set; }

        Action<ProgressInformation> ProgressCallback { get; set; }

        Action ParameterUpdateCallback { get; set; }

        Action<bool> DeviceLockedCallback { get; set; }

        Action<bool> ServiceRecordingToggledCallback { get; set; }

        Action<string, string> InfoMessage { get; set; }

        void Continue();

        void UpdateView();

        AssistantSummaryItem[] GetAssistantSummary();

        /// <summary>
        /// Takes the property name explicitly, so code outside the model can make bound views
        /// reread a value.
        /// </summary>
        void SendPropertyChanged(string property);
    }
}
