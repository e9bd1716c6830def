/*
 * Declares a callback for being told when an activity has finished.
 */
namespace MeltaVo.Droid.Code.Common.CurrentActivity
{
    public interface ICustomAndroidCurrentTopActivity
    {
        void OnActivityFinished(Android.App.Activity activity);
    }
}
