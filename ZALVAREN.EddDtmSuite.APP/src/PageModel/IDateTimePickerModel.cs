using System;
using System.Windows.Input;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Binding context of the date and time picker popup.
    /// </summary>
    public interface IDateTimePickerModel
    {
        DateTimeViewMode EditMode { get; set; }

        DateTime EditDateTime { get; set; }

        bool Is24HourView { get; set; }

        string EditViewCaption { get; set; }

        ICommand OkCommand { get; set; }

        ICommand CancelCommand { get; set; }

        string OkButtonText { get; set; }

        string CancelButtonText { get; set; }
    }
}
