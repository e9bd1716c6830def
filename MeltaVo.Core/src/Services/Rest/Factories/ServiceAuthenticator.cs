/*
 * Adds a fixed set of identifying headers to every request of the RestSharp client it is attached
 * to. The values are captured in the constructor and never change afterwards.
 */
using System.Threading.Tasks;
using RestSharp;
using RestSharp.Authenticators;

namespace MeltaVo.Core.Services.Rest.Factories
{
    public class ServiceAuthenticator : IAuthenticator
    {
        private const string OpcoHeaderName = "opco";
        private const string VersionHeaderName = "version";
        private const string TokenHeaderName = "token";
        private const string AppUuidHeaderName = "appUUID";
        private const string DeviceUuidHeaderName = "deviceUUID";

        private readonly string opco;
        private readonly string appUuid;
        private readonly string version;
        private readonly string deviceUuid;
        private readonly string token;

        public ServiceAuthenticator(string opco, string appUuid, string version, string deviceUuid, string token)
        {
            this.opco = opco;
            this.appUuid = appUuid;
            this.version = version;
            this.deviceUuid = deviceUuid;
            this.token = token;
        }

        public ValueTask Authenticate(IRestClient client, RestRequest request)
        {
            request.AddHeader(OpcoHeaderName, opco);
            // The token header is added only for a non-empty token, so requests made before
            // registration go out without it. The opco, device, app and version headers are always
            // added, in that order after the token check.
            if (!string.IsNullOrEmpty(token))
                request.AddHeader(TokenHeaderName, token);
            request.AddHeader(DeviceUuidHeaderName, deviceUuid);
            request.AddHeader(AppUuidHeaderName, appUuid);
            request.AddHeader(VersionHeaderName, version);
            return ValueTask.CompletedTask;
        }
    }
}
