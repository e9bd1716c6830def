/*
 * Login variant of the credential step. It runs in non-verification mode and validates by
 * registering the user through UserService with the entered credentials. It adds a title and a
 * button text to the base translations and raises OnTranslationsLoaded once all of them are set.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Services;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.ViewModels.Account;
using MeltaVo.Core.ViewModels.SetupWizard;

namespace MeltaVo.Core.SubViewModels.Security.Authentication.Account
{
    [AllowedUserRole(UserRole.All)]
    public class LoginWizardSubViewModel : AccountBasedAuthenticationWizardSubViewModel
    {
        public const string AnalyticsComponentName = "loginwizard";

        private const string TranslationKeyTitle = "login.title.message";
        private const string TranslationKeyRegisterButton = "actions.login.message";

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Passing false means wrong credentials are reported through the generic error handling.
        /// </summary>
        public LoginWizardSubViewModel() : base(false)
        {

        }

        protected override async Task<ServiceStatus> DoValidate()
        {
            return await UserService.RegisterUserAsync(Username, Password);
        }

        protected override void UpdateProceedButtonState()
        {
            // Same rule as the base class. This override also runs during the base constructor.
            ProceedButtonEnabled = !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password);
        }

        public override void LoadTranslations()
        {
            base.LoadTranslations();
            TranslatedTitleText = Text.Get(TranslationKeyTitle);
            TranslatedProceedButtonText = Text.Get(TranslationKeyRegisterButton);
            // Raised after both the base and the login texts are assigned, both on Prepare and on
            // every language change.
            RaiseOnTranslationsLoaded();
        }

        /// <summary>
        /// Fired whenever the translations in this view model are all loaded.
        /// </summary>
        public event EventHandler OnTranslationsLoaded;

        /// <summary>
        /// Used by this view model to invoke <see cref="OnTranslationsLoaded"/> once <see cref="LoadTranslations"/> is called.
        /// </summary>
        private void RaiseOnTranslationsLoaded()
        {
            // Handlers receive null event args and must not dereference them.
            OnTranslationsLoaded?.Invoke(this, null);
        }
    }
}
