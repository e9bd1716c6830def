/*
 * Holds a consultant's name, email and phone number, the last serialized under "phoneNumber".
 */
namespace MeltaVo.Core.Code.Onboarding.Common
{
	public partial class ConsultantContact
	{
		public string Name { get; set; }

		[JsonProperty("phoneNumber")]
		public string PhoneNumber { get; set; }

		public string EmailAddress { get; set; }
	}
}
