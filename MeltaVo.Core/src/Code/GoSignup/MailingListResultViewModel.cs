/*
 * Shows the result screen of the signup's mailing-list step, with its texts chosen by whether
 * mailing was allowed. Prepare is the entry point: it clears the signup form data, then fills
 * Title, Body, ButtonReturnText and ShowVacatures from one of two sets of localized messages. The
 * bound view reads those properties plus a set of fixed header and divider colors.
 * SaveStateToBundle and ReloadFromBundle carry ShowVacatures, Title and Body across state
 * restoration. Two commands and the back command navigate away, either to the vacancies tabs or to
 * home.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.Styles.NavigationBars;
using static MileFen.Core.Resources.Styles.NavigationBars.NavigationBarStyles;
using System;
using System.Drawing;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Styles.Headers;

namespace MeltaVo.Core.Code.GoSignup
{
    [ForceViewModelBackCommand]
    [ParentViewModel(typeof(HomeSubViewModel))]
    public class MailingListResultViewModel : BaseViewModel, IMvxViewModel<MailingListNavigationParameter>
    {
        /// <summary>
        /// Backing fields are written only through SetProperty in the matching setters, so
        /// MvvmCross raises a change notification for every update.
        /// </summary>
        private string _title;
        private string _body;
        private string _buttonReturnText;
        private bool _showVacatures;

        public static string AnalyticsComponentName => ScreenAnalytics.MailingListResultGoRegistration;
        public string ButtonVacanciesText => TextService.Format(Messages.Messages.go_registration_mailingListDenied_vacancies_action, TextType.Action);
        public Color HeaderTextAndButtonTintColor => NavigationBarStyle.TextAndButtonTintColor;
        
        /// <summary>
        /// Getter-only expression properties like this one build a new OpcoOverrideColor on every
        /// read, which is then used as a Color.
        /// </summary>
        public Color DividerColor => new OpcoOverrideColor(
            NavigationBarStyle.TextAndButtonTintColor,
            RalrenorColors.UIGrey30,
            Color.Empty);
        
        /// <summary>
        /// The new modifier hides the base member rather than overriding it, so the page-background
        /// value is returned only when the property is reached through this type.
        /// </summary>
        public new Color HeaderBackGrounColor => PageBackgroundColor;
        
        public string ImageResourceBack => "basic_close";

        /// <summary>
        /// Unlike the expression properties above, this is a public field whose value is computed
        /// once, when the instance is constructed.
        /// </summary>
        public Color HeaderEndBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary,
            RalrenorColors.UIWhite, HeaderStyle.BaseHeaderStyle.BackgroundColor);
        
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public string Body
        {
            get { return _body; }
            set { SetProperty(ref _body, value); }
        }

        public string ButtonReturnText
        {
            get { return _buttonReturnText; }
            set { SetProperty(ref _buttonReturnText, value); }
        }

        public bool ShowVacatures
        {
            get { return _showVacatures; }
            set { SetProperty(ref _showVacatures, value); }
        }

        /// <summary>
        /// Each read of either command property creates a fresh MvxAsyncCommand, so a view gets a
        /// new instance each time it binds.
        /// </summary>
        public IMvxAsyncCommand NavigateToVacaniesCommand => new MvxAsyncCommand(ExecuteNavigateToVacanciesAsync);

        public IMvxAsyncCommand NavigateToHomeCommand => new MvxAsyncCommand(ExecuteNavigateToHomeAsync);

        public MailingListResultViewModel()
        {
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public void Prepare(MailingListNavigationParameter param)
        {
            // Clears the statically held signup form data before the texts are set, so the
            // completed form is not kept once this result screen is prepared.
            GoSignupTabBarViewModel.CurrentFormData = null;
            
            // When AllowMailing is true, the confirmed texts are used and the vacancies button is
            // hidden. When it is false, the denied texts are used, with CompanyName passed as a
            // format argument to the title and body, and the button is shown.
            if (param.AllowMailing)
            {
                Title = TextService.Format(Messages.Messages.go_registration_mailingListConfirmed_title, TextType.Title);
                Body = TextService.Format(Messages.Messages.go_registration_mailingListConfirmed_body, TextType.Body);
                ButtonReturnText = TextService.Format(Messages.Messages.go_registration_mailingListConfirmed_home_action, TextType.Action);
                ShowVacatures = false;
            }
            else
            {
                Title = TextService.Format(Messages.Messages.go_registration_mailingListDenied_title, TextType.Title, CompanyUtils.CompanyName);
                Body = TextService.Format(Messages.Messages.go_registration_mailingListDenied_body, TextType.Body, CompanyUtils.CompanyName);
                ButtonReturnText = TextService.Format(Messages.Messages.go_registration_mailingListDenied_home_action, TextType.Action);
                ShowVacatures = true;

            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // Keys come from nameof, so renaming one of these properties changes its bundle key,
            // and a state saved under the old name is no longer matched on reload.
            SaveStateToBundle(bundle, nameof(ShowVacatures), ShowVacatures);
            SaveStateToBundle(bundle, nameof(Title), Title);
            SaveStateToBundle(bundle, nameof(Body), Body);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            ShowVacatures = ReloadFromBundle(state, nameof(ShowVacatures), ShowVacatures);
            Title = ReloadFromBundle(state, nameof(Title), Title);
            Body = ReloadFromBundle(state, nameof(Body), Body);
        }

        /// <summary>
        /// Back leads to HomeSubViewModel, the same destination as NavigateToHomeCommand, instead
        /// of returning to the previous screen.
        /// </summary>
        protected override Task ExecuteBackCommand()
        {
            return NavigationService.Navigate<HomeSubViewModel>();
        }
        
        private Task ExecuteNavigateToVacanciesAsync()
        {
            // VacanciesResultSubViewModel is passed as the Type of the parameter given to the
            // vacancies tab bar.
            var parameter = new VacancyTabsNavigationParameter
            {
                Type = typeof(VacanciesResultSubViewModel)
            };
            
            return NavigationService.Navigate<VacanciesTabBarSubViewModel,VacancyTabsNavigationParameter>(parameter);
            
        }
        
        private Task ExecuteNavigateToHomeAsync()
        {
            return NavigationService.Navigate<HomeSubViewModel>();
        }
    }
}
