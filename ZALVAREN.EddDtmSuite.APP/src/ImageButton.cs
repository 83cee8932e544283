/*
 * A tappable control overlays a text label on an image that fills the whole area. Image opacity,
 * text and image source can be bound by property name to the shared binding context, and a tap
 * anywhere on the layout runs the supplied command.
 */
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
	public class ImageButton : AbsoluteLayout
	{
		public static double StandardOpacity = 0.2;
		public static double ActiveOpacity = 0.3;
		private Label label;
		private Image image;
		/// <summary>
		/// `prefix` picks the opacity property. With prefix "Start", the image opacity binds to
		/// "StartOpacity" on the binding context.
		/// </summary>
		public ImageButton(string prefix, object bindingContext, System.Windows.Input.ICommand command)
		{
			VerticalOptions = LayoutOptions.Center;
			HorizontalOptions = LayoutOptions.Center;

			BindingContext = bindingContext;

			label = new Label
			{
				BindingContext = bindingContext,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 16,
			};
			image = new Image
			{
				BindingContext = bindingContext,
				Aspect = Aspect.Fill
			};

			image.SetBinding(OpacityProperty, prefix + "Opacity");

			// The label is added after the image so it draws on top of it.
			Children.Add(image);
			Children.Add(label);

			// Proportional bounds of (0,0,1,1) make the label, and below it the image, fill the
			// layout's full size.
			AbsoluteLayout.SetLayoutBounds(label, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(label, AbsoluteLayoutFlags.SizeProportional);

			AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.SizeProportional);

			// The recognizer sits on the layout itself, so taps on either child run the command.
			GestureRecognizers.Add(new TapGestureRecognizer { Command = command });
		}

		public string Text
		{
			get => label.Text;
			set => label.Text = value;
		}

		/// <summary>
		/// The `Text` property and this binding both target the label's `TextProperty`.
		/// </summary>
		public void SetTextBinding(string name)
		{
			label.SetBinding(Label.TextProperty, name);
		}

		public void SetImageBinding(string name)
		{
			image.SetBinding(Image.SourceProperty, name);
		}

        internal void SetImageSource(ImageSource imageSource)
        {
			image.Source = imageSource;
        }
    }
}
