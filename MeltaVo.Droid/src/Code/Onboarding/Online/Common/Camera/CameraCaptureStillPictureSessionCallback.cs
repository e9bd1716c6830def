/*
 * Passes the session to whatever action is assigned to OnCaptureCompletedAction when a capture
 * completes; with no action assigned, completion does nothing.
 */
using System;
using Android.Hardware.Camera2;

namespace MeltaVo.Droid.Code.Onboarding.Online.Common.Camera
{
    public class CameraCaptureStillPictureSessionCallback : CameraCaptureSession.CaptureCallback
    {
        public Action<CameraCaptureSession> OnCaptureCompletedAction;

        public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result)
        {
            OnCaptureCompletedAction?.Invoke(session);
        }
    }
}
