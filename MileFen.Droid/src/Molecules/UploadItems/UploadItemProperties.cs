/*
 * A plain value holder for one upload item's display: its text, colours and progress, plus an
 * image resource name and tint colour for each of the error, processing, preview, cancel, delete
 * and retry visuals.
 */
using MvvmCross.Commands;
using MileFen.Core.Colors;

namespace MileFen.Droid.Source.Molecules.UploadItems
{
    public class UploadItemProperties
    {
        public string Text { get; set; }
        public System.Drawing.Color ContentBackgroundColor { get; set; }
        public System.Drawing.Color TextTintColor { get; set; }
        /// <summary>
        /// Stored as given; nothing here clamps or checks its range.
        /// </summary>
        public float CurrentProgress { get; set; }

        public string ErrorImageResource { get; set; }
        public System.Drawing.Color ErrorImageColor { get; set; }

        public string ProcessingImageResource { get; set; }
        public System.Drawing.Color ProcessingImageColor { get; set; }

        public string PreviewImageResource { get; set; }
        public System.Drawing.Color PreviewImageColor { get; set; }

        public string CancelButtonResource { get; set; }
        public System.Drawing.Color CancelButtonColor { get; set; }
        /// <summary>
        /// Cancel, delete and retry each pair an image and a colour with an async MvvmCross command
        /// for that action.
        /// </summary>
        public IMvxAsyncCommand CancelCommand { get; set; }

        public string DeleteButtonResource { get; set; }
        public System.Drawing.Color DeleteButtonColor { get; set; }
        public IMvxAsyncCommand DeleteCommand { get; set; }

        public string RetryButtonResource { get; set; }
        public System.Drawing.Color RetryButtonColor { get; set; }
        public IMvxAsyncCommand RetryCommand { get; set; }
    }
}
