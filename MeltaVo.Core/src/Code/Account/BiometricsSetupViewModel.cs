/*
 * Drives a screen that offers biometric unlock, choosing face or fingerprint wording and artwork
 * from the device service. Initialize reads the device capability once, fills the bindable
 * subtitle, button text and illustration, and then hands over to the base initializer. Enabling,
 * declining and closing each write the TouchIDEnabled user setting and then clean-navigate to
 * HomeSubViewModel. The back action also goes there, but writes nothing. The color, scale and
 * position properties are built from three candidates, one from each of the Solneria, Ralrenor and
 * Prinora sets, and are cast to the type the view binds.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using System;
using System.Drawing;
using System.Linq.Expressions;
using System.Threading.Tasks;
using static MvvmCross.ViewModels.MvxNotifyTask;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
using OpcoColors = MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Account
{
    [NeverSecured]
    public class BiometricsSetupViewModel : BaseViewModel
    {
        /// <summary>
        /// Returned by GetAnalyticsComponentName, so analytics events sent from this screen carry
        /// this name.
        /// </summary>
        public static string AnalyticsComponentName => ScreenAnalytics.BiometricsSetup;

        private readonly IUserSettingService _userSettingService;
        private readonly IDeviceInfoService _deviceInfoService;

        /// <summary>
        /// Cached by Initialize and not read again anywhere else in this class.
        /// </summary>
        private bool _doesSupportFaceRecognition;

        #region public Properties

        /// <summary>
        /// Each backing field below is written through its setter so the view is told of the change
        /// by RaisePropertyChanged, which is why Initialize assigns the properties rather than the
        /// fields.
        /// </summary>
        private string _imageResourceIllustration;
        public string ImageResourceIllustration
        {
            get { return _imageResourceIllustration; }
            set
            {
                _imageResourceIllustration = value;
                RaisePropertyChanged(() => ImageResourceIllustration);
            }
        }

        private string _secondImageResourceIllustration;
        public string SecondImageResourceIllustration
        {
            get { return _secondImageResourceIllustration; }
            set
            {
                _secondImageResourceIllustration = value;
                RaisePropertyChanged(() => SecondImageResourceIllustration);
            }
        }

        private string _subtitle;
        public string Subtitle
        {
            get { return _subtitle; }
            set
            {
                _subtitle = value;
                RaisePropertyChanged(() => Subtitle);
            }
        }

        private string _enableButtonText;
        public string EnableButtonText
        {
            get { return _enableButtonText; }
            set
            {
                _enableButtonText = value;
                RaisePropertyChanged(() => EnableButtonText);
            }
        }

        public string Title => TextService.Format(Messages.Messages.biometrics_setup_title, TextType.Title);
        public string DisableButtonText => TextService.Format(Messages.Messages.biometrics_setup_dismiss_button_action, TextType.Action);
        public string ImageResourceClose => "basic_close";
        /// <summary>
        /// Each getter builds a fresh override object and casts it; nothing is cached, so the value
        /// is worked out again on every read.
        /// </summary>
        public Color ImageButtonCloseTintColor => (Color)new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandTertiary, OpcoColors.RalrenorColors.UIGrey60,OpcoColors.PrinoraColors.UIWhite);
        public Color TextTintTextFieldColor => (Color)new OpcoOverrideColor(OpcoColors.SolneriaColors.UIWhite, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.BrandSecondary4);
        public Color TextTintSubtitleTextFieldColor => (Color)new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandSecondary, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.UIWhite);
        public ScaleType ImageScaleType => (ScaleType)new OpcoOverride<ScaleType>(ScaleType.CenterCrop, ScaleType.CenterCrop, ScaleType.None);
        public ImagePosition ImagePosition => (ImagePosition)new OpcoOverride<ImagePosition>(ImagePosition.Bottom, ImagePosition.BottomLeft, ImagePosition.BottomLeft);

        #endregion

        /// <summary>
        /// These are expression-bodied, so every read of these properties creates a new command
        /// instance wrapping the matching private method.
        /// </summary>
        public IMvxAsyncCommand EnableBiometricsCommand => new MvxAsyncCommand(async () => await ExecuteEnableBiometricsCommandAsync());
        public IMvxAsyncCommand DisableBiometricsCommand => new MvxAsyncCommand(async () => await ExecuteDisableBiometricsCommandAsync());
        public IMvxAsyncCommand ClosePageCommand => new MvxAsyncCommand(async () => await ExecuteClosePageCommandAsync());
        public BiometricsSetupViewModel(IUserSettingService userSettingService, IDeviceInfoService deviceInfoService) 
        {
            _userSettingService = userSettingService;
            _deviceInfoService = deviceInfoService;
        }

        public override Color PageBackgroundColor => (Color)new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandQuaternary, OpcoColors.RalrenorColors.UIWhite, OpcoColors.PrinoraColors.BrandPrimary4);

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// The text and image are assigned before base.Initialize is awaited, so they are already
        /// set when the base step runs. Example: a device that reports face recognition gets the
        /// faceid body and activate label and the ic_faceid_tour image. Any other device gets the
        /// fingerprint texts and illFingerprint.
        /// </summary>
        public override async Task Initialize()
        {
            _doesSupportFaceRecognition = _deviceInfoService.DoesSupportFaceRecognition;
            
            if (_doesSupportFaceRecognition)
            {
                Subtitle = TextService.Format(Messages.Messages.biometrics_setup_faceid_body, TextType.Body);
                EnableButtonText = TextService.Format(Messages.Messages.biometrics_setup_faceid_activate_button_action, TextType.Action);
                // The three override slots hold the same name, so every variant shows the same
                // illustration.
                ImageResourceIllustration = (string)new OpcoOverrideString("ic_faceid_tour", "ic_faceid_tour", "ic_faceid_tour");
            }
            else // assumes fingerprint
            {
                Subtitle = TextService.Format(Messages.Messages.biometrics_setup_fingerprint_body, TextType.Body);
                EnableButtonText = TextService.Format(Messages.Messages.biometrics_setup_fingerprint_activate_button_action, TextType.Action);
                ImageResourceIllustration = (string)new OpcoOverrideString("illFingerprint", "illFingerprint", "illFingerprint");
            }

            await base.Initialize();
        }

        #region Commands

        /// <summary>
        /// Back leaves the setting as it was and goes to the home screen through CleanNavigate,
        /// instead of returning to the previous page.
        /// </summary>
        protected override async Task ExecuteBackCommand()
        {
            await NavigationService.CleanNavigate<HomeSubViewModel>();
        }

        private async Task ExecuteEnableBiometricsCommandAsync()
        {
            // Analytics is sent before the setting is stored. The value is written as the string
            // "True" because bool.ToString returns that form.
            SendAnalytics(AnalyticsEvents.event_set_biometric_unlock);
            await _userSettingService.SetAsync(UserSettings.TouchIDEnabled, true.ToString());
            await NavigationService.CleanNavigate<HomeSubViewModel>();
        }

        private async Task ExecuteDisableBiometricsCommandAsync()
        {
            // Stores "False", the same write ExecuteClosePageCommandAsync performs, so declining
            // and closing leave the user in the same state.
            await _userSettingService.SetAsync(UserSettings.TouchIDEnabled, false.ToString());
            await NavigationService.CleanNavigate<HomeSubViewModel>();
        }

        private async Task ExecuteClosePageCommandAsync()
        {
            await _userSettingService.SetAsync(UserSettings.TouchIDEnabled, false.ToString());
            await NavigationService.CleanNavigate<HomeSubViewModel>();
        }

        #endregion
    }
}
