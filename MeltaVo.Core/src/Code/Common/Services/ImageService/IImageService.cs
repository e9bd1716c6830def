/*
 * Asynchronous image helpers that read dimensions and orientation and crop images to bytes, plus a
 * synchronous compression into a MemoryStream at a given quality.
 */
using System.Drawing;
using System.IO;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Services.ImageService
{
    public interface IImageService
    {
        Task<Size> GetImageDimensionsForPath(string pathToImage, bool forceImageIsPortraitOriented = false);
        Task<ImageOrientation> GetImageOrientation(string pathToImage);
        Task<byte[]> CropImageToLeftHalf(string pathToOriginalUncroppedImage);
        Task<byte[]> CropBorderFromImage(string pathToOriginalUncroppedImage, double widthBorderLeftAndRight, double heightBorderTopAndBottom, bool forceImageIsPortraitOriented = false);
        MemoryStream CompressImage(string pathToImage, int compressionQuality);
    }

    /// <summary>
    /// Explicit values make Unknown zero, the default of an unset ImageOrientation.
    /// </summary>
    public enum ImageOrientation
    {
        Unknown = 0,
        Equal = 1,
        Portrait = 2,
        Landscape = 3,
    }
}
