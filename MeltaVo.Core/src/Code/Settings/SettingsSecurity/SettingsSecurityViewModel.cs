/*
 * Backs the security settings screen, which holds a link to change the PIN and a biometric unlock
 * toggle. Initialize picks the face or touch label from device info, asks the fingerprint plugin
 * whether biometrics are available, and loads the stored toggle state. Setting the toggle persists
 * its value as text under TouchIDEnabled. The switch command only sends analytics.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Account;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using System.Collections.Generic;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Services;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Settings.SettingsSecurity
{
    public class SettingsSecurityViewModel : BaseViewModel
    {
        public static string AnalyticsComponentName => ScreenAnalytics.SettingsSecurity;

        private readonly IUserSettingService _userSettingService;
        private readonly IDeviceInfoService _deviceInfoService;
        private string _biometricsTitleText;
        private bool _biometricsSupported;
        private bool _biometricsToggleSwitchOn;

        public string ImageResourceChangePinLeft => "security_lock";
        public string ImageResourceChangePinRight => "arrows_chevron_right";

        public string ScreenTitle => TextService.Format(Messages.Messages.settingssecurity_screentitle_title, Code.Common.Services.Text.TextType.Title);
        public string SecurityTitle => TextService.Format(Messages.Messages.settingssecurity_security_title, Code.Common.Services.Text.TextType.Title);
        public string FaceIDText => TextService.Format(Messages.Messages.settingssecurity_security_faceid_action, Code.Common.Services.Text.TextType.Action);
        public string TouchIDText => TextService.Format(Messages.Messages.settingssecurity_security_touchid_action, Code.Common.Services.Text.TextType.Action);
        public string ChangePincodeText => TextService.Format(Messages.Messages.settingssecurity_security_pincode_label, Code.Common.Services.Text.TextType.Label);

        public System.Drawing.Color ListItemColor => ColorSets.BrandColor;

        /// <summary>
        /// Each tint is built from three palette colours through OpcoOverrideColor and converted to
        /// System.Drawing.Color when the property is read.
        /// </summary>
        public System.Drawing.Color LeftIconTintColor => new OpcoOverrideColor(
            ColorSets.BrandColor,
            ColorSets.BrandColor,
            PrinoraColors.BrandPrimary4Shade20);

        public System.Drawing.Color ListItemTextTintColor => new OpcoOverrideColor(
            ColorSets.BrandColor,
            RalrenorColors.UIGrey60,
            PrinoraColors.Grey80);

        public System.Drawing.Color DividerColor => new OpcoOverrideColor(
            SolneriaColors.UIGrey20,
            RalrenorColors.UIGrey30,
            PrinoraColors.Grey30);

        /// <summary>
        /// Both command properties build a new command on every read.
        /// </summary>
        public IMvxAsyncCommand ChangePincodeCommand => new MvxAsyncCommand(ExecuteNavigateToChangePincodeCommandAsync);
        public IMvxAsyncCommand BiometricsSwitchClickCommand => new MvxAsyncCommand(ExecuteBiometricsSwitchClickCommandAsync);

        public string BiometricsTitleText
        {
            get => _biometricsTitleText;
            set
            {
                _biometricsTitleText = value;
                RaisePropertyChanged(() => BiometricsTitleText);
            }
        }

        public bool BiometricsSupported
        {
            get => _biometricsSupported;
            set
            {
                _biometricsSupported = value;
                RaisePropertyChanged(() => BiometricsSupported);
            }
        }

        public bool BiometricsToggleSwitchOn
        {
            get => _biometricsToggleSwitchOn;
            set
            {
                _biometricsToggleSwitchOn = value;
                // The write is not awaited, so the setter returns before the value is saved. Text
                // is stored through bool.ToString, which gives "True" or "False".
                _userSettingService.SetAsync(UserSettings.TouchIDEnabled, _biometricsToggleSwitchOn.ToString());
                RaisePropertyChanged(() => BiometricsToggleSwitchOn);
            }
        }

        public SettingsSecurityViewModel(IUserSettingService userSettingService, IDeviceInfoService deviceInfoService)
        {
            _userSettingService = userSettingService;
            _deviceInfoService = deviceInfoService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override async Task Initialize()
        {
            await base.Initialize();

            // The label depends only on face recognition support, so any device without it gets
            // the touch text.
            BiometricsTitleText = _deviceInfoService.DoesSupportFaceRecognition ? FaceIDText : TouchIDText;
            BiometricsSupported = await Plugin.Fingerprint.CrossFingerprint.Current.IsAvailableAsync();
            // Assigning through the setter saves the value that was just loaded back to settings
            // straight away.
            BiometricsToggleSwitchOn = await _userSettingService.GetSettingForTouchId();
        }

        private async Task ExecuteNavigateToChangePincodeCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_reset_pin);
            // The PIN change reuses password verification in SetPin mode.
            await NavigationService.Navigate<PasswordVerificationViewModel, PasswordVerificationType>(
                PasswordVerificationType.SetPin);
        }
        
        private Task ExecuteBiometricsSwitchClickCommandAsync()
        {
            // Analytics are sent only when the toggle reads on at the time the command runs. The
            // event records face ID or fingerprint according to device support.
            if (BiometricsToggleSwitchOn)
            {
                var supportsFaceRecognition = _deviceInfoService.DoesSupportFaceRecognition;
                var eventProperties = new Dictionary<string, object>
                {
                    { AnalyticsEvents.parameter_toggle_name, supportsFaceRecognition ? AnalyticsEvents.value_toggle_name_faceid : AnalyticsEvents.value_toggle_name_fingerprint }
                };
                SendAnalytics(AnalyticsEvents.event_reset_biometric_unlock, eventProperties);
            }
            return Task.CompletedTask;
        }
    }
}
