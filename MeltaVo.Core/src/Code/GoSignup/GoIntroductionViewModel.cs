/*
 * Entry screen of the signup flow, with a background still, a title and body containing the
 * company name, and two actions. The play action logs analytics as step 0 and opens
 * GoMovieViewModel. The register action logs step 1, then starts an asynchronous
 * registration-status lookup wrapped in LoaderTask so a bound view can observe its progress. A
 * Wait status routes to GoAssessmentViewModel and any other status to GoExplanationViewModel.
 */
using MileFen.Core.Enums;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Messages;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using static MeltaVo.Core.Messages.Messages;
using static MeltaVo.Core.Code.Common.Services.Text.TextType;
using static MeltaVo.Core.Code.Common.ScreenAnalytics;

namespace MeltaVo.Core.Code.GoSignup
{
    public class GoIntroductionViewModel : BaseViewModel
    {
        private readonly IGoRegistrationService _goRegistrationService;

        private MvxNotifyTask _loaderTask;

        public static string AnalyticsComponentName => GoRegistrationIntroduction;

        public ScaleType ScaleType => ScaleType.AspectFill;

        public string BackgroundImageResource => "go_video_still";
        public string LeftImageResource => "arrows_chevron_left";

        public string Title => TextService.Format(go_registration_start_title, TextType.Title, CompanyUtils.CompanyName);

        public string Body => TextService.Format(go_registration_start_body, TextType.Body, CompanyUtils.CompanyName);

        public string ButtonTextPlay => TextService.Format(go_registration_start_playMovie_action, TextType.Action);
        public string ButtonTextNext => TextService.Format(go_registration_start_register_action, TextType.Action);

        public bool ShowMovieButton => new OpcoOverride<bool>(true, false, true);
        public bool IsAlternative => true;
        public bool HideDivider => true;
        public Color HeaderColor => Color.Transparent;

        public Color HeaderTintButtonColor => new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, SolneriaColors.UIWhite);
        public Color TextTintColor => new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, SolneriaColors.UIWhite);

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        public IMvxAsyncCommand PlayMovieCommand => new MvxAsyncCommand(ExecutePlayMovieAsync);
        /// <summary>
        /// Unlike PlayMovieCommand, this one is built through MvxUtils.CreateAsyncCommand around a
        /// synchronous method; the real work runs inside the task assigned to LoaderTask.
        /// </summary>
        public IMvxAsyncCommand NextCommand => MvxUtils.CreateAsyncCommand(ExecuteNextAsync);

        public GoIntroductionViewModel(IGoRegistrationService goRegistrationService)
        {
            _goRegistrationService = goRegistrationService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Despite its name this method is synchronous: it returns as soon as LoaderTask is
        /// assigned, without awaiting the status lookup or the navigation.
        /// </summary>
        private void ExecuteNextAsync()
        {
            SendAnalytics(AnalyticsEvents.event_go_apply_tap_register_button, new Dictionary<string, object>(){
                { AnalyticsEvents.parameter_step_number, 1.ToString() },
                { AnalyticsEvents.parameter_step_name, AnalyticsComponentName },});
            // Assigning LoaderTask raises a property change so a bound view can follow the running
            // task. MvxNotifyTask records an exception from the lambda on the task object instead
            // of throwing it to this method.
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                var result = await _goRegistrationService.GetRegistrationStatusAsync();
                // Only Wait is singled out; any other status value, whatever it is, falls through
                // to the explanation screen.
                switch (result.Status)
                {
                    case RegistrationStatusEnum.Wait:
                        await NavigationService.Navigate<GoAssessmentViewModel>();
                        break;
                    default:
                        await NavigationService.Navigate<GoExplanationViewModel>();
                        break;
                }
            });
        }

        private Task ExecutePlayMovieAsync()
        {
            SendAnalytics(AnalyticsEvents.event_go_apply_tap_watch_video, new Dictionary<string, object>(){
                { AnalyticsEvents.parameter_step_number, 0.ToString() },
                { AnalyticsEvents.parameter_step_name, AnalyticsComponentName },});
            // Logged as step 0, before the register action's step 1, so the video counts as the
            // step preceding registration.
            return NavigationService.Navigate<GoMovieViewModel>();
        }

       
    }
}
