// Stands in for Xamarin.Essentials FilePicker, MediaPicker and FileResult: hand on to the Microsoft.Maui.Essentials
// stand-ins, which return only a file a test names (FilePicker.NextPick / MediaPicker.NextPhoto there), else nothing.
// FileResult derives from the Maui FileResult, so the app can pass it where that is expected.
using System.Threading.Tasks;
using MauiMedia = Microsoft.Maui.Media;
using MauiStorage = Microsoft.Maui.Storage;

namespace Xamarin.Essentials
{
    public class FileResult : MauiStorage.FileResult
    {
        public FileResult(string fullPath, string contentType) : base(fullPath, contentType) { }

        internal static FileResult From(MauiStorage.FileResult file) => file == null ? null : new FileResult(file.FullPath, file.ContentType);
    }

    public class PickOptions
    {
    }

    public static class FilePicker
    {
        public static async Task<FileResult> PickAsync(PickOptions options = null) =>
            FileResult.From(await MauiStorage.FilePicker.PickAsync());
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        public static bool IsCaptureSupported => MauiMedia.MediaPicker.IsCaptureSupported;

        public static async Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) =>
            FileResult.From(await MauiMedia.MediaPicker.CapturePhotoAsync());
    }
}
