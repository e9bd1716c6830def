/*
 * Shows the video whose address comes from the injected video service, and reports to that service
 * whether it was watched to the end. Both leaving through back and the completion command run
 * ExecuteBackCommand. That method first passes the finished flag to SendCloseVideoData and then
 * closes this screen.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.ViewModels.Go
{
    public class GoVideoViewModel : BaseViewModel
    {
        [MvvmCross.IoC.MvxInject]
        public IGoVideoService GoVideoService { get; set; }

        public const string AnalyticsComponentName = "daldarengovideo";

        public override string ScreenTitle => Text.Get("govideoview.title.message");

        public string GeneralErrorText => Text.Get("service.generalerror.message");

        #region Private Field

        /// <summary>
        /// Stays false unless VideoCompletedCommand runs, so leaving early through back reports an
        /// unfinished video.
        /// </summary>
        private bool _videoFinished;

        #endregion

        #region Public Property

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public string VideoUrl => GoVideoService.VideoUrl;

        #endregion
        protected override async Task ExecuteBackCommand()
        {
            GoVideoService.SendCloseVideoData(_videoFinished);
            await NavigationService.Close(this);
        }

        #region Command

        public IMvxAsyncCommand VideoCompletedCommand => new MvxAsyncCommand(ExecuteVideoCompletedCommand);

        #endregion

        #region Private Method

        private async Task ExecuteVideoCompletedCommand() 
        {
            // Set before ExecuteBackCommand so that SendCloseVideoData receives true.
            _videoFinished = true;
            await ExecuteBackCommand();
        }

        #endregion
    }
}
