/*
 * Creates the fixed views of the edit pop-up in code and adds them to the given container: first a
 * header row, then a scroll view holding an empty vertical layout for the line's editor. Every
 * created view is handed back in an EditSkeletonViewHolder so the caller can set texts and click
 * handlers. The builder sets neither, apart from the cancel glyph. Each call creates a fresh set
 * of views.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.EditorViews
{
    /// <summary>
    /// Builds the fixed parts of the edit pop-up into the pop-up container.
    /// </summary>
    public class EditSkeletonBuilder
    {
        private readonly Context _context;

        public EditSkeletonBuilder(Context context)
        {
            _context = context;
        }

        public EditSkeletonViewHolder LoadSkeleton(ViewGroup popupView)
        {
            var holder = new EditSkeletonViewHolder
            {
                TitleTextView = new TextView(_context),
                SubtitleTextView = new TextView(_context),
                ScrollView = new ScrollView(_context),
                DynamicContentLayout = new LinearLayout(_context) { Orientation = Android.Widget.Orientation.Vertical },
                CancelButton = new TextView(_context) { Text = "\u2715", Clickable = true },
                SaveButtonTextView = new TextView(_context)
            };
            // The save button is a clickable layout wrapped around its text view, so the holder
            // exposes both the tappable area and the text to change.
            var saveButton = new LinearLayout(_context) { Clickable = true };
            saveButton.AddView(holder.SaveButtonTextView);
            holder.SaveButton = saveButton;

            var header = new LinearLayout(_context) { Orientation = Android.Widget.Orientation.Horizontal };
            var titles = new LinearLayout(_context) { Orientation = Android.Widget.Orientation.Vertical };
            titles.AddView(holder.TitleTextView);
            titles.AddView(holder.SubtitleTextView);
            header.AddView(holder.CancelButton);
            // Width 0 with weight 1 gives the titles all the space left between the cancel and
            // save buttons.
            header.AddView(titles, new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f));
            header.AddView(holder.SaveButton);

            // Only DynamicContentLayout goes inside the scroll view, because a ScrollView hosts a
            // single direct child.
            holder.ScrollView.AddView(holder.DynamicContentLayout);
            popupView.AddView(header);
            popupView.AddView(holder.ScrollView);
            return holder;
        }
    }
}
