/*
 * Passes every stream operation straight through to a wrapped stream. On each Read, it also
 * reports the wrapped stream's position and length along with an upload id given at construction.
 * Writes report nothing. Subscribers get a position against a total, not a per-read count, so they
 * work out the fraction themselves.
 */
using System.IO;

namespace MeltaVo.Core.Code.Common.Streams
{
    /// <summary>
    /// Wraps a stream and raises BytesRead after every read, so an upload can show its progress.
    /// </summary>
    public class ProgressStream : Stream
    {
        private readonly Stream _innerStream;
        private readonly string _temporaryUploadingId;

        public event ProgressStreamReportDelegate BytesRead;

        public ProgressStream(Stream innerStream, string temporaryUploadingId)
        {
            _innerStream = innerStream;
            _temporaryUploadingId = temporaryUploadingId;
        }

        public override bool CanRead => _innerStream.CanRead;
        public override bool CanSeek => _innerStream.CanSeek;
        public override bool CanWrite => _innerStream.CanWrite;
        public override long Length => _innerStream.Length;

        public override long Position
        {
            get => _innerStream.Position;
            set => _innerStream.Position = value;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // The event fires after the inner read, so Position already includes this read, and it
            // also fires when the read returns 0 at the end. Example: reading 4096 bytes from
            // position 0 of a 10000-byte stream reports 4096 of 10000.
            var bytesRead = _innerStream.Read(buffer, offset, count);
            BytesRead?.Invoke(this, new ProgressStreamReportEventArgs(_temporaryUploadingId, _innerStream.Position, _innerStream.Length));
            return bytesRead;
        }

        public override void Flush() => _innerStream.Flush();
        public override long Seek(long offset, SeekOrigin origin) => _innerStream.Seek(offset, origin);
        public override void SetLength(long value) => _innerStream.SetLength(value);
        public override void Write(byte[] buffer, int offset, int count) => _innerStream.Write(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            // The wrapper owns the inner stream, so disposing the wrapper disposes the wrapped
            // stream too.
            if (disposing)
            {
                _innerStream.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
