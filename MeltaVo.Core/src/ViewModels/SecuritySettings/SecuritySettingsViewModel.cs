/*
 * Builds the security settings list and reports switch toggles to analytics. Prepare picks the
 * label for the biometric switch based on whether the device supports face recognition. It must
 * run before LoadDataAsync, because GenerateItems reads that label. LoadDataAsync flags anonymous
 * users and checks whether fingerprint is available, reading the stored switch value only when it
 * is. It passes that value to GenerateItems, which refills SecurityItems in place and then raises
 * OnDataLoaded. The fingerprint switch command records analytics, stores the new value under
 * UserSettings.TouchIDEnabled and re-raises SecurityItems.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MeltaVo.Core.Code.Common.Services;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Model.AppSettings;
using MeltaVo.Core.Services;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.ViewModels.SecuritySettings
{
    [AllowedUserRole(UserRole.All)]
    public class SecuritySettingsViewModel : BaseViewModel
    {
        public const string AnalyticsComponentName = "securitysettings";
        private const string AnalyticsControlTypeSwitch = "switch";
        private const string AnalyticsControlTypeItem = "item";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalitySwitchOn = "switchon";
        private const string AnalyticsFunctionalitySwitchOff = "switchoff";
        private const string AnalyticsFunctionalityChangePin = "changepin";
        private const string AnalyticsFunctionalitySupportsFaceId = "supportsfaceid";
        /// <summary>
        /// Set in Prepare; it decides both the switch label and whether the fingerprint analytics
        /// key gets the face suffix.
        /// </summary>
        private bool supportsFaceId;

        /// <summary>
        /// Raised at the end of GenerateItems in every case, including for anonymous users.
        /// SecurityItems is filled in place without a property change, so listeners rely on this
        /// event.
        /// </summary>
        public event EventHandler OnDataLoaded;

        public string PrivacyTitle => Text.Get("settings.security.privacy.title");
        public string SecurityTitle => Text.Get("settings.security.security.title");
        public string ChangePincodeText => Text.Get("navigation.security.pincode.message");

        public string FingerPrintAuthenticationEnableText => Text.Get("touchid.settings.category.touchid");
        public string FaceIdAuthenticationEnableText => Text.Get("faceid.settings.category.faceid");

        /// <summary>
        /// Filled by Prepare with either the face or the fingerprint label; it is null until then.
        /// </summary>
        public string AlternativeAuthenticationTypeEnableText {get;set;}

        [MvxInject]
        public INavigationCommandFactory NavigationCommandFactory { get; set; }

        [MvxInject]
        public IUserSettingService UserSettingService { get; set; }

        public override string ScreenTitle => Text.Get("settings.main.security");
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override void Prepare()
        {
            base.Prepare();
            supportsFaceId = DeviceInfoService.DoesSupportFaceRecognition;
            if (supportsFaceId) {
                AlternativeAuthenticationTypeEnableText = FaceIdAuthenticationEnableText;
            } else {
                AlternativeAuthenticationTypeEnableText = FingerPrintAuthenticationEnableText;
            }
        }

        #region private fields
        private List<AllAppSettingItem> mPrivacyItems = new List<AllAppSettingItem>();
        private List<AllAppSettingItem> mSecurityItems = new List<AllAppSettingItem>();
        private bool isAnonymous = false;
        private bool mTouchIDSupported = false;
        private MvxCommand<bool> mScreenshotSwitchClicked;
        private MvxCommand<bool> mFingerprintSwitchClicked;
        #endregion

        #region properties
        public List<AllAppSettingItem> PrivacyItems
        {
            get => mPrivacyItems;
            private set
            {
                mPrivacyItems = value;
                RaisePropertyChanged(() => PrivacyItems);
            }
        }

        public List<AllAppSettingItem> SecurityItems
        {
            get => mSecurityItems;
            set
            {
                mSecurityItems = value;
                RaisePropertyChanged(() => SecurityItems);
            }
        }

        public bool TouchIDSupported
        {
            get => mTouchIDSupported;
            set
            {
                mTouchIDSupported = value;
                RaisePropertyChanged(() => TouchIDSupported);
            }
        }
        #endregion
        public async Task LoadDataAsync()
        {
            // Any role equal to Anonymous sets IsAnonymous, and the loop stops at the first match.
            // Nothing here resets the flag to false, so a value set earlier stays.
            var userRoles = await UserService.GetCurrentUserRolesAsync();
            foreach (var role in userRoles)
            {
                if (role == UserRole.Anonymous)
                {
                    IsAnonymous = true;
                    break;
                }
            }
            bool currentSetting = false;
            // Writes the field directly, so no change notification for TouchIDSupported is raised
            // here.
            mTouchIDSupported = false;
            if (await CheckFingerPrintAvailable())
            {
                mTouchIDSupported = true;
                // When fingerprint is not available, the switch value stays false and no stored
                // setting is read.
                currentSetting = await UserSettingService.GetSettingForTouchId();
            }

            GenerateItems(currentSetting);
        }
        public bool IsAnonymous
        {
            get => isAnonymous;
            set
            {
                isAnonymous = value;
                RaisePropertyChanged(() => IsAnonymous);
            }
        }

        
        
        #region private methods

        void GenerateItems(bool currentSetting)
        {
            // For anonymous users the list is neither cleared nor refilled, so it keeps whatever
            // it held before; on the first load that is empty.
            if (!IsAnonymous)
            {
                // Clearing first stops a repeated LoadDataAsync from adding duplicate items.
                mSecurityItems.Clear();

                if (mTouchIDSupported)
                {
                    // The switch starts in the stored on/off state, and toggling it runs
                    // FingerprintSwitchClickedCommand with the new bool.
                    mSecurityItems.Add(new AllAppSettingItem(
                        AlternativeAuthenticationTypeEnableText, mTouchIDSupported, currentSetting, null, FingerprintSwitchClickedCommand, null, null, null, AppSettingItemType.Switch));
                }
                
                // Added for every non-anonymous user after the optional switch, so it sits at
                // index 1 when the switch is shown and at index 0 otherwise.
                mSecurityItems.Add(new AllAppSettingItem(
                    ChangePincodeText, true, false, navigateCommand: NavigationCommandFactory.Create(AppScreen.ChangePincode, AnalyticsComponentName)));
            }

            RaiseOnDataLoaded();
        }

        #endregion

        #region public methods
        /// <summary>
        /// Each command is created on first read and then cached, so bindings always get the same
        /// instance.
        /// </summary>
        public IMvxCommand ScreenshotSwitchClickedCommand => mScreenshotSwitchClicked ?? (mScreenshotSwitchClicked = new MvxCommand<bool>(ScreenshotSwitchClicked));
        public IMvxCommand FingerprintSwitchClickedCommand => mFingerprintSwitchClicked ?? (mFingerprintSwitchClicked = new MvxCommand<bool>(FingerprintSwitchClicked));
        #endregion

        #region Event Handlers

        void RaiseOnDataLoaded()
        {
            OnDataLoaded?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region action methods
        #region handling of switch events
        public string ScreenShotSubtitleText => Text.Get("screenshots.label.message");
        public string ScreenShotTitleText => Text.Get("screenshots.title.message");
        
        void ScreenshotSwitchClicked(bool itemOn)
        {
            // Joins the parts with dots, for example
            // securitysettings.switch.switchoff.click.screenshot when the switch is turned off.
            // Only analytics are sent; no setting is saved.
            var analyticsString = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSwitch, itemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff, AnalyticsActionType, "screenshot");
            AnalyticsService.Send(analyticsString);
        }
        void FingerprintSwitchClicked(bool itemOn)
        {
            // Turning the switch on gives, for example,
            // securitysettings.switch.switchon.click.fingerprint, with .supportsfaceid appended on
            // devices that support face recognition.
            var analyticsString = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSwitch, itemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff, AnalyticsActionType, "fingerprint");
            if (supportsFaceId) {
                analyticsString += ".supportsfaceid";
            }
            AnalyticsService.Send(analyticsString);

            // bool.ToString stores the value as True or False.
            SaveToDatabase(UserSettings.TouchIDEnabled, itemOn.ToString());
            RaisePropertyChanged(() => SecurityItems);
        }

        void SaveToDatabase(UserSettings setting, string value)
        {
            // The returned task is not awaited, so the handler carries on before the save
            // finishes.
            UserSettingService.SetAsync(setting, value);
        }
        #endregion

        #endregion
    }
}
