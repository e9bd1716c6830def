/*
 * Country option using the code, description and subtitle shape of GoSelectValueJson.
 */
namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class GoJobCountryJson : GoSelectValueJson
    {
    }
}
