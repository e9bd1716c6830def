/*
 * Supplies the wording and button commands for the navigation header shown to an anonymous user.
 * The constructor resolves a text service and a navigation command factory once. The four text
 * properties look up their key on every read. The two button commands are created lazily from the
 * factory, each bound to its target screen and the shared analytics component name.
 */
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.SubViewModels.Navigation.Model
{
    public class AnonymousHeaderInfo
    {
        public const string AnalyticsComponentName = "anonymousheaderinfo";
        private ITextService Text { get; set; }
        private INavigationCommandFactory NavigationCommandFactory { get; set; }
        public AnonymousHeaderInfo()
        {
            Text = DependencyUtils.Resolve<ITextService>();
            NavigationCommandFactory = DependencyUtils.Resolve<INavigationCommandFactory>();
        }

        public string TitleText { get => Text.Get("navigation.header.anonymous.title"); }
        public string BodyText { get => Text.Get("navigation.header.anonymous.body"); }
        public string AccountButtonText { get => Text.Get("navigation.header.createaccount.button"); }
        public string LoginButtonText { get => Text.Get("navigation.header.login.button"); }

        public bool HideAccountButton
        {
            // True only for the YACHT operation company; every other company shows the account
            // button.
            get => CompanyUtils.Current == OperationCompany.YACHT;
        }

        private IMvxCommand mAccountButtonCommand;
        public IMvxCommand AccountButtonCommand
        {
            // Built on first read and cached, so every later read returns the same command
            // instance.
            get { return mAccountButtonCommand ?? (mAccountButtonCommand = NavigationCommandFactory.Create(AppScreen.CreateAccount, AnalyticsComponentName)); }
        }

        private IMvxCommand mLoginButtonCommand;
        public IMvxCommand LoginButtonCommand
        {
            get
            {
                return mLoginButtonCommand ?? (mLoginButtonCommand = NavigationCommandFactory.Create(AppScreen.Login, AnalyticsComponentName));
            }
        }
    }
}
