/*
 * Plays the signup video. Initialize copies the video URL from the environment service before base
 * initialization, and both the completion and the failure commands end by running the back
 * command. On a media failure, a general-error toast tagged with the introduction screen's
 * analytics name is shown first, and then the screen goes back.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Text;
using System.Threading.Tasks;
using static MeltaVo.Core.Code.Common.ScreenAnalytics;
using static MeltaVo.Core.Code.Common.Services.Text.TextType;

namespace MeltaVo.Core.Code.GoSignup
{
    public class GoMovieViewModel : BaseViewModel
    {
        private readonly IEnvironmentService _environmentService;

        private string _videoUrl;
        public string VideoUrl
        {
            get => _videoUrl;
            set => SetProperty(ref _videoUrl, value);
        }

        /// <summary>
        /// The bool argument is passed through but not used, so the screen goes back whether or not
        /// the view reports the video as completed.
        /// </summary>
        public IMvxAsyncCommand<bool> IsMovieFinishedCommand => new MvxAsyncCommand<bool>(c => ExecuteVideoCompletedCommand(c));
        public IMvxAsyncCommand OnMediaFailedCommand => new MvxAsyncCommand(ExecuteMediaFailed);

        public GoMovieViewModel(IEnvironmentService environmentService)
        {
            _environmentService = environmentService;
        }

        public override Task Initialize()
        {
            VideoUrl = _environmentService.GoVideoUrl;
            return base.Initialize();
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Only delegates to the base back behaviour, which both completion paths reach.
        /// </summary>
        protected override Task ExecuteBackCommand()
        {
            return base.ExecuteBackCommand();
        }

        private async Task ExecuteVideoCompletedCommand(bool isCompleted)
        {
            await ExecuteBackCommand();
        }

        private async Task ExecuteMediaFailed()
        {
            await AppToastService.ShowToastForGeneralError(GoIntroductionViewModel.AnalyticsComponentName, nameof(ExecuteMediaFailed));
            await ExecuteBackCommand();
        }

        /// <summary>
        /// Set once from VideogoRegistration; GetAnalyticsComponentName returns this field.
        /// </summary>
        public static string AnalyticsComponentName = VideogoRegistration;
    }
}
