/*
 * Two enums for a single-week fragment: its created, restored and destroyed lifecycle events, and
 * its title, next and previous options.
 */
namespace MeltaVo.Droid.Source.Fragments.Availability.SingleWeek.MvxEventMessages {

    public enum WeekFragmentLifeCycleEvent {
        Created,
        Restored,
        Destroyed
    }

    public enum WeekFragmentOption {
        Title,
        Next,
        Previous,
    }
}
