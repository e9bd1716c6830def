/*
 * Contract for moving a popup view below the decor, returning a bool.
 */
using Android.Views;
namespace MeltaVo.Droid.Source.Fragments.Timesheet.Listeners {
    public interface IPopupMover {
        bool MoveBelowDecor(View popup);
    }
}
