// Stands in for Microsoft.Maui.Storage.FilePicker (Microsoft.Maui.Essentials): there is no picker UI; it returns the
// file a test (or the user of the host) names in NextPick, else nothing (as when the user cancels).
using System.Threading.Tasks;

namespace Microsoft.Maui.Storage
{
    public class PickOptions
    {
    }

    public static class FilePicker
    {
        /// <summary>Path of the file the next pick returns (then cleared). Null: the pick is cancelled.</summary>
        public static string NextPick { get; set; }

        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            var path = NextPick;
            NextPick = null;
            DeviceLog.Write("FilePicker", path == null ? "pick: nothing chosen" : "pick " + path);
            return Task.FromResult(path == null ? null : new FileResult(path));
        }
    }
}
