/*
 * Exception thrown when the fullscreen detecting layout cannot find the activity root view it
 * should watch.
 */
namespace MeltaVo.Droid.Source.Layouts.SoftKeyboardDetection.DetectingExceptions
{
    public class FullScreenActivityRootViewNotFoundException : System.InvalidOperationException
    {
        public FullScreenActivityRootViewNotFoundException(string msg) : base(msg) { }
        public FullScreenActivityRootViewNotFoundException(string msg, System.Exception inner) : base(msg, inner) { }
    }
}
