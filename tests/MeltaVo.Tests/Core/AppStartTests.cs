using System.Threading.Tasks;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.LanguageSelection;
using MeltaVo.Core.Services;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Core
{
    [Collection(AppCollection.Name)]
    public class AppStartTests
    {
        // Job: start. A fresh install opens on home as a guest (not on the unlock screen); the first
        // visit to home asks for the language.
        [Fact]
        public async Task FreshInstallStartsOnHomeAsGuest()
        {
            await using var app = await AppHarness.StartAsync();

            Assert.Equal(new[] { typeof(HomeSubViewModel), typeof(LanguageSelectionModalViewModel) }, app.Presenter.Shown);
            var userService = app.Resolve<IUserService>();
            Assert.True(userService.IsLoggedInAnonymous());
            Assert.False(userService.NeedsToLogon());
            Assert.Null(await userService.GetRegisteredUserAsync());
        }
    }
}
