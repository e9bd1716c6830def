/*
 * Drives the owning CameraDroid's still-capture sequence from Camera2 capture results. Completed
 * and partial results both go through one state machine keyed on owner.StatePreview. While waiting
 * for the focus lock, it either shoots at once or starts the exposure precapture. It then waits
 * for auto-exposure to enter and leave precapture before shooting. Before each TakePhoto call the
 * state is set to STATE_PICTURE_TAKEN, which no case handles, so results that arrive afterwards do
 * nothing.
 */
using System;
using Android.Hardware.Camera2;
using Android.Hardware.Camera2.States;
using Java.Lang;

namespace MeltaVo.Droid.Code.Onboarding.Online.Common.Camera
{
    public class CameraCaptureListener : CameraCaptureSession.CaptureCallback
    {
        private readonly CameraDroid owner;

        public CameraCaptureListener(CameraDroid owner) {
            // A null owner throws at once, since every callback reads and writes the owner's
            // state.
            this.owner = owner ?? throw new ArgumentNullException("owner");
        }

        public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result) {
            Process(result);
        }

        public override void OnCaptureProgressed(CameraCaptureSession session, CaptureRequest request, CaptureResult partialResult) {
            // Partial results are handled too, so the sequence can advance before a frame's full
            // result arrives; a key missing from such a result comes back null.
            Process(partialResult);
        }

        private void Process(CaptureResult result) {
            switch (owner.StatePreview) {
                case CameraDroid.STATE_WAITING_LOCK: {
                    var af_state = (Integer)result.Get(CaptureResult.ControlAfState);
                    // A result with no focus state counts as ready to shoot. A focus state other
                    // than the two locked ones leaves the state unchanged, so the next result is
                    // checked again.
                    if (af_state == null) {
                        owner.StatePreview = CameraDroid.STATE_PICTURE_TAKEN;
                        owner.TakePhoto("sample.png");
                    } else if (
                        (((int)ControlAFState.FocusedLocked) == ((Number)af_state).IntValue()) ||
                        (((int)ControlAFState.NotFocusedLocked) == ((Number)af_state).IntValue())
                    ) {
                        Integer ae_state = (Integer)result.Get(CaptureResult.ControlAeState);
                        if (ae_state == null || ((Number)ae_state).IntValue() == ((int)ControlAEState.Converged)) {
                            owner.StatePreview = CameraDroid.STATE_PICTURE_TAKEN;
                            owner.TakePhoto("sample.png");
                        } else {
                            owner.RunPrecaptureSequence();
                        }
                    }

                    break;
                }

                case CameraDroid.STATE_WAITING_PRECAPTURE: {
                    Integer ae_state = (Integer)result.Get(CaptureResult.ControlAeState);
                    if (ae_state == null || ((Number)ae_state).IntValue() == ((int)ControlAEState.Precapture) || ((Number)ae_state).IntValue() == ((int) ControlAEState.FlashRequired)) {
                        owner.StatePreview = CameraDroid.STATE_WAITING_NON_PRECAPTURE;
                    }

                    break;
                }
                case CameraDroid.STATE_WAITING_NON_PRECAPTURE: {
                    Integer ae_state = (Integer)result.Get(CaptureResult.ControlAeState);
                    if (ae_state == null || ((Number)ae_state).IntValue() != ((int)ControlAEState.Precapture)) {
                        owner.StatePreview = CameraDroid.STATE_PICTURE_TAKEN;
                        owner.TakePhoto("sample.png");
                    }

                    break;
                }
            }
        }   
    }
}
