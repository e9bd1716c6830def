/*
 * Response payload carrying one list of network contact entries.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Network
{
	public class FindContactsResponse : BaseResponse
	{
		public List<NetworkContactJson> contacts { get; set; }
	}
}
