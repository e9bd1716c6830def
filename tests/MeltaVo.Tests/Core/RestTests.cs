/*
 * Logs in once, then calls IMobileApiService directly while changing the harness's backend store
 * between calls. This shows how a success, an unknown token, a too-old app and no network each
 * come back as a ServiceStatus.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Networking;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Core
{
    [Collection(AppCollection.Name)]
    public class RestTests
    {
        // Every job's REST call rests on DataService turning the backend's answer into a ServiceStatus:
        // a token the backend does not know (HTTP 401) → InvalidToken, body statusCode
        // NewVersionRequired (app older than general.minimumVersion) → NewVersionRequired, and no
        // network → NoInternet without a request.
        [Fact]
        public async Task BackendAnswersMapToServiceStatus()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInAsync("jan.jansen", "Welkom123!");
            var api = app.Resolve<IMobileApiService>();

            var profile = await api.ExecuteGetAsync<ProfileResponse>("profile");
            Assert.Equal(ServiceStatus.Success, profile.Status);
            Assert.Equal("jan.jansen", profile.Data.profile.username);

            // Emptying the sessions makes the login's token unknown to the backend.
            lock (app.Store.Lock) app.Store.Sessions.Clear();
            Assert.Equal(ServiceStatus.InvalidToken, (await api.ExecuteGetAsync<ProfileResponse>("profile")).Status);

            // 99.0 is above the app's version. The value is set back to null right after, so the
            // next login is not refused for the same reason.
            lock (app.Store.Lock) app.Store.Root["general"]["minimumVersion"] = "99.0";
            Assert.Equal(ServiceStatus.NewVersionRequired, (await api.ExecutePostAsync<LoginResponse>("login", new { username = "jan.jansen", password = "Welkom123!" })).Status);
            lock (app.Store.Lock) app.Store.Root["general"]["minimumVersion"] = null;

            // A login that reached the backend would add a session, so an unchanged count shows
            // that no request was made.
            var sessionsBefore = app.Store.Sessions.Count;
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            try
            {
                Assert.Equal(ServiceStatus.NoInternet, (await api.ExecutePostAsync<LoginResponse>("login", new { username = "jan.jansen", password = "Welkom123!" })).Status);
            }
            finally
            {
                // Connectivity is static, so the finally block restores network access even when
                // the assertion fails, keeping later calls and tests online.
                Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            }
            Assert.Equal(sessionsBefore, app.Store.Sessions.Count);
        }
    }
}
