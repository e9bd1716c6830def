/*
 * Turns text into Base64 of raw Deflate-compressed UTF-8 bytes and back; both methods return null
 * or empty input unchanged.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace MeltaVo.Core.Code.Common.Utils
{
  public static class StringCompressionUtils
  {
    #region CompressionMethods
    public static string CompressString(string text)
    {
      if (string.IsNullOrEmpty(text))
      {
        return text;
      }

      byte[] compressed;
      using (var inputStream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
      {
        using var outputStream = new MemoryStream();
        // The deflate stream leaves outputStream open and must be disposed before ToArray, since
        // disposing writes the final compressed block.
        using (var deflateStream = new DeflateStream(outputStream, CompressionLevel.Fastest, true))
        {
          inputStream.CopyTo(deflateStream);
        }

        compressed = outputStream.ToArray();
      }

      return Convert.ToBase64String(compressed);
    }

    public static string DecompressString(string compressedText)
    {
      if (string.IsNullOrEmpty(compressedText))
      {
        return compressedText;
      }

      byte[] decompressed;
      // Input that is not Base64, or not Deflate data, throws rather than returning null.
      var inputStream = new MemoryStream(Convert.FromBase64String(compressedText));
      using (var ds = new DeflateStream(inputStream, CompressionMode.Decompress))
      {
        using (var output = new MemoryStream())
        {
          ds.CopyTo(output);
          decompressed = output.ToArray();
        }
      }

      // Decoding as UTF-8 mirrors CompressString, so the round trip returns the original text.
      return Encoding.UTF8.GetString(decompressed);
    }
    #endregion
  }
}
