namespace MeltaVo.Core.Code.Onboarding.Common
{
	/// <summary>
	/// Advisor contact details shown during onboarding.
	/// </summary>
	public class ConsultantContact
	{
		public string Name { get; set; }

		public string PhoneNumber { get; set; }

		public string EmailAddress { get; set; }
	}
}
