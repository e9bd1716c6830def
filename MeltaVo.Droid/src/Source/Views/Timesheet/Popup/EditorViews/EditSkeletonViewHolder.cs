using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.EditorViews
{
    /// <summary>
    /// The fixed parts of the edit pop-up: title and subtitle, the scrolling area for the editor
    /// of the line, the delete (cancel) button and the save button.
    /// </summary>
    public class EditSkeletonViewHolder
    {
        public TextView TitleTextView { get; set; }

        public TextView SubtitleTextView { get; set; }

        public ScrollView ScrollView { get; set; }

        public LinearLayout DynamicContentLayout { get; set; }

        public View CancelButton { get; set; }

        public View SaveButton { get; set; }

        public TextView SaveButtonTextView { get; set; }
    }
}
