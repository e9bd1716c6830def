/*
 * Two-value enumeration that separates the rear camera from the front camera.
 */
namespace MeltaVo.Droid.Code.Onboarding.Online.Common.Camera
{
    public enum CameraOptions
    {
        Rear,
        Front
    }
}
