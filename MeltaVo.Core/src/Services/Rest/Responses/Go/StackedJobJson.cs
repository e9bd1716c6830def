/*
 * Plain JSON shape of three strings: a request number plus start and end times.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
	public class StackedJobJson
	{
		public string requestNumber { get; set; }

		public string startTime { get; set; }

		public string endTime { get; set; }
	}
}
