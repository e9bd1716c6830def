/*
 * Shows the screen displayed when the signup ends in a rejection. Its texts and colors are
 * read-only properties computed when read, so the view model keeps no state and needs no Prepare.
 * Its one command opens the vacancies tab bar with VacanciesResultSubViewModel as the requested
 * type.
 */
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Core.Messages;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.Styles.Headers;
using MileFen.Core.Resources.Styles.NavigationBars;
using static MileFen.Core.Resources.Styles.NavigationBars.NavigationBarStyles;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.GoSignup
{
    public class RejectedGoSignupViewModel : BaseViewModel
    {
        public static string AnalyticsComponentName => ScreenAnalytics.RejectedGoRegistration;
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        
        public string Title => TextService.Format(Messages.Messages.go_registration_notForYou_title_default, TextType.Title);
        /// <summary>
        /// Each text is formatted again on every read. Body passes CompanyUtils.CompanyName as both
        /// of its format arguments.
        /// </summary>
        public string Body => TextService.Format(Messages.Messages.go_registration_notForYou_body, TextType.Body, CompanyUtils.CompanyName, CompanyUtils.CompanyName);
        public string ButtonVacanciesText => TextService.Format(Messages.Messages.go_registration_notForYou_searchVacancies_action, TextType.Action);
        public string ImageResource => "arrows_chevron_left";
        /// <summary>
        /// A new command object is created every time this property is read.
        /// </summary>
        public IMvxAsyncCommand ButtonVacanciesCommand => new MvxAsyncCommand(ExecuteNextAsync);
        public Color HeaderTextAndButtonTintColor => NavigationBarStyle.TextAndButtonTintColor;
        
        public Color DividerColor => new OpcoOverrideColor(
            NavigationBarStyle.TextAndButtonTintColor,
            RalrenorColors.UIGrey30,
            Color.Empty);
        
        public new Color HeaderBackGrounColor => PageBackgroundColor;
        
        /// <summary>
        /// This is a field rather than a property, so its color is computed once per instance, at
        /// construction.
        /// </summary>
        public Color HeaderEndBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary,
            RalrenorColors.UIWhite, HeaderStyle.BaseHeaderStyle.BackgroundColor);
        
        /// <summary>
        /// Builds the same navigation parameter and target as the vacancies command of
        /// MailingListResultViewModel.
        /// </summary>
        private Task ExecuteNextAsync()
        {
            var parameter = new VacancyTabsNavigationParameter
            {
                Type = typeof(VacanciesResultSubViewModel)
            };
            
            return NavigationService.Navigate<VacanciesTabBarSubViewModel,VacancyTabsNavigationParameter>(parameter);
        }
    }
}
