/*
 * Response payload giving a name plus separate lists of current and past working contacts.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Network
{
	public class GetCompanyResponse : BaseResponse
	{
		public string name { get; set; }

		public List<NetworkContactJson> currentWorkingContacts { get; set; }

		public List<NetworkContactJson> pastWorkingContacts { get; set; }
	}
}
