/*
 * Moves a crosshair and tints a target circle to guide the user to hold the device level and at a
 * given tilt. Each motion reading is turned into an offset, a colour and arrow flags on a
 * background task, then applied on the main thread. Readings that arrive while a computation or a
 * crosshair animation is unfinished are dropped.
 */
using System;
using System.Threading.Tasks;
using NormeBex.View.ViewModel.ALH;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;
using Zalvaren.App.Core.Ioc;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace NormeBex.View.View.ALH
{
  public partial class AlignmentHelpAdjustmentView : ContentPage
  {
    /// <summary>
    /// Target pitch in degrees, fixed at construction; the vertical offset and the up and down
    /// arrows are measured against it.
    /// </summary>
    private readonly double _angle;
    private readonly IDeviceMotion _deviceMotion;
    private readonly AlignmentHelpAdjustmentViewModel _viewModel;
    private Task<bool> _animationTask;
    private Task _task;

    public AlignmentHelpAdjustmentView(double angle)
    {
      _angle = angle;

      InitializeComponent();

      _viewModel = Ioc.Current.GetInstance<AlignmentHelpAdjustmentViewModel>();
      _deviceMotion = Ioc.Current.GetInstance<IDeviceMotion>();
      BindingContext = _viewModel;
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();

      _deviceMotion.Start();
      _deviceMotion.DeviceMotionValuesChanged += OnDeviceMotionValuesChanged;
    }

    private void OnDeviceMotionValuesChanged(object sender, EventArgs args)
    {
      // A reading is processed only if no computation has run yet or the last one ran to
      // completion, and the last crosshair animation has finished.
      if (_task == null || _task.Status == TaskStatus.RanToCompletion)
      {
        if(_animationTask != null && _animationTask.Status != TaskStatus.RanToCompletion)
          return;

        _task = Task.Factory.StartNew(() =>
        {
          Color backgroundColor;

          var data = ((DeviceMotionEventArgs)args).DeviceMotionData;

          // Converts radians to degrees, so 0.1 rad gives about 5.7°. iOS negates the value,
          // Android keeps it, and any other platform gets 0, which keeps the crosshair centred
          // horizontally.
          var degreeX = data.Roll * 180 / Math.PI;

          switch (Device.RuntimePlatform)
          {
            case Device.iOS:
              degreeX = degreeX * -1;
              break;
            case Device.Android:
              degreeX = degreeX * 1;
              break;

            default:
              degreeX = degreeX * 0;
              break;
          }

          var degreeY = data.Pitch * 180 / Math.PI;

          // One degree moves the crosshair a twentieth of the layout width: with width 400 the
          // factor is 20, so 2° of roll gives newX 40.
          var factor = AlhRelativeLayout.Width / 20;
          var newX = degreeX * factor;
          var newY = (_angle - degreeY) * factor;

          double red = 137;
          double green = 255;
          double blue = 137;

          // The circle fades from green toward red: totalAccuracy 50 gives red 187; 200 raises red
          // to 255 and the remaining 82 lowers green to 173; 236 or more ends at (255,137,137);
          // below 10 the circle is pure green.
          var totalAccuracy = (Math.Abs(newX) + Math.Abs(newY)) * 5;

          if (totalAccuracy >= 10)
          {
            if (totalAccuracy >= (green - red))
            {
              totalAccuracy -= (green - red);
              red = green;

              if (totalAccuracy >= (green - blue))
              {
                green = blue;
              }
              else
              {
                green -= totalAccuracy;
              }
            }
            else
            {
              red += totalAccuracy;
            }

            backgroundColor = Color.FromRgba(red / 255, green / 255, blue / 255, 1);
          }
          else
          {
            backgroundColor = Color.FromRgb(0, 255, 0);
          }

          var currentAngle = degreeY.ToString("F1") + " °";

          ThreadHelper.BeginInvokeOnMainThread(() =>
          {
            _viewModel.ShowLeftArrow = degreeX > 5;
            _viewModel.ShowRightArrow = degreeX < -5;
            _viewModel.ShowDownArrow = degreeY > _angle + 5;
            _viewModel.ShowUpArrow = degreeY < _angle - 5;
            _viewModel.CurrentAngle = currentAngle;
            
            AlhTargetCircle.BackgroundColor = backgroundColor;
            
            // The animation task is kept so later readings wait until this move has finished.
            _animationTask = AlhCrossHair.TranslateTo(newX, newY);
          });
        });
      }
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();

      // Unsubscribing here pairs with the subscription in OnAppearing, so repeated visits don't
      // stack up handlers.
      _deviceMotion.Stop();
      _deviceMotion.DeviceMotionValuesChanged -= OnDeviceMotionValuesChanged;
    }
  }
}
