/*
 * Decodes an image stream into an Android bitmap and re-encodes it as JPEG at the given quality
 * into a new MemoryStream rewound to its start; a null stream or a quality outside 1–100 returns
 * null.
 */
using System.IO;
using Android.Graphics;
using MeltaVo.Core.Code.Common.Services.ImageCompress;

namespace MeltaVo.Droid.Code.Common.Services.ImageCompress
{
    public class ImageCompressService : IImageCompressService
    {
        public MemoryStream CompressImage(Stream imageAsStream, int compressionQuality)
        {
            if (imageAsStream == null)
                return null;
            if (compressionQuality < 1 || compressionQuality > 100)
                return null;

            // Decoding starts from the first byte, and the input is closed afterwards, so it
            // cannot be read again.
            imageAsStream.Position = 0;
            var bitmap = BitmapFactory.DecodeStream(imageAsStream);
            imageAsStream.Flush();
            imageAsStream.Close();

            var resultStream = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, compressionQuality, resultStream);
            bitmap = null;

            resultStream.Position = 0;
            return resultStream;
        }
    }
}
