/*
 * Drives the account jobs end to end through AppHarness: login through LoginViewModel against the
 * harness's backend store, PIN setup through PincodeSetupViewModel, and UserService's local PIN
 * rules called directly. Each test starts its own harness and disposes it at the end. The second
 * test relies on LogInAsync leaving the app on PIN setup, the state the first test reaches by
 * hand.
 */
using System;
using System.Threading.Tasks;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Account;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Services;
using MeltaVo.Tests.Support;
using Xunit;
using IAppSettingService = MeltaVo.Core.Code.Common.Services.AppSettings.IAppSettingService;

namespace MeltaVo.Tests.Core
{
    /// <summary>
    /// xUnit runs the test classes of one collection one after another, so these tests never
    /// overlap with others in AppCollection.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class AccountTests
    {
        // Job: log in. The login screen's Proceed posts login and gets the profile from the
        // backend, stores the user with its session token and goes on to the PIN setup; a wrong
        // password first shows the general error toast, blocks Proceed and stores nothing.
        [Fact]
        public async Task LoginStoresUserAndGoesToPincodeSetupAfterWrongPasswordFails()
        {
            // await using disposes the harness even when an assertion throws.
            await using var app = await AppHarness.StartAsync();
            await app.Resolve<ICustomNavigationService>().Navigate<LoginViewModel>();
            var login = Assert.IsType<LoginViewModel>(app.Presenter.CurrentViewModel);
            var userService = app.Resolve<IUserService>();

            login.Username = "jan.jansen";
            login.Password = "wrong";
            Assert.True(login.ProceedCommand.CanExecute());
            // CanExecute is checked before the failed attempt. Afterwards AllowToProceed is false,
            // so Proceed is blocked.
            await login.ProceedCommand.ExecuteAsync();

            Assert.False(login.AllowToProceed);
            // Assert.Single requires exactly one toast after the failure.
            var toast = Assert.Single(app.Toasts.Shown);
            Assert.Equal(ToastState.Warning, toast.State);
            // The expected text goes through the same Format with TextType.Label, so it gets the
            // same first-letter casing as the toast.
            Assert.Equal(app.Resolve<ITextService>().Format("service_generalerror_message", TextType.Label), toast.Text);
            Assert.Null(await userService.GetRegisteredUserAsync());
            Assert.Same(login, app.Presenter.CurrentViewModel);

            login.Password = "Welkom123!";
            // Executed straight away, without asking CanExecute again.
            await login.ProceedCommand.ExecuteAsync();

            var user = await userService.GetRegisteredUserAsync();
            Assert.Equal("jan.jansen", user.Username);
            Assert.Equal("ACC-1001", user.AccountIdentifier);
            Assert.True(user.IsEmployee && user.IsPlanned && user.HasHealth);
            // The stored token must be one the backend handed out, which shows it came from login
            // and was not made up locally.
            Assert.True(app.Store.Sessions.ContainsKey(user.Token));
            Assert.Equal("Jan", (await app.Resolve<IUserProfileService>().CurrentUserProfileAsync())?.FirstName);
            Assert.False(userService.IsLoggedInAnonymous());
            // Still false because no PIN has been set yet.
            Assert.False(userService.HasFullyRegisteredUser());
            Assert.IsType<PincodeSetupViewModel>(app.Presenter.CurrentViewModel);
        }

        // Job: PIN (UserService local rules). Setup takes only two equal 4-digit entries, then home;
        // the third wrong PIN blocks, and a blocked PIN stays blocked for the right PIN; more than
        // 300 s since the last verification asks for the PIN again.
        [Fact]
        public async Task PincodeSetupAndLockout()
        {
            await using var app = await AppHarness.StartAsync();
            // LogInAsync returns the PIN setup view model that login lands on.
            var pincodeSetup = await app.LogInAsync("jan.jansen", "Welkom123!");
            var userService = app.Resolve<IUserService>();

            // Three and five digits are rejected, while "0123" passes. A leading zero is kept, so
            // the length of 4 counts characters, not a number's value.
            Assert.False(userService.IsValidPincode("123"));
            Assert.False(userService.IsValidPincode("12345"));
            Assert.True(userService.IsValidPincode("0123"));
            // Four characters with a letter: both entries match but are refused with ErrorAll, and
            // no PIN is stored.
            await EnterPincodeTwice(pincodeSetup, "12a4");
            Assert.Equal(PincodeFieldContentState.ErrorAll, pincodeSetup.ContentState);
            Assert.True(string.IsNullOrEmpty((await userService.GetRegisteredUserAsync()).Pincode));

            await EnterPincodeTwice(pincodeSetup, "1234");

            Assert.Equal("1234", (await userService.GetRegisteredUserAsync()).Pincode);
            Assert.True(userService.HasFullyRegisteredUser());
            Assert.IsType<HomeSubViewModel>(app.Presenter.CurrentViewModel);
            Assert.False(userService.NeedsToLogon());
            var settings = app.Resolve<IAppSettingService>();
            // LastVerifiedTime is in Unix seconds. At 299 s ago it is still inside the 300 s
            // window; at 301 s it is outside. 300 itself is not tested.
            settings.LastVerifiedTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 299;
            Assert.False(userService.NeedsToLogon());
            settings.LastVerifiedTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 301;
            Assert.True(userService.NeedsToLogon());

            Assert.Equal(PincodeVerifyStatus.PincodeInvalid, await userService.LoginAsync("0000"));
            Assert.Equal(PincodeVerifyStatus.PincodeInvalid, await userService.LoginAsync("0000"));
            // The third consecutive wrong PIN gives Blocked rather than Invalid. The right PIN
            // afterwards is still refused.
            Assert.Equal(PincodeVerifyStatus.PincodeBlocked, await userService.LoginAsync("0000"));
            Assert.Equal(PincodeVerifyStatus.PincodeBlocked, await userService.LoginAsync("1234"));
            Assert.True(await userService.IsPincodeBlocked());
        }

        /// <summary>
        /// Types the PIN and its confirmation, then awaits LoaderTask so saving and navigation have
        /// finished before the caller asserts.
        /// </summary>
        private static async Task EnterPincodeTwice(PincodeSetupViewModel viewModel, string pincode)
        {
            viewModel.CurrentPincode = pincode;
            await viewModel.PincodeCompleteCommand.ExecuteAsync();
            viewModel.CurrentPincode = pincode;
            await viewModel.PincodeCompleteCommand.ExecuteAsync();
            await viewModel.LoaderTask.Task;
        }
    }
}
