using Android.Widget;
using AndroidX.AppCompat.Widget;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.Initialization
{
    /// <summary>
    /// Object that contains the objects that are created during the creation of the timesheet-card-wrapper-view
    /// </summary>
    public class SheetHeaderCreationResult
    {
        /// <summary>
        /// Holds the header wrapper and its three text views. SheetViewManager keeps all four and
        /// writes title, subtitle and note on every placement load.
        /// </summary>
        public SheetHeaderCreationResult(LinearLayout wrapper, AppCompatTextView titleTextView, AppCompatTextView subtitleView, AppCompatTextView noteTextView)
        {
            HeaderWrapper = wrapper;
            TitleTextView = titleTextView;
            SubtitleTextView = subtitleView;
            NoteTextView = noteTextView;
        }

        /// <summary>
        /// The view that is the result of the header-creation
        /// </summary>
        public LinearLayout HeaderWrapper { get; private set; }

        /// <summary>
        /// Its ID is replaced on every load with the transition ID used for create/edit
        /// transitions.
        /// </summary>
        public AppCompatTextView TitleTextView { get; private set; }
        
        public AppCompatTextView SubtitleTextView { get; private set; }

        public AppCompatTextView NoteTextView { get; private set; }

    }
}
