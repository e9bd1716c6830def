/*
 * Response to setting the language, holding only the BaseResponse fields.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Appdevice
{
    public class SetLanguageResponse : BaseResponse { }
}
