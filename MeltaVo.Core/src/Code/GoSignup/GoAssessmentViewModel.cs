/*
 * Shows the screen reached when the registration status is Wait. It has a title containing the
 * company name, a body text and a single home action. The home button and the back action share
 * the same target: a clean navigation to HomeSubViewModel with no parameter and no cancellation
 * token.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Styles.Headers;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Messages;
using static MeltaVo.Core.Code.Common.ScreenAnalytics;
using Color = System.Drawing.Color;
using static MeltaVo.Core.Messages.Messages;
using static MeltaVo.Core.Code.Common.Services.Text.TextType;
using System.Threading.Tasks;
using System.Threading;

namespace MeltaVo.Core.Code.GoSignup
{
    [ForceViewModelBackCommand]
    [ParentViewModel(typeof(HomeSubViewModel))]
    public class GoAssessmentViewModel : BaseViewModel
    {
        public static string AnalyticsComponentName => GoAssessment;

        public string ImageResource => "go_vignet";
        public override string ImageResourceBack => "basic_close";

        public string Title => TextService.Format(go_registration_completed_title, TextType.Title, CompanyUtils.CompanyName);

        public string Body => TextService.Format(go_registration_completed_body, TextType.Body);

        public string HomeButtonTitle => TextService.Format(go_registration_completed_home_action, TextType.Action);

        /// <summary>
        /// A new command instance is built each time the property is read.
        /// </summary>
        public IMvxAsyncCommand HomeCommand => new MvxAsyncCommand(NavigateToHome);

        public Color HeaderBackGroundColor => PageBackgroundColor;

        /// <summary>
        /// Unlike the surrounding members, this is a field, so its color is resolved once when the
        /// instance is created rather than on every read.
        /// </summary>
        public Color HeaderEndBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UIWhite, HeaderStyle.BaseHeaderStyle.BackgroundColor);

        public bool ShowHeaderDivider => false;


        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Overrides the base back behaviour so that back and HomeCommand reach the same
        /// destination.
        /// </summary>
        protected override Task ExecuteBackCommand()
        {
            return NavigationService.CleanNavigate<HomeSubViewModel>(null, CancellationToken.None);
        }

        private Task NavigateToHome() => NavigationService.CleanNavigate<HomeSubViewModel>(null, CancellationToken.None);
    }
}
