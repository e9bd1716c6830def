/*
 * Copies a stream into a byte array sized by its Length, reading until the array fills.
 */
namespace MeltaVo.Core.Code.Common.Utils
{
    public static class ByteUtils
    {
        public static byte[] ConvertStreamToByteArray(Stream stream)
        {
            var buffer = new byte[stream.Length];

            var offset = 0;
            int readBytes;
            // Read may return fewer bytes than asked, so the loop continues until full or Read
            // returns zero.
            while (offset < buffer.Length && (readBytes = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
            {
                offset += readBytes;
            }

            return buffer;
        }
    }
}
