/*
 * Reports whether the session token has expired by sending a GET for account rights through the
 * mobile API service and checking only the returned status.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Responses.Account;

namespace MeltaVo.Core.Code.Common.Services.TokenExpired
{
    public class TokenExpiredService : ITokenExpiredService
    {
        private const string _tokenExpiredUrl = "account/rights";
        private readonly IMobileApiService _mobileApiService;

        public TokenExpiredService (IMobileApiService mobileApiService)
        {
            this._mobileApiService = mobileApiService;
        }

        async Task<bool> ITokenExpiredService.IsTokenExpiredAsync ()
        {
            DataServiceResult<GetAccountRightsResponse> result = await this._mobileApiService.ExecuteGetAsync<GetAccountRightsResponse>(_tokenExpiredUrl);
            
            // Any other status, including other failures, gives false.
            return result.Status == ServiceStatus.InvalidToken;
        }
    }
}
