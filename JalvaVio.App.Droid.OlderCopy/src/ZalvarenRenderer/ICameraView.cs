/*
 * Declares switching between front and back cameras and turning the torch on and off.
 */
namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    public interface ICameraView
    {
        void LoadFrontCamera();
        void LoadBackCamera();
        void SetTorchModeOn();
        void SetTorchModeOff();
    }
}
