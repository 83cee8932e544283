using System.Collections.Generic;
using System.Linq;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.ViewModelBase;
using JalvaVio.App.Core;
using NormeBex.Contracts.ALH.Intefaces;
using NormeBex.Contracts.ALH.Enums;
using Xamarin.Forms;
using DeviceOrientation = Zalvaren.App.Core.CrossPlatformPlugins.Enums.OrientationEnum;

namespace NormeBex.View.ViewModel.ALH
{
    /// <summary>
    /// Viewmodel for Alignment Help Settings Input
    /// </summary>
    public class AlignmentHelpSettingsManualViewModel : ViewModelBase
    {
        #region Const

        /// <summary>
        /// Picker limits. Large steps are whole metres or feet, and small steps stay below one
        /// large unit: 0–90 cm in steps of 10, 0–95 cm in steps of 5, and 0–11 inch.
        /// </summary>
        private const int MaxHeigthMeter = 120;
        private const int MaxHeigthCentimeter = 90;
        private const int MaxHeigthFeet = 400;
        private const int MaxHeigthInches = 11;
        private const int MaxDistanceMeter = 20;
        private const int MaxDistanceCentimeter = 95;
        private const int MaxDistanceFeet = 65;
        private const int MaxDistanceInches = 11;

        #endregion

        #region Fields

        private readonly IAlignmentHelpManager _alignmentHelpManager;
        private readonly IKeyValueStore _keyValueStore;
        private readonly ILocalizationManager _localizationManager;
        private readonly IOrientation _orientation;

        private decimal _currentAngle;
        /// <summary>
        /// Each dictionary maps a numeric value to its picker label. The picker index is turned
        /// back into the value by position, so insertion order must match the order of the label
        /// lists.
        /// </summary>
        private Dictionary<int, string> _distanceCentimeter;
        private Dictionary<int, string> _distanceFeet;
        private Dictionary<int, string> _distanceInches;
        private List<string> _distanceLarge;
        private Dictionary<int, string> _distanceMeter;
        private List<string> _distanceSmall;
        private GridLength _dynamicFirstRowHeight;
        private Dictionary<int, string> _heigthsCentimeter;
        private Dictionary<int, string> _heigthsFeet;
        private Dictionary<int, string> _heigthsInches;
        private List<string> _heigthsLarge;
        private Dictionary<int, string> _heigthsMeter;
        private List<string> _heigthsSmall;
        private bool _isNotPortrait;
        private int _selectedDistanceLargeIndex;
        private int _selectedDistanceSmallIndex;
        private int _selectedHeigthLargeIndex;
        private int _selectedHeigthSmallIndex;
        private int _selectedUnitIndex;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public AlignmentHelpSettingsManualViewModel(ILocalizationManager localizationManager,
            IAlignmentHelpManager alignmentHelpManager)
        {
            _localizationManager = localizationManager;
            _alignmentHelpManager = alignmentHelpManager;
            // Persists the chosen unit so it is restored on the next visit.
            _keyValueStore = Ioc.Current.GetInstance<IKeyValueStore>();
            _orientation = DependencyService.Get<IOrientation>();
            _orientation.OrientationChanged += (_, __) => UpdateOrientationState();
            
            _orientation.StartOrientationListener();
            // InitView must run before SetDefaults, because RefreshUnits and RecalculateAngle read
            // the dictionaries it builds.
            UpdateOrientationState();
            InitView();
            SetDefaults();

            // Platform-specific height of the top row. Platforms other than iOS and Android get no
            // row.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    DynamicFirstRowHeight = new GridLength(25);
                    break;
                case Device.Android:
                    DynamicFirstRowHeight = new GridLength(44);
                    break;
                default:
                    DynamicFirstRowHeight = new GridLength(0);
                    break;
            }
        }

        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets the height of the first row.
        /// </summary>
        /// <value>
        /// The height of the first row.
        /// </value>
        public GridLength DynamicFirstRowHeight
        {
            get => _dynamicFirstRowHeight;
            set => SetProperty(ref _dynamicFirstRowHeight, value);
        }

        /// <summary>
        /// Returns true if the device is not in Portrait mode
        /// </summary>
        public bool IsNotPortrait
        {
            get => _isNotPortrait;
            set => SetProperty(ref _isNotPortrait, value);
        }

        /// <summary>
        /// Gets the tank image.
        /// </summary>
        /// <value>
        /// The tank image.
        /// </value>
        public ImageSource TankImage => ImageManager.Tank;

        /// <summary>
        /// Gets the commit angle text.
        /// </summary>
        /// <value>
        /// The commit angle text.
        /// </value>
        public string CommitAngleText =>
            _localizationManager.GetRessource("Kopf_sId_171018_86") + "(" + CurrentAngle.ToString("0.0") + "°)";

        /// <summary>
        /// Gets or sets the current angle.
        /// </summary>
        /// <value>
        /// The current angle.
        /// </value>
        [DependentProperties(new[] {nameof(CommitAngleText)})]
        public decimal CurrentAngle
        {
            get => _currentAngle;
            set => SetProperty(ref _currentAngle, value);
        }

        /// <summary>
        /// Gets the unit texts.
        /// </summary>
        /// <value>
        /// The unit texts.
        /// </value>
        public List<string> UnitTexts { get; private set; }

        /// <summary>
        /// Gets or sets the index of the selected unit.
        /// </summary>
        /// <value>
        /// The index of the selected unit.
        /// </value>
        public int SelectedUnitIndex
        {
            get => _selectedUnitIndex;
            set
            {
                // The early return skips saving and refreshing when the value is unchanged.
                // SetDefaults therefore calls RefreshUnits itself.
                if (_selectedUnitIndex == value)
                {
                    return;
                }

                SetProperty(ref _selectedUnitIndex, value);
                _keyValueStore.Save(NormeBexConstants.KeyValueStore.UnitIndex, value);

                // Replacing the label lists can leave pickers at index -1. RecalculateAngle maps
                // that back to 0.
                RefreshUnits();
                RecalculateAngle();
            }
        }

        /// <summary>
        /// Gets or sets the heigths large.
        /// </summary>
        /// <value>
        /// The heigths large.
        /// </value>
        public List<string> HeigthsLarge
        {
            get => _heigthsLarge;
            set => SetProperty(ref _heigthsLarge, value);
        }

        /// <summary>
        /// Gets or sets the heigths small.
        /// </summary>
        /// <value>
        /// The heigths small.
        /// </value>
        public List<string> HeigthsSmall
        {
            get => _heigthsSmall;
            set => SetProperty(ref _heigthsSmall, value);
        }

        /// <summary>
        /// Gets or sets the distances large.
        /// </summary>
        /// <value>
        /// The distances large.
        /// </value>
        public List<string> DistancesLarge
        {
            get => _distanceLarge;
            set => SetProperty(ref _distanceLarge, value);
        }

        /// <summary>
        /// Gets or sets the distances small.
        /// </summary>
        /// <value>
        /// The distances small.
        /// </value>
        public List<string> DistancesSmall
        {
            get => _distanceSmall;
            set => SetProperty(ref _distanceSmall, value);
        }

        /// <summary>
        /// Gets or sets the index of the selected distance small.
        /// </summary>
        /// <value>
        /// The index of the selected distance small.
        /// </value>
        public int SelectedDistanceSmallIndex
        {
            get => _selectedDistanceSmallIndex;
            set
            {
                SetProperty(ref _selectedDistanceSmallIndex, value);
                // Every picker change recomputes the angle right away, so the commit button text
                // stays current.
                RecalculateAngle();
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected distance large.
        /// </summary>
        /// <value>
        /// The index of the selected distance large.
        /// </value>
        public int SelectedDistanceLargeIndex
        {
            get => _selectedDistanceLargeIndex;
            set
            {
                SetProperty(ref _selectedDistanceLargeIndex, value);
                RecalculateAngle();
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected height small.
        /// </summary>
        /// <value>
        /// The index of the selected height small.
        /// </value>
        public int SelectedHeigthSmallIndex
        {
            get => _selectedHeigthSmallIndex;
            set
            {
                SetProperty(ref _selectedHeigthSmallIndex, value);
                RecalculateAngle();
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected height large.
        /// </summary>
        /// <value>
        /// The index of the selected height large.
        /// </value>
        public int SelectedHeigthLargeIndex
        {
            get => _selectedHeigthLargeIndex;
            set
            {
                SetProperty(ref _selectedHeigthLargeIndex, value);
                RecalculateAngle();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Recalculates the angle.
        /// </summary>
        private void RecalculateAngle()
        {
            // The values stay 0 if the unit index matches neither Metric nor Imperial. The angle
            // is then computed from zeros.
            int largeHeight = 0, smallHeight = 0, largeDistance = 0, smallDistance = 0;
            if (SelectedHeigthLargeIndex == -1)
            {
                // Setting the property re-enters RecalculateAngle through its setter. The outer
                // call then continues with valid indices.
                SelectedHeigthLargeIndex = 0;
            }

            if (SelectedHeigthSmallIndex == -1)
            {
                SelectedHeigthSmallIndex = 0;
            }

            if (SelectedDistanceLargeIndex == -1)
            {
                SelectedDistanceLargeIndex = 0;
            }

            if (SelectedDistanceSmallIndex == -1)
            {
                SelectedDistanceSmallIndex = 0;
            }
            if (SelectedHeigthLargeIndex >= 0 &&
                SelectedHeigthSmallIndex >= 0 &&
                SelectedDistanceLargeIndex >= 0 &&
                SelectedDistanceSmallIndex >= 0)
            {
                // Indices map to keys by position. For example, metric height indices 3 and 4 give
                // 3 m and 40 cm, and distance index 3 gives 15 cm.
                if (SelectedUnitIndex == (int) UnitEnum.Metric)
                {
                    largeHeight = _heigthsMeter.ElementAt(SelectedHeigthLargeIndex).Key;
                    smallHeight = _heigthsCentimeter.ElementAt(SelectedHeigthSmallIndex).Key;
                    largeDistance = _distanceMeter.ElementAt(SelectedDistanceLargeIndex).Key;
                    smallDistance = _distanceCentimeter.ElementAt(SelectedDistanceSmallIndex).Key;
                }
                else if (SelectedUnitIndex == (int) UnitEnum.Imperial)
                {
                    // For imperial units the key is the value itself: feet 0–400 and 0–65, inches
                    // 0–11.
                    largeHeight = _heigthsFeet.ElementAt(SelectedHeigthLargeIndex).Key;
                    smallHeight = _heigthsInches.ElementAt(SelectedHeigthSmallIndex).Key;
                    largeDistance = _distanceFeet.ElementAt(SelectedDistanceLargeIndex).Key;
                    smallDistance = _distanceInches.ElementAt(SelectedDistanceSmallIndex).Key;
                }
            }

            // The unit index is cast to UnitEnum, so the order of UnitTexts must match that enum.
            CurrentAngle = _alignmentHelpManager.CalculateAngle((UnitEnum) SelectedUnitIndex, largeHeight, smallHeight,
                largeDistance, smallDistance);
        }

        /// <summary>
        /// Sets the default values
        /// </summary>
        private void SetDefaults()
        {
            // Load returns the stored index. When nothing is stored, the result depends on that
            // store; with 0 the setter's guard leaves the lists unset, hence the explicit refresh.
            int defaultUnit = _keyValueStore.Load<int>(NormeBexConstants.KeyValueStore.UnitIndex);
            SelectedUnitIndex = defaultUnit;
            RefreshUnits();
        }

        /// <summary>
        /// Inits the view.
        /// </summary>
        private void InitView()
        {
            // The order of these entries fixes the unit index, first Metric and then Imperial, to
            // match the comparisons with UnitEnum.
            UnitTexts = new List<string>
            {
                _localizationManager.GetRessource("Kopf_sId_171018_87"),
                _localizationManager.GetRessource("Kopf_sId_171018_88")
            };
            // Large heights to max. 120m in step size of 1m
            _heigthsMeter = new Dictionary<int, string>();
            for (int i = 0; i <= MaxHeigthMeter; i++)
            {
                _heigthsMeter.Add(i, $"{i} m");
            }

            // Small heights in step size of 10cm
            _heigthsCentimeter = new Dictionary<int, string>();
            // Ten entries give 0, 10, … 90 cm. The step only fits because 90 is a multiple of 10.
            for (int i = 0; i <= MaxHeigthCentimeter; i = i + 10)
            {
                _heigthsCentimeter.Add(i, $"{i} cm");
            }

            _heigthsFeet = new Dictionary<int, string>();
            for (int i = 0; i <= MaxHeigthFeet; i++)
            {
                _heigthsFeet.Add(i, $"{i} ft");
            }

            _heigthsInches = new Dictionary<int, string>();
            for (int i = 0; i <= MaxHeigthInches; i++)
            {
                _heigthsInches.Add(i, $"{i} inch");
            }

            // Large distances to max. 20m in step size of 1m
            _distanceMeter = new Dictionary<int, string>();
            for (int i = 0; i <= MaxDistanceMeter; i++)
            {
                _distanceMeter.Add(i, $"{i} m");
            }

            // Small distances in step size of 5cm
            _distanceCentimeter = new Dictionary<int, string>();
            // Twenty entries give 0, 5, … 95 cm.
            for (var i = 0; i <= MaxDistanceCentimeter; i = i + 5)
            {
                _distanceCentimeter.Add(i, $"{i} cm");
            }

            _distanceFeet = new Dictionary<int, string>();
            for (int i = 0; i <= MaxDistanceFeet; i++)
            {
                _distanceFeet.Add(i, $"{i} ft");
            }

            _distanceInches = new Dictionary<int, string>();
            for (int i = 0; i <= MaxDistanceInches; i++)
            {
                _distanceInches.Add(i, $"{i} inch");
            }
        }

        /// <summary>
        /// Refreshes the units.
        /// </summary>
        private void RefreshUnits()
        {
            // Any index other than Metric falls to the imperial lists here. RecalculateAngle,
            // however, checks Imperial explicitly.
            if (SelectedUnitIndex == (int) UnitEnum.Metric)
            {
                // Select keeps the dictionary's enumeration order, which is what keeps picker
                // positions aligned with the keys read in RecalculateAngle.
                HeigthsLarge = _heigthsMeter.Select(x => x.Value).ToList();
                HeigthsSmall = _heigthsCentimeter.Select(x => x.Value).ToList();
                DistancesLarge = _distanceMeter.Select(x => x.Value).ToList();
                DistancesSmall = _distanceCentimeter.Select(x => x.Value).ToList();
            }
            else
            {
                HeigthsLarge = _heigthsFeet.Select(x => x.Value).ToList();
                HeigthsSmall = _heigthsInches.Select(x => x.Value).ToList();
                DistancesLarge = _distanceFeet.Select(x => x.Value).ToList();
                DistancesSmall = _distanceInches.Select(x => x.Value).ToList();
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

        #endregion
    }
}
