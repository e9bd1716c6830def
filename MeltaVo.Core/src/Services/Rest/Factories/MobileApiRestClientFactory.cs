/*
 * Builds a RestSharp client for the mobile API. The base URL comes from the environment service,
 * serialization uses Newtonsoft JSON, and a ServiceAuthenticator adds environment, device and user
 * identifiers to each request.
 */
using System;
using System.Threading.Tasks;
using RestSharp;
using RestSharp.Authenticators;
using MvvmCross.IoC;
using RestSharp.Serializers.NewtonsoftJson;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Rest.Factories
{
    using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
    using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
    public class MobileApiRestClientFactory : IMobileApiRestClientFactory, IRestClientFactory
    {
        [MvxInject]
        public IDeviceInfoService DeviceInfoService { get; set; }

        [MvxInject]
        public IEnvironmentService EnvironmentService { get; set; }

        /// <summary>
        /// Each call creates a new client and options; nothing is cached between calls.
        /// </summary>
        async Task<RestClient> IRestClientFactory.CreateClientAsync()
        {
            var options = new RestClientOptions(EnvironmentService.MobileApiBaseUrl)
            {
                Authenticator = await CreateAuthenticatorAsync()
            };
            var client = new RestClient(options,
                configureSerialization: s => s.UseNewtonsoftJson());

            return client;
        }

        private async Task<IAuthenticator> CreateAuthenticatorAsync()
        {
            // The token is read once, when the client is built, so a client keeps the token
            // current at its creation. Without a registered user the token is null, and the
            // authenticator leaves the token header out.
            var registeredUser = await DependencyUtils.Resolve<IUserService>()?.GetRegisteredUserAsync();
            var token = registeredUser?.Token;
            return new ServiceAuthenticator(EnvironmentService.Opco, EnvironmentService.AppUuid, DeviceInfoService.AppVersion, DeviceInfoService.DeviceId, token);
        }
    }
}
