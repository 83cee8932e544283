/*
 * Holds the values a progress popup or bar binds to: a title, a fraction with its derived percent
 * text, a visibility flag and an optional cancel text and command.
 */
using System.Windows.Input;
using Zalvaren.App.Core.ViewModelBase;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Bound by the progress popups and progress bars: a title, a value from 0 to 1 with its text
    /// in percent, and an optional cancel button.
    /// </summary>
    public class ProgressViewModel : ViewModelBase
    {
        private string _progressInformationTitle;
        private double _progressInformationProgressValue;
        private bool _progressInformationProgressIsVisible;
        private string _cancelText;
        private ICommand _cancelCommand;

        public string ProgressInformationTitle
        {
            get => _progressInformationTitle;
            set => SetProperty(ref _progressInformationTitle, value);
        }

        public double ProgressInformationProgressValue
        {
            get => _progressInformationProgressValue;
            set
            {
                // The percent text has no setter of its own, so it is announced here, and only
                // when SetProperty reports that the fraction actually changed.
                if (SetProperty(ref _progressInformationProgressValue, value))
                {
                    OnPropertyChanged(nameof(ProgressInformationProgress));
                }
            }
        }

        /// <summary>
        /// Truncates, not rounds: 0.456 becomes 45.6, the int cast gives 45, shown as "45 %"; 0.999
        /// still shows "99 %".
        /// </summary>
        public string ProgressInformationProgress => $"{(int)(_progressInformationProgressValue * 100)} %";

        public bool ProgressInformationProgressIsVisible
        {
            get => _progressInformationProgressIsVisible;
            set => SetProperty(ref _progressInformationProgressIsVisible, value);
        }

        public string CancelText
        {
            get => _cancelText;
            set => SetProperty(ref _cancelText, value);
        }

        public ICommand CancelCommand
        {
            get => _cancelCommand;
            set => SetProperty(ref _cancelCommand, value);
        }
    }
}
