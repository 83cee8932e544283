/*
 * Drives the still-capture state machine of a Camera2BasicFragment from capture results, reading
 * and updating the fragment's integer mState. Complete and partial results go through the same
 * Process logic, so a progressed result can already advance the state. States other than 1, 2 and
 * 3 are ignored.
 */
using System;
using Android.App;
using Android.Hardware.Camera2;

namespace JalvaVio.App.Droid.ZalvarenRenderer.Camera2FragmentBasic.Listeners
{
    public class CameraCaptureListener : CameraCaptureSession.CaptureCallback
    {
        private readonly Camera2BasicFragment owner;

        public CameraCaptureListener(Camera2BasicFragment owner)
        {
            this.owner = owner ?? throw new ArgumentNullException("owner");
        }

        public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result)
        {
            Process(result);
        }

        public override void OnCaptureProgressed(CameraCaptureSession session, CaptureRequest request, CaptureResult partialResult)
        {
            Process(partialResult);
        }

        private void Process(CaptureResult result)
        {
            var returnValue = this.owner.mState;
            switch (returnValue)
            {
                // State 1 with no autofocus state takes the picture at once. Once autofocus has
                // locked, focused or not, a converged or absent auto-exposure state moves to 4 and
                // captures; otherwise the fragment's precapture sequence starts. Any other
                // autofocus state waits for the next result.
                case 1:
                {
                    var afState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAfState);

                    if (afState == null)
                    {
                        this.owner.CaptureStillPicture();
                    }
                    else if ((((int)ControlAFState.FocusedLocked) == afState.IntValue()) || (((int)ControlAFState.NotFocusedLocked) == afState.IntValue()))
                    {
                                var aeState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAeState);
                                if (aeState == null || aeState.IntValue() == ((int)ControlAEState.Converged))
                                {
                                    this.owner.mState = 4;
                                    this.owner.CaptureStillPicture();
                                }
                                else
                                {
                                    this.owner.RunPrecaptureSequence();
                                }
                    }

                    break;
                }
                // State 2 moves to 3 once auto-exposure reports precapture or flash required, or
                // reports nothing.
                case 2:
                {
                    var aeState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAeState);
                    if (aeState == null
                            || aeState.IntValue() == ((int)ControlAEState.Precapture)
                            || aeState.IntValue() == ((int)ControlAEState.FlashRequired)) {
                        this.owner.mState = 3;
                        }

                    break;
                }
                // State 3 moves to 4 and captures as soon as auto-exposure is no longer in
                // precapture, or reports nothing.
                case 3:
                {
                    var aeState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAeState);
                    if (aeState == null || aeState.IntValue() != ((int)ControlAEState.Precapture))
                    {
                        this.owner.mState = 4;
                        this.owner.CaptureStillPicture();
                    }
                    break;
                }
            }
        }
    }
}
