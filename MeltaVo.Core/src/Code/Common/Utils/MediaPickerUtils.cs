using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;

namespace MeltaVo.Core.Code.Common.Utils
{
  public static class MediaPickerUtils
  {
    public static async Task<string> LoadPhotoAsync(FileResult photo)
    {
      // save the file into local storage
      var newFile = Path.Combine(FileSystem.CacheDirectory, photo.FileName);
      // The copy lands in the cache directory under the picked file's own name. File.Create
      // truncates, so an older, longer file with the same name leaves no trailing bytes.
      using (var stream = await photo.OpenReadAsync())
      using (var newStream = File.Create(newFile))
        await stream.CopyToAsync(newStream);

      return newFile;
    }
  }
}
