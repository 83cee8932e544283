/*
 * Holds what a picture row shows: any source object, with change notice, and its size, alignment,
 * margin and an optional rotate command, which the view reads as plain properties.
 */
using System.Windows.Input;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A picture of the page, optionally rotatable.
    /// </summary>
    public class UiElementPictureBox : UiElement
    {
        /// <summary>
        /// Kept as object, so the view decides what kind of image source it accepts.
        /// </summary>
        private object _source;

        public object Source
        {
            get => _source;
            set => SetProperty(ref _source, value);
        }

        public bool AllowPictureRotation { get; set; }

        public double? HeightRequest { get; set; }

        public string HorizontalOption { get; set; }

        public double VerticalMargin { get; set; }

        public ICommand RotatePictureCommand { get; set; }
    }
}
