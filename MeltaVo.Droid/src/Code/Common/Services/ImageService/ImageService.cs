/*
 * Measures, classifies, crops and recompresses image files using Android's BitmapFactory and EXIF
 * orientation data. Dimension reading decodes only the header, and orientation classification
 * compares the width and height it returns. Both crop methods decode the full bitmap, cut a region
 * and return JPEG bytes at quality 100, or null on a missing file or any exception. CompressImage
 * turns the image upright from its EXIF tag and re-encodes it at a caller-chosen quality into a
 * rewound stream. GetRotationForImage supplies the degrees for every rotating path.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Media;
using MeltaVo.Core.Code.Common.Services.ImageService;
using Stream = System.IO.Stream;
using MeltaVo.Core.Utils;

namespace MeltaVo.Droid.Code.Common.Services.ImageService
{
    public class ImageService : IImageService
    {
        public Task<Size> GetImageDimensionsForPath(string pathToImage, bool forceImageIsPortraitOriented = false)
        {
            try
            {
                // InJustDecodeBounds makes DecodeFile fill only OutWidth and OutHeight, without
                // allocating pixel memory.
                var bounds = new BitmapFactory.Options
                {
                    InJustDecodeBounds = true
                };

                BitmapFactory.DecodeFile(pathToImage, bounds);

                if (forceImageIsPortraitOriented)
                {
                    var exifInterface = new ExifInterface(pathToImage);
                    var orientation = exifInterface.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);

                    // With the flag set, a 90 or 270 degree EXIF tag swaps the reported sides, so
                    // a 4000x3000 stored image tagged Rotate90 is returned as 3000x4000.
                    if (orientation == (int)Orientation.Rotate270 || orientation == (int)Orientation.Rotate90)
                    {
                        return Task.FromResult(new Size(bounds.OutHeight, bounds.OutWidth));
                    }
                }

                return Task.FromResult(new Size(bounds.OutWidth, bounds.OutHeight));
            }
            catch
            {
                // Any exception, such as one from reading EXIF data, gives Size.Empty, which is
                // 0x0.
                return Task.FromResult(Size.Empty);
            }
        }

        public async Task<Core.Code.Common.Services.ImageService.ImageOrientation> GetImageOrientation(string pathToImage)
        {
            if (string.IsNullOrEmpty(pathToImage))
            {
                return Core.Code.Common.Services.ImageService.ImageOrientation.Unknown;
            }

            // Called without the portrait flag, so the stored dimensions decide, not the EXIF tag;
            // a 0x0 failure result is reported as Equal.
            var imageSize = await this.GetImageDimensionsForPath(pathToImage);
            if (imageSize.Width == imageSize.Height)
            {
                return Core.Code.Common.Services.ImageService.ImageOrientation.Equal;
            }

            if (imageSize.Width > imageSize.Height)
            {
                return Core.Code.Common.Services.ImageService.ImageOrientation.Landscape;
            }

            if (imageSize.Width < imageSize.Height)
            {
                return Core.Code.Common.Services.ImageService.ImageOrientation.Portrait;
            }

            return Core.Code.Common.Services.ImageService.ImageOrientation.Unknown;
        }

        public async Task<byte[]> CropImageToLeftHalf(string pathToOriginalUncroppedImage)
        {
            try
            {
                if (!File.Exists(pathToOriginalUncroppedImage))
                    return null;

                using (var bitmap = await BitmapFactory.DecodeFileAsync(pathToOriginalUncroppedImage))
                {
                    // Integer division drops an odd pixel, so a width of 1001 gives a left half
                    // 500 pixels wide, starting at x 0 and spanning the full height.
                    var newWidth = bitmap.Width / 2;
                    var croppedBitmap = Bitmap.CreateBitmap(bitmap, 0, 0, newWidth, bitmap.Height);

                    using (var stream = new MemoryStream())
                    {
                        // The bytes are copied out with ToArray before the stream is disposed by
                        // the using block.
                        await croppedBitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 100, stream);
                        var result = stream.ToArray();
                        return result;
                    }
                }
            }
            catch (Exception exception)
            {
                LogTrace.TaggedTrace("ImageService", exception.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Borders are pixels per side and are truncated to int when used. For example, a 1000x800
        /// image with borders 50 and 40 gives a 900x720 region starting at (50,40). Null comes back
        /// for a missing file or any exception, including borders too large for the image.
        /// </summary>
        public async Task<byte[]> CropBorderFromImage(string pathToOriginalUncroppedImage, double widthBorderLeftAndRight, double heightBorderTopAndBottom, bool forceImageIsPortraitOriented = false)
        {
            try
            {
                if (!File.Exists(pathToOriginalUncroppedImage))
                    return null;

                Bitmap bitmap = null;
                // Rotation happens only when the flag is set and the EXIF tag gives a non-zero
                // angle; otherwise bitmap stays null and the plain crop below runs.
                if (forceImageIsPortraitOriented)
                {
                    var rotation = this.GetRotationForImage(pathToOriginalUncroppedImage);
                    if (rotation != 0)
                    {
                        var matrix = new Matrix();
                        matrix.PostRotate(rotation);
                        using (var bitmapWithOriginalOrientation =
                               await BitmapFactory.DecodeFileAsync(pathToOriginalUncroppedImage))
                        {
                            // For quarter turns the borders are applied to the opposite axes of
                            // the stored bitmap, because its height becomes the width after
                            // rotation. For example, a stored 4000x3000 image tagged 90 with
                            // borders 100 and 200 is cut at x 200 and y 100 to 3600x2800, and
                            // comes out rotated as 2800x3600.
                            if (rotation == 90 || rotation == 270)
                            {
                                var newWidth = bitmapWithOriginalOrientation.Height - (2 * widthBorderLeftAndRight);
                                var newHeight = bitmapWithOriginalOrientation.Width - (2 * heightBorderTopAndBottom);
                                bitmap = Bitmap.CreateBitmap(bitmapWithOriginalOrientation, (int)heightBorderTopAndBottom, (int)widthBorderLeftAndRight, (int)newHeight, (int)newWidth, matrix, true);
                            }
                            else
                            {
                                var newWidth = bitmapWithOriginalOrientation.Width - (2 * widthBorderLeftAndRight);
                                var newHeight = bitmapWithOriginalOrientation.Height - (2 * heightBorderTopAndBottom);
                                bitmap = Bitmap.CreateBitmap(bitmapWithOriginalOrientation, (int)widthBorderLeftAndRight, (int)heightBorderTopAndBottom, (int)newWidth, (int)newHeight, matrix, true);
                            }
                        }
                    }
                }

                // Reached when no rotation was requested or needed; the decoded bitmap is replaced
                // by its cropped region.
                if (bitmap is null)
                {
                    bitmap = await BitmapFactory.DecodeFileAsync(pathToOriginalUncroppedImage);
                    var newWidth = bitmap.Width - (2 * widthBorderLeftAndRight);
                    var newHeight = bitmap.Height - (2 * heightBorderTopAndBottom);
                    bitmap = Bitmap.CreateBitmap(bitmap, (int)widthBorderLeftAndRight, (int)heightBorderTopAndBottom, (int)newWidth, (int)newHeight);
                }

                using (var stream = new MemoryStream())
                {
                    await bitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 100, stream);
                    var result = stream.ToArray();
                    return result;
                }
            }
            catch (Exception exception)
            {
                LogTrace.TaggedTrace("ImageService", exception.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Returns null for a missing file or a quality outside 1 to 100. Unlike the crop methods,
        /// exceptions from decoding or reading EXIF data reach the caller.
        /// </summary>
        public MemoryStream CompressImage(string pathToImage, int compressionQuality)
        {
            if (!File.Exists(pathToImage))
                return null;
            if (compressionQuality < 1 || compressionQuality > 100)
                return null;

            var bitmap = BitmapFactory.DecodeFile(pathToImage);
            var rotation = GetRotationForImage(pathToImage);
            if (rotation != 0)
            {
                var matrix = new Matrix();
                matrix.PostRotate(rotation);
                // The full source region with filtering changes only the orientation; a 4000x3000
                // bitmap tagged Rotate90 becomes 3000x4000.
                bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
            }
            
            var stream = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, compressionQuality, stream);
            bitmap = null; //to have this inside garbage collector asap
            // Rewound so the caller reads from the first byte; the caller owns the returned stream
            // and must dispose it.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Maps the EXIF orientation tag to degrees for Matrix.PostRotate; a missing tag and every
        /// other tag value give 0.
        /// </summary>
        private int GetRotationForImage(string filePath)
        {
            var rotation = 0;
            var exif = new ExifInterface(filePath);
            if (exif != null)
            {
                var orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);
                switch (orientation)
                {
                    case (int)Orientation.Rotate90:
                        rotation = 90;
                        break;
                    case (int)Orientation.Rotate180:
                        rotation = 180;
                        break;
                    case (int)Orientation.Rotate270:
                        rotation = 270;
                        break;
                }
            }

            return rotation;
        }
    }
}
