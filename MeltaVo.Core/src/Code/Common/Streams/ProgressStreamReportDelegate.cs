/*
 * Callback signature for stream progress reports, carrying the sender and event arguments.
 */
namespace MeltaVo.Core.Code.Common.Streams
{
    public delegate void ProgressStreamReportDelegate(object sender, ProgressStreamReportEventArgs args);
}
