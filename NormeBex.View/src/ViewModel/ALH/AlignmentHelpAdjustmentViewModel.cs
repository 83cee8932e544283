using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.ViewModelBase;
using Xamarin.Forms;
using DeviceOrientation = Zalvaren.App.Core.CrossPlatformPlugins.Enums.OrientationEnum;

namespace NormeBex.View.ViewModel.ALH
{
    /// <summary>
    /// Viewmodel for Alignment Help Adjustment
    /// </summary>
    public class AlignmentHelpAdjustmentViewModel : ViewModelBase
    {
        private string _currentAngle;

        private readonly IOrientation _orientation;

        private bool _showDownArrow;
        private bool _showLeftArrow;
        private bool _showRightArrow;
        private bool _showUpArrow;
        private bool _isNotPortrait;

        /// <summary>
        /// Constructor
        /// </summary>
        public AlignmentHelpAdjustmentViewModel()
        {
            // The orientation service comes from the platform DependencyService, not the Ioc
            // container the other services use.
            _orientation = DependencyService.Get<IOrientation>();
            // The handler is subscribed before the listener starts, so no change is missed. The
            // lambda captures this view model, which keeps it alive as long as the orientation
            // service holds the handler.
            _orientation.OrientationChanged += (sender, args) => UpdateOrientationState();
            _orientation.StartOrientationListener();
            // Sets the initial state once, because the event fires only on later changes.
            UpdateOrientationState();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the device is in landscape or Portrait mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if the device is not in Portrait mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsNotPortrait
        {
            // Any orientation other than Portrait counts as "not portrait", including landscape
            // variants and whatever else the platform reports.
            get
            {
                return _isNotPortrait;
            }
            set
            {
                SetProperty(ref _isNotPortrait, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show up arrow].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show up arrow]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowUpArrow
        {
            get
            {
                return _showUpArrow;
            }
            set
            {
                SetProperty(ref _showUpArrow, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show down arrow].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show down arrow]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowDownArrow
        {
            get
            {
                return _showDownArrow;
            }
            set
            {
                SetProperty(ref _showDownArrow, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show left arrow].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show left arrow]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowLeftArrow
        {
            get
            {
                return _showLeftArrow;
            }
            set
            {
               SetProperty(ref _showLeftArrow, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show right arrow].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show right arrow]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowRightArrow
        {
            get
            {
                return _showRightArrow;
            }
            set
            {
                SetProperty(ref _showRightArrow, value);
            }
        }

        /// <summary>
        /// Gets or sets the current angle as a string.
        /// </summary>
        /// <value>
        /// The current angle.
        /// </value>
        public string CurrentAngle
        {
            get
            {
                return _currentAngle;
            }
            set
            {
                SetProperty(ref _currentAngle, value);
            }
        }

        /// <summary>
        /// Updates the state of the orientation.
        /// </summary>
        private void UpdateOrientationState()
        {
            // evaluate current orientation
            IsNotPortrait = _orientation.GetOrientation() != DeviceOrientation.Portrait;
        }
    }
}
