/*
 * Drives the camera tab of the selfie verification flow. Each time the tab appears, it shows the
 * description box, the camera and the shutter button. The take-photo command hides the camera and
 * the button, then awaits the inherited TakePhoto. When the view reports the saved file's path
 * through PhotoTakenCommand, the path goes into the static SelfiePhotoFilePath on
 * SelfieVerificationTabBarViewModel, analytics step 3.3 is sent, and a next-step navigation
 * message is published. If no camera is found, the flow logs, shows a general error toast, clears
 * the loader and closes the parent.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using Color = System.Drawing.Color;
using OpcoColors = MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs
{
    public class SelfieVerificationCameraViewModel : BaseTabPhotoViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;

        private bool _isCameraVisible;
        private bool _takePhotoButtonVisible;
        private bool _isDescriptionBoxHidden;
        
        public static string AnalyticsComponentName => ScreenAnalytics.SelfieVerificationCamera;
        public bool IsAlternative => true;
        public string BodyText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selfie_camera_tip, TextType.Action);

        public TextAlignment TextAlignmentBodyText => TextAlignment.Topleft;
        /// <summary>
        /// OpcoOverrideColor holds one colour for each of three variants and is converted to Color
        /// implicitly when the property is read.
        /// </summary>
        public Color TextTintTextFieldColor => new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandTertiary,
          OpcoColors.RalrenorColors.UIWhite,
          OpcoColors.PrinoraColors.UIWhite);

        public bool IsCameraVisible
        {
            get => _isCameraVisible;
            set => SetProperty(ref _isCameraVisible, value);
        }

        public bool TakePhotoButtonVisible
        {
            get => _takePhotoButtonVisible;
            set => SetProperty(ref _takePhotoButtonVisible, value);
        }

        public bool IsDescriptionBoxHidden
        {
            get => _isDescriptionBoxHidden;
            set => SetProperty(ref _isDescriptionBoxHidden, value);
        }

        public string ImageResourceTakePhoto => "camera_shutter";
        public override Color PageBackgroundColor => new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandSecondary,
            OpcoColors.RalrenorColors.UIGrey60,
            OpcoColors.PrinoraColors.Grey50);
        
        public IMvxAsyncCommand HideDescriptionBoxCommand => new MvxAsyncCommand(ExecuteHideDescriptionCommand);
        public IMvxAsyncCommand TakePhotoCommand => new MvxAsyncCommand(ExecuteTakePhotoCommandAsync);
        public IMvxAsyncCommand<string> PhotoTakenCommand => new MvxAsyncCommand<string>(ExecutePhotoTakenCommandAsync);
        
        public SelfieVerificationCameraViewModel(IMvxMessenger mvxMessenger)
        {
            _mvxMessenger = mvxMessenger;
            // Sets the inherited FileName to selfie.png when the view model is built, before any
            // command can run.
            FileName = "selfie.png";
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Resets IsDescriptionBoxHidden to false on every appearance, so a box hidden earlier
        /// through HideDescriptionBoxCommand is shown again when the user returns to the tab.
        /// </summary>
        public override async void TabAppeared()
        {
            base.TabAppeared();

            IsDescriptionBoxHidden = false;
            await MakeCameraVisible();
        }

        /// <summary>
        /// All the work here is synchronous, and it returns a completed task only so the caller can
        /// await it.
        /// </summary>
        private Task MakeCameraVisible()
        {
            IsCameraVisible = true;
            TakePhotoButtonVisible = true;
            return Task.CompletedTask;
        }

        private Task ExecuteHideDescriptionCommand()
        {
            IsDescriptionBoxHidden = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The camera and the shutter button are hidden before TakePhoto is awaited, so the button
        /// cannot be pressed again during the capture. In the code shown, they become visible again
        /// only when TabAppeared runs.
        /// </summary>
        private async Task ExecuteTakePhotoCommandAsync()
        {
            IsCameraVisible = false;
            TakePhotoButtonVisible = false;
            await TakePhoto();
        }

        /// <summary>
        /// Takes the path as given from the view, with no check for null or empty, and stores it
        /// unchanged.
        /// </summary>
        private Task ExecutePhotoTakenCommandAsync(string filePath)
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "3.3", AnalyticsEvents.value_step_flow_name_selfie_verification);
            
            // The path is kept in a static property, so it outlives this view model and is shared
            // by every instance of the tab bar view model.
            SelfieVerificationTabBarViewModel.SelfiePhotoFilePath = filePath;
            
            var onlineOnboardingTabNavigationMessage = new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep
            };
            // The message carries this view model as its sender and asks the tab host to move to
            // the next step.
            _mvxMessenger.Publish(onlineOnboardingTabNavigationMessage);

            // The loader is cleared only after the navigation message has been published.
            ShowBlockingLoader = false;
            
            return Task.CompletedTask;
        }

        public override async Task ExecuteCameraNotFoundCommandAsync()
        {
            LogTrace.TaggedTrace(GetType().Name, $"Camera not found so abort flow");

            // The toast is reported under the overview screen's analytics name, not under this
            // tab's name.
            await AppToastService.ShowToastForGeneralError(OnlineOnboardingOverviewViewModel.AnalyticsComponentName, nameof(ExecuteCameraNotFoundCommandAsync));
            ShowBlockingLoader = false;

            // Passing false to PublishCloseParent closes the parent flow after the toast and the
            // loader reset.
            await PublishCloseParent(false);
        }
    }
}
