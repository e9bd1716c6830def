/*
 * Exposes the go video URLs, read live from the injected environment service on each access, and
 * reports to analytics when a video is closed. MvvmCross fills both dependencies through MvxInject
 * property injection, so they stay null until the container sets them.
 */
namespace MeltaVo.Core.Services.Impl
{
    using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
    using MeltaVo.Core.Code.Common.Services.Environment;
    using MvvmCross.IoC;

    public class GoVideoService : IGoVideoService
    {
        #region AnalyticsConstants
        public const string AnalyticsComponentName = "govideoservice";
        private const string AnalyticsControlType = "button";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalityVideo = "closevideo";
        private const string AnalyticsFinished = "finished";
        private const string AnalyticsNotFinished = "notfinished";
        #endregion

        [MvxInject]
        public IEnvironmentService EnvironmentService { get; set; }

        [MvxInject]
        public IAnalyticsService AnalyticsService { get; set; }

        public string VideoUrl
        {
            get
            {
                return EnvironmentService.GoVideoUrl;
            }
        }

        public string YoutubeVideoUrl
        {
            get
            {
                return EnvironmentService.GoVideoYoutubeUrl;
            }
        }

        public void SendCloseVideoData(bool videoFinished)
        {
            // Joins five parts with dots; for example, true gives
            // govideoservice.button.closevideo.click.finished, and false gives the same key ending
            // in notfinished.
            var analyticsKey = string.Join(".", new string[] { AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityVideo, AnalyticsActionType, videoFinished ? AnalyticsFinished : AnalyticsNotFinished });
            AnalyticsService.Send(analyticsKey, null);
        }
    }
}
