// Stands in for Microsoft.Maui.Media.MediaPicker (Microsoft.Maui.Essentials): no camera or gallery here; a capture
// returns the file a test names in NextPhoto, else nothing (as when the user cancels).
using System.Threading.Tasks;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.Media
{
    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        public static bool IsCaptureSupported { get; set; } = true;

        /// <summary>Path of the photo the next capture returns (then cleared). Null: cancelled.</summary>
        public static string NextPhoto { get; set; }

        private static Task<FileResult> Take(string what)
        {
            var path = NextPhoto;
            NextPhoto = null;
            DeviceLog.Write("MediaPicker", path == null ? what + ": nothing chosen" : what + " " + path);
            return Task.FromResult(path == null ? null : new FileResult(path));
        }

        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Take("capture photo");
    }
}
