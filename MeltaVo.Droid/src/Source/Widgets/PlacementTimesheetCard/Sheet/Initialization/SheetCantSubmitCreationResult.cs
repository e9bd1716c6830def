using Android.Views;
using AndroidX.AppCompat.Widget;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.Initialization
{
    /// <summary>
    /// Object used for transporting the results of the creation of the cant-submit-message.
    /// </summary>
    public class SheetCantSubmitCreationResult
    {
        /// <summary>
        /// Plain holder for the cant-submit wrapper view and its message TextView, so that the
        /// manager can later change the message.
        /// </summary>
        public SheetCantSubmitCreationResult(View wrapper, AppCompatTextView descriptionTextView)
        {
            Wrapper = wrapper;
            DescriptionTextView = descriptionTextView;
        }

        /// <summary>
        /// The created wrapper for the "cant-submit"-contents within the timesheet-card-view 
        /// </summary>
        public View Wrapper { get; private set; }

        /// <summary>
        /// The TextView that SheetViewManager fills with the cant-submit message.
        /// </summary>
        public AppCompatTextView DescriptionTextView { get; private set; } = null;
    }
}
