using System;
using Android.Hardware.Camera2;

namespace MeltaVo.Droid.Code.Utils
{
    /// <summary>
    /// Session state callback that hands the configured session to OnConfiguredAction; a failed
    /// configuration is ignored.
    /// </summary>
    public class CameraCaptureStateListener : CameraCaptureSession.StateCallback
    {
        public Action<CameraCaptureSession> OnConfiguredAction;

        public override void OnConfigured(CameraCaptureSession session)
        {
            OnConfiguredAction?.Invoke(session);
        }

        public override void OnConfigureFailed(CameraCaptureSession session)
        {
        }
    }
}
