using System;

namespace MeltaVo.Core.Code.Common.Streams
{
    /// <summary>
    /// Progress of a ProgressStream: bytes read so far out of the stream length, for the upload
    /// with the given temporary id.
    /// </summary>
    public class ProgressStreamReportEventArgs : EventArgs
    {
        public ProgressStreamReportEventArgs(string temporaryUploadingId, long streamPosition, long streamLength)
        {
            TemporaryUploadingId = temporaryUploadingId;
            StreamPosition = streamPosition;
            StreamLength = streamLength;
        }

        public string TemporaryUploadingId { get; }

        public long StreamPosition { get; }

        public long StreamLength { get; }
    }
}
