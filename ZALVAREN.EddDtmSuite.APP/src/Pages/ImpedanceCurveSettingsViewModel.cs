/*
 * Holds the localized captions and on/off flags shown by the settings panel. It tells its owner
 * about changes through two callback properties and one event. The two switch-adjustment flags
 * exclude each other: turning one on turns the other off through its setter. GetSettings copies
 * the flags into a Settings object, and RestoreSettings reads them back. On restore, some flags
 * are written straight to fields and others go through setters, so only some notifications fire.
 */
using System;
using ZALVAREN.APP.ServiceInterface;
using Zalvaren.App.Core.ViewModelBase;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    class ImpedanceCurveSettingsViewModel:ViewModelBase
    {
        IDiagnosis dm;
        public String LegendLabel { get; set; }
        public String FullResolutionLabel { get; set; }
        public String AutoRefreshLabel { get; set; }
        public String Switch1AdjustmentLabel { get; set; }
        public String Switch2AdjustmentLabel { get; set; }
        bool isLegendVisible;
        public bool IsFullResolution { get; set; }
        /// <summary>
        /// The setter fires OnLegendVisibleChanged on every assignment, even when the value is
        /// unchanged, and never calls OnPropertyChanged.
        /// </summary>
        public bool IsLegendVisible 
        {
            get=>isLegendVisible; 
            set
            {
                isLegendVisible = value;
                OnLegendVisibleChanged?.Invoke();
            }
        }
        bool isAutomaticImpedanceCurveRefreshActive;
        /// <summary>
        /// Carries the new value, raised from the setter on every assignment, including repeats of
        /// the same value.
        /// </summary>
        public event Action<bool> IsAutomaticImpedanceCurveRefreshActiveChanged;
        public bool IsAutomaticImpedanceCurveRefreshActive
        {
            get=> isAutomaticImpedanceCurveRefreshActive;
            set
            {
                isAutomaticImpedanceCurveRefreshActive = value;
                IsAutomaticImpedanceCurveRefreshActiveChanged?.Invoke(value);
            }
        }

        bool switch1AdjustmentVisible;
        /// <summary>
        /// Setting true clears Switch2 through its setter. Trace: field1 becomes true, then the
        /// Switch2 setter stores false and fires the callback and its own notification. This setter
        /// then fires the callback again and its own notification, so
        /// OnSwitchAdjustmentVisibleChanged runs twice. Setting false leaves Switch2 untouched.
        /// </summary>
        public bool IsSwitch1AdjustmentVisible
        {
            get => switch1AdjustmentVisible;
            set
            {
                switch1AdjustmentVisible = value;
                if (value) IsSwitch2AdjustmentVisible = false;
                OnSwitchAdjustmentVisibleChanged?.Invoke();
                OnPropertyChanged();
            }
        }
        bool switch2AdjustmentVisible;
        public bool IsSwitch2AdjustmentVisible
        {
            get => switch2AdjustmentVisible;
            set
            {
                switch2AdjustmentVisible = value;
                // Mirrors Switch1; the nested assignment of false cannot recurse back, because
                // each setter only touches the other one when its own value is true.
                if (value) IsSwitch1AdjustmentVisible = false;
                OnSwitchAdjustmentVisibleChanged?.Invoke();
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// These are single-delegate Action properties, not events: assigning one replaces any
        /// earlier handler, and a null value means no callback runs.
        /// </summary>
        public Action OnLegendVisibleChanged { get; set; }
        public Action OnSwitchAdjustmentVisibleChanged { get; set; }
        public string CurveSelectionLabel { get; internal set; }
        public string ViewOptionsLabel { get; internal set; }

        public ImpedanceCurveSettingsViewModel(IDiagnosis dm)
        {
            this.dm = dm;
            FullResolutionLabel = dm.GetLocalizedText("Hugo_sId_151222_120256");
            LegendLabel = dm.GetLocalizedText("emil_sId_14");
            CurveSelectionLabel = dm.GetLocalizedText("6412");
            ViewOptionsLabel = dm.GetLocalizedText("3419");
            AutoRefreshLabel = dm.GetLocalizedText("Bruno_sId_161104_155739");
            Switch1AdjustmentLabel = dm.GetLocalizedText("11038");
            Switch2AdjustmentLabel= dm.GetLocalizedText("Hugo_sId_160502_140621"); // Neuabgleich Schalter 2
            // Defaults are written to the fields, so no callback or event fires during
            // construction. Full resolution and both switch adjustments start false.
            isLegendVisible = true;
            isAutomaticImpedanceCurveRefreshActive = true;
        }

        /// <summary>
        /// Copies the current state into a caller-owned Settings object; a null s throws on the
        /// first write.
        /// </summary>
        public void GetSettings(ImpedanceCurvePageViewModel.Settings s)
        {
            s.IsAutomaticImpedanceCurveRefreshActive = isAutomaticImpedanceCurveRefreshActive;
            s.IsLegendVisible = isLegendVisible;
            s.IsFullResolution = IsFullResolution;
            s.IsFullResolution = IsFullResolution;
            s.IsSwitch1AdjustmentVisible = IsSwitch1AdjustmentVisible;
            s.IsSwitch2AdjustmentVisible = IsSwitch2AdjustmentVisible;
        }

        /// <summary>
        /// A null s leaves the current state unchanged. Legend and auto-refresh are written to
        /// fields, so their callback and event stay silent, while the switch-adjustment values go
        /// through the setters and do notify. If s has both adjustment flags true, Switch1 is set
        /// and then cleared by Switch2, leaving only Switch2 on.
        /// </summary>
        public void RestoreSettings(ImpedanceCurvePageViewModel.Settings s)
        {
            if (s == null) return;
            isAutomaticImpedanceCurveRefreshActive=s.IsAutomaticImpedanceCurveRefreshActive;
            isLegendVisible = s.IsLegendVisible;
            IsFullResolution = s.IsFullResolution;
            IsSwitch1AdjustmentVisible = s.IsSwitch1AdjustmentVisible;
            IsSwitch2AdjustmentVisible = s.IsSwitch2AdjustmentVisible;

        }
    }
}
