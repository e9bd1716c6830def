using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Content;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Code.Account;
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Core.Code.RequestLoginInformation;
using MeltaVo.Core.Code.Unlock;
using MeltaVo.Core.Services;
using MeltaVo.Droid.Code.Account;
using MeltaVo.Droid.Code.Account.CreateAccount;
using MeltaVo.Droid.Code.Inbox.InboxTabBar;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Droid.Code.RequestLoginInformation;
using MeltaVo.Droid.Code.SplashScreen;
using MeltaVo.Droid.Code.Unlock;
using MeltaVo.Tests.Support;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Dialogs;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.ToggleButtons.TextImageToggleButtons;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xunit;
using MainViewModel = MeltaVo.Core.Code.Main.MainViewModel;
using Id = MeltaVo.Droid.Resource.Id;

namespace MeltaVo.Tests.Host
{
    // Account jobs from the app's start, through their screens.
    [Collection(AppCollection.Name)]
    public class AccountTests
    {
        // Log in and set the PIN: a wrong password keeps the login screen; the right one opens the PIN setup,
        // where two different PINs are refused and two equal ones store it and end at Home as the user
        // (no fingerprint sensor here, so the biometrics setup is skipped).
        [Fact]
        public void LogInAndSetThePin()
        {
            using var app = HostApp.Start();
            app.CloseLanguageChoice();
            app.ClickFlyoutHeaderButton<MileFen.Droid.Source.Molecules.Buttons.DefaultButtons.SecondaryLargeDefaultButton>();
            var login = app.WaitFor<LoginActivity>();
            var viewModel = (LoginViewModel)login.ViewModel;
            app.Type(login.FindViewById<ActionInputFieldWithFeedback>(Id.inputFieldUsername), "jan.jansen");
            Assert.False(login.FindViewById<View>(Id.buttonRegister).Enabled);
            app.Type(login.FindViewById<ActionInputFieldWithFeedback>(Id.inputFieldPassword), "Fout123!");
            Assert.Equal("jan.jansen", viewModel.Username);
            app.Click(login.FindViewById<View>(Id.buttonRegister));
            app.RunUntil(() => !viewModel.AllowToProceed, "the refused login");
            Assert.Same(login, app.Current);

            app.Type(login.FindViewById<ActionInputFieldWithFeedback>(Id.inputFieldPassword), "Welkom123!");
            app.Click(login.FindViewById<View>(Id.buttonRegister));
            var setup = app.WaitFor<PincodeSetupActivity>();
            app.TypePincode("1234");
            app.TypePincode("5678");
            var setupViewModel = (PincodeSetupViewModel)setup.ViewModel;
            Assert.Equal(PincodeFieldContentState.ErrorAll, setupViewModel.ContentState);
            Assert.Contains(setupViewModel.ExplanationBodyText, WorkFlows.Texts(setup.Window.DecorView));
            Assert.False(app.Resolve<IUserService>().HasFullyRegisteredUser());
            app.RunUntil(() => !setupViewModel.BlockInput, "the error animation");

            app.TypePincode("1234");
            app.TypePincode("1234");
            app.WaitFor<MainActivity>();
            Assert.True(app.Resolve<IUserService>().HasFullyRegisteredUser());
            Assert.Equal("jan.jansen", app.Await(app.Resolve<IUserService>().GetRegisteredUserAsync()).Username);
        }

        // Create an account, send the activation mail again and activate it: a password that misses a
        // requirement leaves the button disabled; a good one creates the (inactive) account on the backend and
        // shows the activation screen, whose button sends the mail again; the link from the mail activates it
        // and leads to the login, where the new account now logs in.
        [Fact]
        public void CreateAccountResendMailAndActivate()
        {
            using var app = HostApp.Start();
            app.CloseLanguageChoice();
            app.ClickFlyoutHeaderButton<MileFen.Droid.Source.Molecules.Buttons.DefaultButtons.PrimaryLargeDefaultButton>();
            var form = app.WaitFor<CreateAccountFormActivity>();
            var viewModel = (CreateAccountFormViewModel)form.ViewModel;
            app.RunUntil(() => viewModel.PasswordCriteria.Count == 3, "the password requirements");
            Assert.Equal(viewModel.ScreenTitle, form.FindViewById<Header>(Id.header).NavigationBarTitle);
            Assert.Contains(viewModel.PrivacyStatementBody, WorkFlows.Texts(form.Window.DecorView));
            app.Type(form.FindViewById<BaseInputField>(Id.emailAddressInputField), "nieuw@example.nl");
            app.Type(form.FindViewById<BaseInputField>(Id.passwordInputField), "nieuw123");
            app.Type(form.FindViewById<BaseInputField>(Id.repeatPasswordInputField), "nieuw123");
            app.Click(form.FindViewById<CheckBox>(Id.termsOfUseCheckBox));
            Assert.True(viewModel.TermsOfUseAccepted);
            app.Click(form.FindViewById<View>(Id.createButton));
            Assert.Same(form, app.Current);
            Assert.Null(app.Store.FindUser("nieuw@example.nl"));

            app.Type(form.FindViewById<BaseInputField>(Id.passwordInputField), "Nieuw12345");
            app.Type(form.FindViewById<BaseInputField>(Id.repeatPasswordInputField), "Nieuw12345");
            app.Click(form.FindViewById<View>(Id.createButton));
            var activation = app.WaitFor<ActivatedAccountActivity>();
            var created = app.Store.FindUser("nieuw@example.nl");
            Assert.False((bool)created["active"]);

            app.Click(activation.FindViewById<View>(Id.bottomButton));
            app.Click((View)HostApp.ViewsOf<SingleButtonDialog>(app.Current).Single().ButtonPositive);
            Assert.Equal("EMAIL", (string)created["activationResent"]);

            // the link in the mail opens the app
            app.Current.StartActivity(new Intent(app.Current, typeof(SplashScreenActivity))
                .SetData(Android.Net.Uri.Parse("https://www.example.nl/activeren?sleutel=" + (string)created["activationKey"])));
            app.RunUntil(() => app.Current is ActivatedAccountActivity a && a != activation && ((ActivatedAccountViewModel)a.ViewModel).ShowTopButton, "the activated account");
            Assert.True((bool)created["active"]);
            app.Click(app.Current.FindViewById<View>(Id.topButton));
            var login = app.WaitFor<LoginActivity>();
            app.Type(login.FindViewById<ActionInputFieldWithFeedback>(Id.inputFieldUsername), "nieuw@example.nl");
            app.Type(login.FindViewById<ActionInputFieldWithFeedback>(Id.inputFieldPassword), "Nieuw12345");
            app.Click(login.FindViewById<View>(Id.buttonRegister));
            app.WaitFor<PincodeSetupActivity>();
        }

        // Forgot username or password, from the login screen: an unknown e-mail address is marked invalid and
        // nothing is sent; a known one sends the username and shows the confirmation, which leads back to the
        // login; then a new password is asked for by username, and the login's back button leads home.
        [Fact]
        public void ForgotUsernameOrPassword()
        {
            using var app = HostApp.Start();
            app.CloseLanguageChoice();
            app.ClickFlyoutHeaderButton<MileFen.Droid.Source.Molecules.Buttons.DefaultButtons.SecondaryLargeDefaultButton>();
            app.Click(app.WaitFor<LoginActivity>().FindViewById<View>(Id.buttonForgotLogin));
            var start = app.WaitFor<RequestLoginInformationStartActivity>();
            var texts = (RequestLoginInformationStartViewModel)start.ViewModel;
            Assert.Subset(WorkFlows.Texts(start.Window.DecorView).ToHashSet(), new HashSet<string> { texts.RequestUsernameTitleText, texts.RequestNewPasswordTitleText });
            var email = start.FindViewById<BaseInputField>(Id.it_request_email_address);
            app.Type(email, "onbekend@example.nl");
            app.Click(start.FindViewById<View>(Id.bt_request_username));
            Assert.Equal(InputFieldContentState.Invalid, email.ContentState);
            Assert.Same(start, app.Current);

            app.Type(email, "jan.jansen@example.nl");
            app.Click(start.FindViewById<View>(Id.bt_request_username));
            var confirmation = app.WaitFor<RequestLoginInformationConfirmationActivity>();
            app.Click(confirmation.FindViewById<View>(Id.proceedButton));
            var login = app.WaitFor<LoginActivity>();

            app.Click(login.FindViewById<View>(Id.buttonForgotLogin));
            start = app.WaitFor<RequestLoginInformationStartActivity>();
            app.Type(start.FindViewById<BaseInputField>(Id.it_username_request), "jan.jansen");
            app.Click(start.FindViewById<View>(Id.bt_request_email_address));
            app.Click(app.WaitFor<RequestLoginInformationConfirmationActivity>().FindViewById<View>(Id.proceedButton));
            Assert.True((bool)app.Store.FindUser("jan.jansen")["passwordResetRequested"]);
            app.Click(app.WaitFor<LoginActivity>().FindViewById<Header>(Id.header).NavigationLeftImageButton);
            app.WaitForFragment<MeltaVo.Droid.Code.Home.HomeFragment>();
        }

        // Re-enter the password after too many PIN tries, and for a forgotten PIN: a locked start opens Unlock;
        // three wrong PINs open the password check, where a wrong password keeps the screen and the right one
        // leads to a new PIN. Next time, "forgot PIN" on Unlock opens the same check.
        [Fact]
        public void ReEnterPasswordAfterTooManyPinTriesOrForgottenPin()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            app.Restart(ElapseFiveMinutes);
            var unlock = (UnlockViewModel)app.WaitFor<UnlockActivity>().ViewModel;
            Assert.Subset(WorkFlows.Texts(app.Current.Window.DecorView).ToHashSet(), new HashSet<string> { unlock.TitleText, unlock.SubtitleText });
            foreach (var wrong in new[] { "4321", "5678", "9999" })
                app.TypePincode(wrong);
            var check = app.WaitFor<PasswordVerificationActivity>();
            Assert.Equal("jan.jansen", check.FindViewById<BaseInputField>(Id.etEmail).Text);
            var checkModel = (PasswordVerificationViewModel)check.ViewModel;
            Assert.Subset(WorkFlows.Texts(check.Window.DecorView).ToHashSet(), new HashSet<string> { checkModel.Title, checkModel.Body });
            Assert.False(check.FindViewById<View>(Id.header).IsShown);
            app.Type(check.FindViewById<BaseInputField>(Id.etPassword), "Fout123!");
            app.Click(check.FindViewById<View>(Id.primary_large_default_login));
            Assert.Same(check, app.Current);

            app.Type(check.FindViewById<BaseInputField>(Id.etPassword), "Welkom123!");
            app.Click(check.FindViewById<View>(Id.primary_large_default_login));
            app.WaitFor<PincodeSetupActivity>();
            app.TypePincode("2468");
            app.TypePincode("2468");
            app.WaitFor<MainActivity>();

            app.Restart(ElapseFiveMinutes);
            app.Click(app.WaitFor<UnlockActivity>().FindViewById<View>(Id.setNewPin_Button));
            check = app.WaitFor<PasswordVerificationActivity>();
            app.Type(check.FindViewById<BaseInputField>(Id.etPassword), "Welkom123!");
            app.Click(check.FindViewById<View>(Id.primary_large_default_login));
            app.WaitFor<PincodeSetupActivity>();
        }

        // Re-enter the password when the session expired: the backend no longer knows the token, so opening the
        // inbox asks for the password; entering it gets a new token and opens the inbox asked for.
        [Fact]
        public void ReEnterPasswordWhenTheSessionExpired()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var main = app.WaitFor<MainActivity>();
            app.Store.Sessions.Clear();
            app.Click(HostApp.ViewsOf<TextImageToggleButton>(main).ToList()[2]);
            var check = app.WaitFor<PasswordVerificationActivity>();
            app.RunUntil(() => !check.FindViewById<View>(Id.header).IsShown, "the check without its header");
            app.Type(check.FindViewById<BaseInputField>(Id.etPassword), "Welkom123!");
            app.Click(check.FindViewById<View>(Id.primary_large_default_login));
            app.WaitForFragment<InboxTabBarFragment>();
            app.Settle();
            Assert.IsType<InboxTabBarFragment>(Assert.IsType<MainActivity>(app.Current).SupportFragmentManager.Fragments.Last());
            Assert.Equal("jan.jansen", Assert.Single(app.Store.Sessions.Values));
        }

        // Turn biometrics on where the sensor says yes (here it says no unless a test says so, and the PIN setup
        // goes straight to Home): after the PIN the biometrics setup is offered and turned on; a locked start then
        // shows the fingerprint button on Unlock, a cancelled scan keeps Unlock and a matching one opens Home.
        [Fact]
        public void TurnBiometricsOnAndUnlockWithThem()
        {
            CrossFingerprint.Device.Available = true;
            try
            {
                using var app = HostApp.Start();
                AccountHomeTests.LogInUpToThePin(app, "jan.jansen", "Welkom123!");
                app.Click(app.WaitFor<BiometricsSetupActivity>().FindViewById<View>(Id.enableBiometricsButton));
                app.WaitFor<MainActivity>();

                CrossFingerprint.Device.Answer = FingerprintAuthenticationResultStatus.Canceled;
                app.Restart(ElapseFiveMinutes);
                var unlock = app.WaitFor<UnlockActivity>();
                app.RunUntil(() => ((MeltaVo.Core.Code.Unlock.UnlockViewModel)unlock.ViewModel).ShowFingerprintButton, "the fingerprint button");
                app.Settle();
                Assert.Same(unlock, app.Current);
                Assert.Equal(ViewStates.Visible, unlock.FindViewById<View>(Id.fingerPrint_Button).Visibility);

                CrossFingerprint.Device.Answer = FingerprintAuthenticationResultStatus.Succeeded;
                app.Click(unlock.FindViewById<View>(Id.fingerPrint_Button));
                app.WaitFor<MainActivity>();
            }
            finally
            {
                CrossFingerprint.Device.Available = false;
                CrossFingerprint.Device.Answer = FingerprintAuthenticationResultStatus.Succeeded;
            }
        }

        // five minutes pass while the app is closed (the app stamps the time when it goes to the background)
        private static void ElapseFiveMinutes()
            => Microsoft.Maui.Storage.Preferences.Set("LastVerifiedTime", DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 301, "SOLNERIAAppSettings");

    }
}
