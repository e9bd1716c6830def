using System.IO;

namespace MeltaVo.Core.Code.Common.Services.ImageCompress
{
    /// <summary>
    /// Image compression service.
    /// </summary>
    public interface IImageCompressService
    {
        /// <summary>
        /// Compress the image stream based on the given quality
        /// </summary>
        /// <param name="imageAsStream">Source image stream to compress</param>
        /// <param name="compressionQuality">the compression quality to apply to the image</param>
        /// <returns>MemoryStream object which refers the target image stream</returns>
        MemoryStream CompressImage(Stream imageAsStream, int compressionQuality);
    }
}
