/*
 * Turns raw orientation degrees from the Android sensor listener into a DetectedDeviceOrientation
 * and passes it to the callback given at construction, on every update whether or not the result
 * changed.
 */
using System;
using Android.Content;
using Android.Views;
using MeltaVo.Core.Code.Onboarding.Online.Common;

namespace MeltaVo.Droid.Code.UserVerification.Common
{
    public class DeviceOrientationEventListener : OrientationEventListener
    {
        private readonly Action<DetectedDeviceOrientation> _onOrientationChanged;

        public DeviceOrientationEventListener(Context context, Action<DetectedDeviceOrientation> onOrientationChanged) : base(context)
        {
            _onOrientationChanged = onOrientationChanged;
        }

        public override void OnOrientationChanged(int orientation)            
        {
            // Portrait wraps around zero, covering 330 to 359 and 0 to 29. The listener's -1 for a
            // device lying flat fails every band and ends up as Unknown.
            if (orientation >= 330 || (orientation >= 0 && orientation < 30))
            {
                _onOrientationChanged.Invoke(DetectedDeviceOrientation.Portrait);
            }
            else if (orientation >= 60 && orientation < 120)
            {
                // Bands are 60 degrees wide and centred on 0, 90, 180 and 270; for example, 100 is
                // Landscape and 200 is ReversePortrait.
                _onOrientationChanged.Invoke(DetectedDeviceOrientation.Landscape);
            }
            else if (orientation >= 150 && orientation < 210)
            {
                _onOrientationChanged.Invoke(DetectedDeviceOrientation.ReversePortrait);
            }
            else if (orientation >= 240 && orientation < 300)
            {
                _onOrientationChanged.Invoke(DetectedDeviceOrientation.ReverseLandscape);
            }
            else
            {
                // The 30-degree gaps between bands, e.g. 45, report Unknown instead of picking
                // the nearer side, so values near a boundary do not flip between orientations.
                _onOrientationChanged.Invoke(DetectedDeviceOrientation.Unknown);
            }
        }
    }
}
