/*
 * Names a contact-info shape without adding anything to its base type.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
	public class SupportExpensesInfoJson : BaseSupportContactInfoJson
	{
	}
}
