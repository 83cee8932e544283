/*
 * Declares two view types with no drawing code of their own. CameraView carries four boolean
 * bindable properties for front camera, torch, camera on and granted permissions, none of which is
 * read here; CircleView is an empty View subclass.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class CameraView : Xamarin.Forms.View
    {
        /// <summary>
        /// All four properties default to false and bind one-way, so values only flow from the
        /// source into the view; nothing here writes them back.
        /// </summary>
        public static readonly BindableProperty FaceFrontProperty =
            BindableProperty.Create(nameof(FaceFront), typeof(bool), typeof(CameraView), false, BindingMode.OneWay, null);

        public bool FaceFront
        {
            get => (bool)GetValue(FaceFrontProperty);
            set => SetValue(FaceFrontProperty, value);
        }

        public static readonly BindableProperty TorchOnProperty =
            BindableProperty.Create(nameof(TorchOn), typeof(bool), typeof(CameraView), false, BindingMode.OneWay, null);

        public bool TorchOn
        {
            get => (bool)GetValue(TorchOnProperty);
            set => SetValue(TorchOnProperty, value);
        }

        public static readonly BindableProperty CameraOnProperty =
            BindableProperty.Create(nameof(CameraOn), typeof(bool), typeof(CameraView), false, BindingMode.OneWay, null);

        public bool CameraOn
        {
            get => (bool)GetValue(CameraOnProperty);
            set => SetValue(CameraOnProperty, value);
        }

        public static readonly BindableProperty CameraPermissionsGrantedProperty =
            BindableProperty.Create(nameof(CameraPermissionsGranted), typeof(bool), typeof(CameraView), false, BindingMode.OneWay, null);

        public bool CameraPermissionsGranted
        {
            get => (bool)GetValue(CameraPermissionsGrantedProperty);
            set => SetValue(CameraPermissionsGrantedProperty, value);
        }

        public CameraView()
        {
        }
    }

    public class CircleView : Xamarin.Forms.View
    {
        public CircleView()
        {
        }
    }
}
