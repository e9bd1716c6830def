/*
 * Reply from an address search holding one AddressDataJson, not a list.
 */
namespace MeltaVo.Core.Services.Rest.Responses.General
{
    public class SearchAddressResponse : BaseResponse
    {
        public AddressDataJson address { get; set; }
    }
}
