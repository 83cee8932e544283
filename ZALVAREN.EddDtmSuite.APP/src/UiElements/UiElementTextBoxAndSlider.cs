/*
 * Extends the text box with a numeric range for a slider: the limits as numbers for the slider and
 * as texts for display, the slider position and whether the slider is shown. Every setter only
 * stores the value and raises its change notice; this class neither clamps CurrentSliderValue to
 * the limits nor ties it to the inherited text value.
 */
namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A value that is entered as text or set with a slider between its limits.
    /// </summary>
    public class UiElementTextBoxAndSlider : UiElementTextBox
    {
        private double _minValue;

        public double MinValue
        {
            get => _minValue;
            set => SetProperty(ref _minValue, value);
        }

        private double _maxValue;

        public double MaxValue
        {
            get => _maxValue;
            set => SetProperty(ref _maxValue, value);
        }

        /// <summary>
        /// Kept apart from MinValue, so the shown limit can carry its own formatting, while the
        /// number drives the slider.
        /// </summary>
        private string _minValueText;

        public string MinValueText
        {
            get => _minValueText;
            set => SetProperty(ref _minValueText, value);
        }

        private string _maxValueText;

        public string MaxValueText
        {
            get => _maxValueText;
            set => SetProperty(ref _maxValueText, value);
        }

        /// <summary>
        /// A double, separate from the string CurrentValue of the base class; whatever keeps the
        /// two matching lies outside this class.
        /// </summary>
        private double _currentSliderValue;

        public double CurrentSliderValue
        {
            get => _currentSliderValue;
            set => SetProperty(ref _currentSliderValue, value);
        }

        private bool _showSlider;

        public bool ShowSlider
        {
            get => _showSlider;
            set => SetProperty(ref _showSlider, value);
        }
    }
}
