/*
 * Backs the Go intro screen: it exposes localized title, body and button texts plus three
 * commands, each created on first use and cached in its field. The apply command sends a click
 * analytics key, then asks the user service for the current roles. Only users without the Go role
 * have their registration status fetched, and a status of Wait sends them to the waiting screen.
 * Everyone else goes to the steps screen. The video command sends its own analytics key and opens
 * the video screen, while the iOS variant only sends that key asynchronously and does not
 * navigate.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels.GoJob.GoJobSubViewModels;
using RegistrationStatusEnum = MeltaVo.Core.Code.Go.Common.RegistrationStatusEnum;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.ViewModels.Go
{
    public class GoCardDetailViewModel : BaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Backing fields for the command properties below; each is filled on first read and then
        /// reused, so repeated bindings get the same command instance.
        /// </summary>
        IMvxAsyncCommand executeApplyJobCommand;
        IMvxAsyncCommand executeWatchVideoCommand;
        IMvxAsyncCommand executeWatchVideoCommandIOS;

        #endregion

        #region Private constants

        #region analytics

        /// <summary>
        /// First segment of every analytics key this class builds; each key is four dot-joined
        /// parts: component, control, functionality, action.
        /// </summary>
        public const string AnalyticsComponentName = "goapplyintro";
        const string AnalyticsControlType = "button";
        const string AnalyticsActionType = "click";
        const string AnalyticsFunctionalityVideo = "video";
        const string AnalyticsFunctionalityApply = "apply";

        #endregion

        #endregion

        [MvvmCross.IoC.MvxInject]
        public IGoVideoService GoVideoService { get; set; }

        [MvvmCross.IoC.MvxInjectAttribute]
        public IGoRegistrationService GoRegistrationService { get; set; }

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        #region Override

        public override string ScreenTitle => "Go Card Detail Screen";


        public string TitleText => Text.Get("go.apply.title");
        public string BodyText => Text.Get("go.apply.body");
        public string VideoButtonText => Text.Get("go.apply.video.button");
        public string ApplyJobButtonText => Text.Get("go.apply.start.button");

        #endregion

        #region Public Property

        public IMvxAsyncCommand ApplyJobCommand => executeApplyJobCommand ?? (executeApplyJobCommand = new MvxAsyncCommand(HandleApplyJobCommand));

        public IMvxAsyncCommand WatchVideoCommand => executeWatchVideoCommand ?? (executeWatchVideoCommand = new MvxAsyncCommand(HandleWatchVideoCommand));

        public IMvxAsyncCommand WatchVideoCommandIOS => executeWatchVideoCommandIOS ?? (executeWatchVideoCommandIOS = new MvxAsyncCommand(async () => { await HandleWatchVideoCommandIOS(); }));

        #endregion
        #region Private Methods

        async Task HandleApplyJobCommand()
        {
            // With the constants above this yields "goapplyintro.button.apply.click".
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityApply, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

            // Stays false for users who already hold the Go role, so they skip the status request
            // and always reach the steps screen.
            bool hasOpenGoRegistration = false;
            var userRoles = await UserService.GetCurrentUserRolesAsync();
            if (!userRoles.Contains(UserRole.Go))
            {
                var gostatus = await GoRegistrationService.GetRegistrationStatusAsync();
                // A null status counts as no open registration; only the Wait status routes to the
                // waiting screen.
                hasOpenGoRegistration = gostatus != null && gostatus.Status == RegistrationStatusEnum.Wait;
            }

            if (hasOpenGoRegistration)
            {
                await NavigationService.CleanNavigate<GoWaitingSubViewModel>();
                // The early return keeps the steps screen from also being opened after the waiting
                // screen.
                return;
            }

            await NavigationService.Navigate<GoStepsViewModel>();
        }

        async Task HandleWatchVideoCommand()
        {
            // Yields "goapplyintro.button.video.click"; the iOS handler below builds the same key.
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityVideo, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

            await NavigationService.Navigate<GoVideoViewModel>();
        }

        /// <summary>
        /// Shares the video analytics key with HandleWatchVideoCommand, but awaits SendAsync
        /// instead of calling Send and performs no navigation.
        /// </summary>
        private Task HandleWatchVideoCommandIOS()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityVideo, AnalyticsActionType);
            return this.AnalyticsService.SendAsync(analyticsKey);
        }

        #endregion
    }
}
