/*
 * Holds the display settings for an echo-curve graph: localized labels, toggles for view options
 * and a list of selectable curves. The constructor reads labels, device type and diagram base data
 * from the IDiagnosis object, then calls Init, which builds one CurveSelectionItem per curve type
 * the device allows and subscribes to each item's visibility change. Curve_IsVisibleChanged keeps
 * the lock-edge and focus-edge curves from being shown together. GetSelection folds the visible
 * items into one flag value. GetSettings and RestoreSettings copy the toggles and that flag value
 * to and from an EchoCurvePageViewModel.Settings object.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Linq;
using System;
using ZALVAREN.EddDtmSuite.APP.Model;		
using Zalvaren.App.View.Core.Styles;
using ZALVAREN.APP.ServiceInterface;


namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Curves exists only after the constructor has run Init, and GetSelection, GetSettings and
    /// RestoreSettings all iterate it.
    /// </summary>
    public class EchoCurveSettingsViewModel
    {
        /// <summary>
        /// Set in Init before any item is built, because GetCurveColor reads it to pick the
        /// LineCurve colour.
        /// </summary>
        private bool isP3;
        private IDiagnosis dm;
        private bool isExtendedRangeVisible;
        private bool isFocusRangeVisible;
        private bool isLegendVisible;
        private bool isAutomaticEchoCurveRefreshActive;

        public event Action CurveSelectionChanged;

        public string LegendLabel { get; set; }
        public string FullResolutionLabel { get; set; }
        public string ExtendedRangeLabel { get; set; }
        public string FocusRangeLabel { get; set; }
        public string AutoRefreshLabel { get; set; }

        public bool IsFocusRangeVisible
        {
            get { return isFocusRangeVisible; }
            // Every assignment invokes the callback, even when the value is unchanged; the same
            // holds for the extended-range and legend setters below.
            set
            {
                isFocusRangeVisible = value;
                OnFocusRangeVisibleChanged?.Invoke();
            }
        }

        public bool IsExtendedRangeVisible
        {
            get { return isExtendedRangeVisible; }
            set
            {
                isExtendedRangeVisible = value;
                OnExtendedRangeVisibleChanged?.Invoke();
            }
        }
        public bool IsFullResolution { get; set; }

        public bool IsLegendVisible
        {
            get { return isLegendVisible; }
            set
            {
                isLegendVisible = value;
                OnLegendVisibleChanged?.Invoke();
            }
        }

        public bool IsAutomaticEchoCurveRefreshActive
        {
            get { return isAutomaticEchoCurveRefreshActive; }
            // Raises the event with the new value on every assignment, with no check for an
            // unchanged value.
            set
            {
                isAutomaticEchoCurveRefreshActive = value;
                IsAutomaticEchoCurveRefreshActiveChanged?.Invoke(value);
            }
        }

        public event Action<bool> IsAutomaticEchoCurveRefreshActiveChanged;

        /// <summary>
        /// These are settable delegates rather than events, so assigning one replaces any handler
        /// set before.
        /// </summary>
        public Action OnFocusRangeVisibleChanged { get; set; }

        public Action OnExtendedRangeVisibleChanged { get; set; }

        public Action OnLegendVisibleChanged { get; set; }


        /// <summary>
        /// Item order follows the fixed sequence in Init, from MainCurve to LockGateFocusEdges, not
        /// the order of the flags in SelectableCurveTypes.
        /// </summary>
        public List<CurveSelectionItem> Curves { get; set; }

        public string CurveSelectionLabel { get; internal set; }
        public string ViewOptionsLabel { get; internal set; }

        /// <summary>
        /// Defaults go straight into the backing fields, so none of the change callbacks or events
        /// fire during construction; focus range and full resolution keep their default of false.
        /// </summary>
        public EchoCurveSettingsViewModel(IDiagnosis dm)
        {       
            this.dm = dm;
            FullResolutionLabel = dm.GetLocalizedText("DevA_sId_151222_120256");
            ExtendedRangeLabel = dm.GetLocalizedText("3422");
            FocusRangeLabel = dm.GetLocalizedText("DevB_sId_376");
            LegendLabel = dm.GetLocalizedText("DevB_sId_14");
            CurveSelectionLabel = dm.GetLocalizedText("6412");
            ViewOptionsLabel = dm.GetLocalizedText("3419");
            AutoRefreshLabel = dm.GetLocalizedText("DevC_sId_161104_155739");

            isExtendedRangeVisible = false;
            isLegendVisible = true;
            isAutomaticEchoCurveRefreshActive = true;
            // Runs last, after dm and the labels are set, using the device type and echo diagram
            // data fetched from dm.
            Init(dm.GetTypeInfo(),
                 dm.GetEchoDiagramBaseData());            
        }

        protected void Init(TypeInfo info, EchoDiagramBaseData data)
        {
            // Must come before the items are built, since each item's TextColor comes from
            // GetCurveColor, which depends on this flag.
            isP3 = (info.VvoGeneration == DeviceInformation.VvoGenerations.P3);
            Curves = new List<CurveSelectionItem>();            
            var eco = EchoCurve.EchoCurvesSelection.MainCurve;
            // A curve type is offered only if CheckCurveType accepts it against
            // SelectableCurveTypes. It starts visible only if it equals DefaultCurve, so at most
            // one item is visible at first. Its label is looked up in EchoCurveLabels under the
            // same key.
            if (EchoCurveTypes.CheckCurveType(data.SelectableCurveTypes, eco))
            {
                Curves.Add(new CurveSelectionItem()
                {
                    Id = eco,
                    IsVisible = data.DefaultCurve == eco,
                    Label = data.EchoCurveLabels[eco],
                    TextColor = GetCurveColor(eco)
                });
            }
            eco = EchoCurve.EchoCurvesSelection.LostEcho;
            if (EchoCurveTypes.CheckCurveType(data.SelectableCurveTypes, eco))
            {
                Curves.Add(new CurveSelectionItem()
                {
                    Id = eco,
                    IsVisible = data.DefaultCurve == eco,
                    Label = data.EchoCurveLabels[eco],
                    TextColor = GetCurveColor(eco)
                });
            }
            eco = EchoCurve.EchoCurvesSelection.LineCurve;
            if (EchoCurveTypes.CheckCurveType(data.SelectableCurveTypes, eco))
            {
                Curves.Add(new CurveSelectionItem()
                {
                    Id = eco,
                    IsVisible = data.DefaultCurve == eco,
                    Label = data.EchoCurveLabels[eco],
                    TextColor = GetCurveColor(eco)
                });
            }
            eco = EchoCurve.EchoCurvesSelection.DynThreshold;
            if (EchoCurveTypes.CheckCurveType(data.SelectableCurveTypes, eco))
            {
                Curves.Add(new CurveSelectionItem()
                {
                    Id = eco,
                    IsVisible = data.DefaultCurve == eco,
                    Label = data.EchoCurveLabels[eco],
                    TextColor = GetCurveColor(eco)
                });
            }
            eco = EchoCurve.EchoCurvesSelection.MeasDistance;
            if (EchoCurveTypes.CheckCurveType(data.SelectableCurveTypes, eco))
            {
                Curves.Add(new CurveSelectionItem()
                {
                    Id = eco,
                    IsVisible = data.DefaultCurve == eco,
                    Label = data.EchoCurveLabels[eco],
                    TextColor = GetCurveColor(eco)
                });
            }
            eco = EchoCurve.EchoCurvesSelection.TeachCurve;
            if (EchoCurveTypes.CheckCurveType(data.SelectableCurveTypes, eco))
            {
                Curves.Add(new CurveSelectionItem()
                {
                    Id = eco,
                    IsVisible = data.DefaultCurve == eco,
                    Label = data.EchoCurveLabels[eco],
                    TextColor = GetCurveColor(eco)
                });
            }
            eco = EchoCurve.EchoCurvesSelection.LockGate;
            if (EchoCurveTypes.CheckCurveType(data.SelectableCurveTypes, eco))
            {
                Curves.Add(new CurveSelectionItem()
                {
                    Id = eco,
                    IsVisible = data.DefaultCurve == eco,
                    Label = data.EchoCurveLabels[eco],
                    TextColor = GetCurveColor(eco)
                });
            }
            eco = EchoCurve.EchoCurvesSelection.SecondEcho;
            if (EchoCurveTypes.CheckCurveType(data.SelectableCurveTypes, eco))
            {
                Curves.Add(new CurveSelectionItem()
                {
                    Id = eco,
                    IsVisible = data.DefaultCurve == eco,
                    Label = data.EchoCurveLabels[eco],
                    TextColor = GetCurveColor(eco)
                });
            }
            eco = EchoCurve.EchoCurvesSelection.PredictedEcho;
            if (EchoCurveTypes.CheckCurveType(data.SelectableCurveTypes, eco))
            {
                Curves.Add(new CurveSelectionItem()
                {
                    Id = eco,
                    IsVisible = data.DefaultCurve == eco,
                    Label = data.EchoCurveLabels[eco],
                    TextColor = GetCurveColor(eco)
                });
            }
            eco = EchoCurve.EchoCurvesSelection.LockGateLockEdges;
            if (EchoCurveTypes.CheckCurveType(data.SelectableCurveTypes, eco))
            {
                Curves.Add(new CurveSelectionItem()
                {
                    Id = eco,
                    IsVisible = data.DefaultCurve == eco,
                    Label = data.EchoCurveLabels[eco],
                    TextColor = GetCurveColor(eco)
                });
            }
            eco = EchoCurve.EchoCurvesSelection.LockGateFocusEdges;
            if (EchoCurveTypes.CheckCurveType(data.SelectableCurveTypes, eco))
            {
                Curves.Add(new CurveSelectionItem()
                {
                    Id = eco,
                    IsVisible = data.DefaultCurve == eco,
                    Label = data.EchoCurveLabels[eco],
                    TextColor = GetCurveColor(eco)
                });
            }
            // Subscribing only after every item exists means the IsVisible values set in the
            // initializers above raise no handler calls.
            foreach (var c in Curves)
            {
                c.IsVisibleChanged += Curve_IsVisibleChanged;
            }
        }        

        /// <summary>
        /// Only a change to visible is handled. Turning one lock-gate edge curve on turns the other
        /// off, and that second change is false, so it passes through here without further effect.
        /// </summary>
        private void Curve_IsVisibleChanged(EchoCurve.EchoCurvesSelection curveType, bool isVisible)
        {
            // toggle visibility of secondary selections 
            if (isVisible)
            {
                switch(curveType)
                {
                    // Example: with focus edges visible, checking lock edges sets focus edges to
                    // false, leaving only lock edges shown; the other case mirrors this.
                    case EchoCurve.EchoCurvesSelection.LockGateLockEdges:
                       var c = Curves.FirstOrDefault(c1 => c1.Id == EchoCurve.EchoCurvesSelection.LockGateFocusEdges);
                       if (c != null) c.IsVisible = false;
                       break;
                    case EchoCurve.EchoCurvesSelection.LockGateFocusEdges:
                        var c2 = Curves.FirstOrDefault(c1 => c1.Id == EchoCurve.EchoCurvesSelection.LockGateLockEdges);
                        if (c2 != null) c2.IsVisible = false;
                        break;
                }
            };
        }

        Color GetCurveColor(EchoCurve.EchoCurvesSelection curve)
        {
            // Curve types without a case below, such as SecondEcho, keep this default
            // parametrization text colour.
            var color = ZalvarenColors.ParametrizationTextColor;
            switch (curve)
            {
                case EchoCurve.EchoCurvesSelection.MainCurve:
                    color = Color.FromRgb(255, 0, 0);
                    break;
                case EchoCurve.EchoCurvesSelection.MeasDistance:
                    color = Color.FromRgb(0, 0, 0);
                    break;
                case EchoCurve.EchoCurvesSelection.LineCurve:
                    // The line curve is blue on P3 devices and green on all others.
                    color = isP3 ? Color.FromRgb(0, 0, 255) : Color.FromRgb(0, 255, 0);
                    break;
                case EchoCurve.EchoCurvesSelection.LockGate:
                    color = Color.FromRgb(160, 130, 0);
                    break;
                case EchoCurve.EchoCurvesSelection.TeachCurve:
                    color = Color.FromRgb(0, 255, 0);
                    break;
                case EchoCurve.EchoCurvesSelection.DynThreshold:
                    color = Color.FromRgb(0, 0, 255);
                    break;
                case EchoCurve.EchoCurvesSelection.LostEcho:
                    color = Color.FromRgb(0, 0, 0);
                    break;
                case EchoCurve.EchoCurvesSelection.PredictedEcho:
                    color = Color.FromRgb(255, 192, 203);
                    break;
                case EchoCurve.EchoCurvesSelection.LockGateLockEdges:
                    color = Color.FromRgb(218, 165, 32);
                    break;
                case EchoCurve.EchoCurvesSelection.LockGateFocusEdges:
                    color = Color.FromRgb(218, 165, 32);
                    break;
            }
            return color;
        }

        public EchoCurve.EchoCurvesSelection GetSelection()
        {
            // Starts from NoCurve, which is returned when no item is visible. Example: MainCurve
            // and LockGate visible gives MainCurve | LockGate.
            var selection = EchoCurve.EchoCurvesSelection.NoCurve;
            foreach (var c in Curves)
            {
                if (c.IsVisible) selection |= c.Id;
            }
            return selection;
        }


        /// <summary>
        /// Fills only the selection and the toggles in the caller's object; any zoom or offset
        /// values in it are left as they were.
        /// </summary>
        public void GetSettings(EchoCurvePageViewModel.Settings s)
        {
            s.Selection = GetSelection();
            s.IsAutomaticEchoCurveRefreshActive = isAutomaticEchoCurveRefreshActive;
            s.IsExtendedRangeVisible = isExtendedRangeVisible;
            s.IsFocusRangeVisible = isFocusRangeVisible;
            s.IsLegendVisible = isLegendVisible;
            s.IsFullResolution = IsFullResolution;
        }

        /// <summary>
        /// Toggles are written to the backing fields, so the change callbacks do not fire. Each
        /// curve item is set through its IsVisible property, so item events and the lock-edge rule
        /// do run.
        /// </summary>
        public void RestoreSettings(EchoCurvePageViewModel.Settings s)
        {
            // A null settings object leaves every current value unchanged.
            if (s == null) return;
            isAutomaticEchoCurveRefreshActive = s.IsAutomaticEchoCurveRefreshActive;
            isExtendedRangeVisible = s.IsExtendedRangeVisible;
            isFocusRangeVisible = s.IsFocusRangeVisible;
            isLegendVisible = s.IsLegendVisible;
            IsFullResolution = s.IsFullResolution;
            foreach (var c in Curves)
            {
                // An item becomes visible when its flag is present in the saved selection. If both
                // lock-edge flags are saved, LockGateLockEdges is set first, then
                // LockGateFocusEdges turns it back off, so only focus edges stay visible.
                c.IsVisible = (c.Id & s.Selection) != 0;
            }
        }
    }

    /// <summary>
    /// A single checkable curve entry, bound in the UI through INotifyPropertyChanged and watched
    /// by the settings view model through IsVisibleChanged.
    /// </summary>
    public class CurveSelectionItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event Action<EchoCurve.EchoCurvesSelection, bool> IsVisibleChanged;

        bool IsVisibleValue;
        public bool IsVisible
        {
            get => IsVisibleValue;
            set
            {
                // Events fire only on a real change, which also ends the chain when
                // Curve_IsVisibleChanged switches another item off.
                if (IsVisibleValue != value)
                {
                    IsVisibleValue = value;
                    // IsVisibleChanged runs before PropertyChanged, so a handler can change other
                    // items before this one's binding refresh goes out.
                    IsVisibleChanged?.Invoke(Id, value);
                    OnPropertyChanged();
                }
            }
        }
        public string Label { get; set; }
        public EchoCurve.EchoCurvesSelection Id { get; set; }
        public Color TextColor { get; set; }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
