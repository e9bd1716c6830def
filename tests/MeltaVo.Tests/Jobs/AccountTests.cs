using System;
using System.Threading.Tasks;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.InputFields;
using MeltaVo.Core.Code.Account;
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Navigation.AppLinks;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.RequestLoginInformation;
using MeltaVo.Core.Code.Unlock;
using MeltaVo.Tests.Support;
using Xunit;
using IAppSettingService = MeltaVo.Core.Code.Common.Services.AppSettings.IAppSettingService;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class AccountTests
    {
        // Job: create account, activate (issue 12). A differing repeated password is refused; then
        // account/create, the /activeren link (account/activate) and a login that works.
        [Fact]
        public async Task CreateAccountActivateThenLogIn()
        {
            await using var app = await AppHarness.StartAsync();
            await app.Resolve<ICustomNavigationService>().Navigate<CreateAccountFormViewModel>();
            var form = Assert.IsType<CreateAccountFormViewModel>(app.Presenter.CurrentViewModel);
            Assert.Equal(3, form.PasswordCriteria.Count);

            form.EmailAddress = "nieuw@example.nl";
            form.Password = "Nieuw12345";
            form.RepeatPassword = "Nieuw1234";
            form.TermsOfUseAccepted = true;
            Assert.False(form.CreateAccountButtonDisabled);
            await form.CreateAccountButtonCommand.ExecuteAsync();
            Assert.Equal(InputFieldContentState.Error, form.RepeatPasswordInputFieldContentState);
            Assert.Null(app.Store.FindUser("nieuw@example.nl"));

            form.RepeatPasswordInputFieldInteractionState = InputFieldInteractionState.Typing;
            form.RepeatPassword = "Nieuw12345";
            await form.CreateAccountButtonCommand.ExecuteAsync();
            await form.CreateAccountNotifyTask.Task;
            Assert.IsType<ActivatedAccountViewModel>(app.Presenter.CurrentViewModel);
            var created = app.Store.FindUser("nieuw@example.nl");
            Assert.False((bool)created["active"]);

            await app.Resolve<ICustomNavigationService>().AppOpenedFromAppLink(
                new AppLinkInput(UrlType.AccountActivation, (string)created["activationKey"]));
            Assert.True((bool)created["active"]);
            var activated = Assert.IsType<ActivatedAccountViewModel>(app.Presenter.CurrentViewModel);
            await activated.TopButtonCommand.ExecuteAsync();
            var login = Assert.IsType<LoginViewModel>(app.Presenter.CurrentViewModel);
            login.Username = "nieuw@example.nl";
            login.Password = "Nieuw12345";
            await login.ProceedCommand.ExecuteAsync();
            Assert.IsType<PincodeSetupViewModel>(app.Presenter.CurrentViewModel);
        }

        // Job: forgot username or password (issue 12). An unknown e-mail gets an error toast; a known
        // one, then a username, lead to the confirmation.
        [Fact]
        public async Task ForgotUsernameAndPassword()
        {
            await using var app = await AppHarness.StartAsync();
            await app.Resolve<ICustomNavigationService>().Navigate<LoginViewModel>();
            await ((LoginViewModel)app.Presenter.CurrentViewModel).ForgotLoginCommand.ExecuteAsync();
            var start = Assert.IsType<RequestLoginInformationStartViewModel>(app.Presenter.CurrentViewModel);
            Assert.True(start.UsernameButtonDisabled && start.PasswordButtonDisabled);

            start.EmailAddress = "onbekend@example.nl";
            await start.RequestUsernameCommand.ExecuteAsync();
            await start.RequestUsernameOrPasswordNotifyTask.Task;
            Assert.Equal(ToastState.Error, Assert.Single(app.Toasts.Shown).State);
            Assert.Same(start, app.Presenter.CurrentViewModel);

            start.EmailAddress = "jan.jansen@example.nl";
            await start.RequestUsernameCommand.ExecuteAsync();
            await start.RequestUsernameOrPasswordNotifyTask.Task;
            Assert.IsType<RequestLoginInformationConfirmationViewModel>(app.Presenter.CurrentViewModel);

            start.Username = "jan.jansen";
            await start.RequestPasswordCommand.ExecuteAsync();
            await start.RequestUsernameOrPasswordNotifyTask.Task;
            var confirmation = Assert.IsType<RequestLoginInformationConfirmationViewModel>(app.Presenter.CurrentViewModel);
            Assert.True((bool)app.Store.FindUser("jan.jansen")["passwordResetRequested"]);
            await confirmation.ProceedCommand.ExecuteAsync();
            Assert.IsType<LoginViewModel>(app.Presenter.CurrentViewModel);
        }

        // Job: unlock with the PIN (issue 12). A registered user who starts the app after more than
        // 300 s gets the unlock screen instead of home; a wrong PIN shows the error, the right one
        // closes the screen and home (the queued target) follows.
        [Fact]
        public async Task UnlockWithPincodeFromLockedStart()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInWithPincodeAsync("jan.jansen", "Welkom123!");
            app.Resolve<IAppSettingService>().LastVerifiedTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 301;

            await app.RestartAsync();
            var unlock = Assert.IsType<UnlockViewModel>(app.Presenter.CurrentViewModel);
            unlock.Pincode = "4321";
            await unlock.PincodeCompleteCommand.ExecuteAsync();
            Assert.Equal(PincodeFieldContentState.Error, unlock.ContentState);
            Assert.Same(unlock, app.Presenter.CurrentViewModel);

            unlock.Pincode = "1234";
            await unlock.PincodeCompleteCommand.ExecuteAsync();
            Assert.IsType<HomeSubViewModel>(app.Presenter.CurrentViewModel);
        }
    }
}
