namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>The impedance curve page's settings that are kept while the app runs.</summary>
    public class ImpedanceCurvePageViewModel
    {
        public class Settings
        {
            public bool IsAutomaticImpedanceCurveRefreshActive;
            public bool IsLegendVisible;
            public bool IsFullResolution;
            public bool IsSwitch1AdjustmentVisible;
            public bool IsSwitch2AdjustmentVisible;
        }
    }
}
