namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A text over several lines.
    /// </summary>
    public class UiElementMultilineTextBox : UiElementTextBox
    {
        private int _numberOfLines;

        public int NumberOfLines
        {
            get => _numberOfLines;
            set => SetProperty(ref _numberOfLines, value);
        }
    }
}
