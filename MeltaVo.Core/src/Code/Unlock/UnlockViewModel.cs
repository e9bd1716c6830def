/*
 * Drives an unlock screen where the user enters a PIN or passes a fingerprint or face check, and
 * closes itself once login succeeds. Initialize builds the title, the biometric button text and
 * its visibility; ViewAppeared and Initialize share a flag so the automatic biometric prompt
 * starts once both have happened, whichever finishes last. A finished PIN goes to
 * IUserService.LoginAsync, and the returned status decides between closing, showing the error
 * state, or opening password verification. The biometric path keeps one CancellationTokenSource at
 * a time and passes the result to CreateLoaderTask. The navigation parameter can suppress the
 * automatic prompt and field focus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MeltaVo.Core.Services;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Account;
using MeltaVo.Core.Code.Settings;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MileFen.Core.Enums;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Common.Models;
using MeltaVo.Core.Code.Common.Services.Text;

using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
using OpcoColors = MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Unlock
{
    public class UnlockViewModel : BaseViewModel, IMvxViewModel<UnlockViewModelNavigationParameter>
    {
        public static string AnalyticsComponentName => ScreenAnalytics.Unlock;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        readonly IUserService _userService;
        readonly IUserProfileService _userProfileService;
        readonly IDeviceInfoService _deviceInfoService;
        readonly IUserSettingService _userSettingService;

        /// <summary>
        /// These three texts are rebuilt through TextService on every read, not cached, so each
        /// assignment to SubtitleText takes the current formatted message.
        /// </summary>
        string _subtitleNormalText => TextService.Format(Messages.Messages.pincode_login_label_message, TextType.Body);
        string _subtitleErrorText => TextService.Format(Messages.Messages.pincode_login_invalid_first, TextType.Body);
        string _subtitleRetryText => TextService.Format(Messages.Messages.pincode_login_invalid_second, TextType.Body);

        /// <summary>
        /// Each OpcoOverrideColor takes one value per operator palette and is assigned to Color
        /// here; the normal and error variants are swapped into SubtitleColor as the PIN state
        /// changes.
        /// </summary>
        readonly Color _subtitleNormalColor = new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandPrimary, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.UIWhite);
        readonly Color _subtitleErrorColor = new OpcoOverrideColor(OpcoColors.SolneriaColors.UINegative, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.UINegative);

        public override Color PageBackgroundColor => new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandSecondary, OpcoColors.RalrenorColors.UIGrey10, OpcoColors.PrinoraColors.BrandPrimary1);
        public Color DotFilledColor => new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandPrimary, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.BrandPrimary1);
        public Color DotEmptyColor => new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandSecondary, OpcoColors.RalrenorColors.UIGrey30, OpcoColors.PrinoraColors.BrandPrimary1Shade20);
        public Color TextTintTextFieldColor => new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandTertiary, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.BrandSecondary1);
        public MileFen.Core.Colors.RgnGradientColor GradientContainerColor => new OpcoOverrideGradientColor(
          new MileFen.Core.Colors.RgnGradientColor(Color.Empty, Color.Empty, 180),
          OpcoColors.RalrenorColors.BrandPrimaryGradient2,
          new MileFen.Core.Colors.RgnGradientColor(Color.Empty, Color.Empty, 180));
        public string SetNewPinButtonText => TextService.Format(Messages.Messages.pincode_login_reset_action, TextType.Action);

        public int ErrorStateDuration => 1000;
        public int CurveHeight => 20;
        /// <summary>
        /// Only the second of the three palette values is true, so only that palette draws the
        /// curve whose height is CurveHeight.
        /// </summary>
        public bool HasCurve => new OpcoOverrideBool(false, true, false);

        /// <summary>
        /// When true, Initialize does not request focus on the PIN field and neither Initialize nor
        /// ViewAppeared starts the biometric prompt on its own; the button still starts it through
        /// FingerprintCommand.
        /// </summary>
        public bool DontTriggerFocusOrFingerprint { get; set; }

        /// <summary>
        /// Holds the MvxNotifyTask of the current PIN login or biometric follow-up;
        /// ExecutePincodeCompleteAync sets it back to null as soon as LoginAsync returns.
        /// </summary>
        MvxNotifyTask _loaderTask;
        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        /// <summary>
        /// Set after the first rejected PIN and never cleared in this class, so from then on every
        /// time Pincode becomes empty the retry subtitle is shown.
        /// </summary>
        bool _pincodeWasInvalid;
        CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Records that ViewAppeared ran while InitializeTask was still missing or unfinished, so
        /// Initialize knows it must start the prompt itself at its end.
        /// </summary>
        bool _viewAppearedHappendBeforeInitializeCompleted;

        /// <summary>
        /// The subtitle starts in its normal text and color; Initialize later fills in the title
        /// and the button state.
        /// </summary>
        public UnlockViewModel(IUserService userService, IUserProfileService userProfileService, IDeviceInfoService deviceInfoService, IUserSettingService userSettingService)
        {
            _userService = userService;
            _userProfileService = userProfileService;
            _deviceInfoService = deviceInfoService;
            _userSettingService = userSettingService;

            SubtitleText = _subtitleNormalText;
            SubtitleColor = _subtitleNormalColor;
        }

        /// <summary>
        /// MvvmCross calls this with the navigation parameter before Initialize, so
        /// DontTriggerFocusOrFingerprint is already set when Initialize reads it.
        /// </summary>
        public void Prepare(UnlockViewModelNavigationParameter navigationParameter)
        {
            OnSetNavigationParameter(navigationParameter);
        }

        public async override Task Initialize()
        {
            await base.Initialize();

            // init title
            var userProfile = await _userProfileService.CurrentUserProfileAsync();
            // With no current profile userName stays null and is passed to the title format as it
            // is.
            string userName = userProfile?.GetDisplayName(true);
            TitleText = TextService.Format(Messages.Messages.pincode_login_title_label_message, TextType.Title, userName);

            // init button's text
            FingerprintButtonText = TextService.Format(_deviceInfoService.DoesSupportFaceRecognition ? Messages.Messages.pincode_login_faceid_button : Messages.Messages.pincode_login_fingerprint_button, TextType.Action);

            // init button's visibility
            bool deviceSupportsFingerprint = await CrossFingerprint.Current.IsAvailableAsync(false);
            bool userHasFingerprintEnabled = await _userSettingService.GetSettingForTouchId();
            ShowFingerprintButton = deviceSupportsFingerprint & userHasFingerprintEnabled;

            // init focus toggles
            RequestPincodeFieldFocus = !ShowFingerprintButton && !DontTriggerFocusOrFingerprint;

            // The flag is cleared before the prompt is awaited, so the deferred prompt runs once
            // and a later ViewAppeared takes the normal branch.
            if (_viewAppearedHappendBeforeInitializeCompleted)
            {
                _viewAppearedHappendBeforeInitializeCompleted = false;
                if (ShowFingerprintButton && !DontTriggerFocusOrFingerprint)
                {
                    await DoFingerprintOrFaceIdAuthenticationAsync(triggeredWithButton: false);
                }
            }
        }

        /// <summary>
        /// If initialization has finished, the prompt starts at once; otherwise only the flag is
        /// set and Initialize starts the prompt when it completes.
        /// </summary>
        public async override void ViewAppeared()
        {
            base.ViewAppeared();

            if (InitializeTask?.IsCompleted == true)
            {
                if (ShowFingerprintButton && !DontTriggerFocusOrFingerprint)
                {
                    await DoFingerprintOrFaceIdAuthenticationAsync(triggeredWithButton: false);
                }
            }
            else
            {
                _viewAppearedHappendBeforeInitializeCompleted = true;
            }
        }

        /// <summary>
        /// The token source is disposed and dropped only when the view is finishing, not when it is
        /// merely being torn down.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            if (viewFinishing)
            {
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Only the title and subtitle are kept in the bundle; ReloadFromBundle reads them back
        /// under the same property names.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(TitleText), TitleText);
            SaveStateToBundle(bundle, nameof(SubtitleText), SubtitleText);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            TitleText = ReloadFromBundle(state, nameof(TitleText), TitleText);
            SubtitleText = ReloadFromBundle(state, nameof(SubtitleText), SubtitleText);
        }

        /// <summary>
        /// Gives an already created instance a new parameter through the same path as Prepare.
        /// </summary>
        public void UpdateNavigationParameter(UnlockViewModelNavigationParameter navigationParameter)
        {
            OnSetNavigationParameter(navigationParameter);
        }

        void OnSetNavigationParameter(UnlockViewModelNavigationParameter navigationParameter)
        {
            // A null parameter gives false, leaving the automatic focus and prompt enabled.
            DontTriggerFocusOrFingerprint = navigationParameter?.DontTriggerFocusOrFingerprint == true;
        }

        #region ViewModel properties

        string _pincode = "";
        /// <summary>
        /// The change is always raised, even when the value is the same; clearing the field after a
        /// rejected PIN switches the subtitle to the retry text in the normal color.
        /// </summary>
        public string Pincode
        {
            get => _pincode;
            set
            {
                _pincode = value;
                RaisePropertyChanged(nameof(Pincode));

                if (_pincodeWasInvalid && string.IsNullOrEmpty(_pincode))
                {
                    SubtitleColor = _subtitleNormalColor;
                    SubtitleText = _subtitleRetryText;
                }
            }
        }

        PincodeFieldContentState _contentState = PincodeFieldContentState.Normal;
        public PincodeFieldContentState ContentState
        {
            get => _contentState;
            set
            {
                _contentState = value;
                RaisePropertyChanged(nameof(ContentState));
            }
        }
        #endregion

        #region ViewModel public commands

        /// <summary>
        /// Each read of these properties builds a new MvxAsyncCommand around the matching Execute
        /// method.
        /// </summary>
        public IMvxAsyncCommand PincodeCompleteCommand
        {
            get => new MvxAsyncCommand(ExecutePincodeCompleteCommandAsync);
        }

        public IMvxAsyncCommand SetNewPinCommand
        {
            get => new MvxAsyncCommand(ExecuteSetNewPinCommandAsync);
        }

        public IMvxAsyncCommand FingerprintCommand
        {
            get => new MvxAsyncCommand(ExecuteFingerprintCommandAsync);
        }

        /// <summary>
        /// Wraps the login in an MvxNotifyTask exposed through LoaderTask so the view can show
        /// progress, and awaits it so the command stays busy until the login branch ends.
        /// </summary>
        async Task ExecutePincodeCompleteCommandAsync()
        {
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                await ExecutePincodeCompleteAync();
            });

            await LoaderTask.Task;
        }

        async Task ExecutePincodeCompleteAync()
        {
            // Sends the entered PIN and branches on the returned PincodeVerifyStatus.
            var result = await _userService.LoginAsync(Pincode);

            LoaderTask = null;

            switch (result)
            {
                case PincodeVerifyStatus.PincodeValid:
                    {
                        SendAnalytics(AnalyticsEvents.event_unlock, new Dictionary<string, object>()
                        {
                            {AnalyticsEvents.parameter_unlock_type, AnalyticsEvents.value_pin}
                        });

                        // The keyboard is hidden before closing; the field and state are reset
                        // only after Close returns, which also runs the Pincode setter's retry
                        // check.
                        ShouldHideKeyboard = true;

                        await NavigationService.Close(this);

                        Pincode = "";
                        ContentState = PincodeFieldContentState.Normal;
                    }
                    break;

                // A rejected PIN puts the field in the error state, shows the error subtitle in
                // the error color, marks the PIN as having failed, and asks for focus again so the
                // user can retry.
                case PincodeVerifyStatus.PincodeInvalid:
                    {
                        SendAnalytics(AnalyticsEvents.event_error_unlock, new Dictionary<string, object>()
                        {
                            {AnalyticsEvents.parameter_error_type, result.ToString()}
                        });

                        ContentState = PincodeFieldContentState.Error;

                        SubtitleText = _subtitleErrorText;
                        SubtitleColor = _subtitleErrorColor;

                        _pincodeWasInvalid = true;

                        RequestPincodeFieldFocus = true;
                    }
                    break;

                // Both blocked statuses send the same error event and open password verification
                // with TooManyAttempts, then reset the field for when the user returns.
                case PincodeVerifyStatus.PincodeInvalidAndBlocked:
                case PincodeVerifyStatus.PincodeBlocked:
                    {
                        SendAnalytics(AnalyticsEvents.event_error_unlock, new Dictionary<string, object>()
                        {
                            {AnalyticsEvents.parameter_error_type, result.ToString()}
                        });

                        await NavigationService.Navigate<PasswordVerificationViewModel, PasswordVerificationType>(PasswordVerificationType.TooManyAttempts);

                        Pincode = "";
                        ContentState = PincodeFieldContentState.Normal;
                    }
                    break;
                // Any other status leaves the screen unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens password verification in SetPin mode, the same view model the blocked case uses.
        /// </summary>
        async Task ExecuteSetNewPinCommandAsync()
        {
            await NavigationService.Navigate<PasswordVerificationViewModel, PasswordVerificationType>(PasswordVerificationType.SetPin);
        }

        async Task ExecuteFingerprintCommandAsync()
        {
            await DoFingerprintOrFaceIdAuthenticationAsync(triggeredWithButton: true);
        }

        /// <summary>
        /// These flags are one-way signals to the view; each assignment raises a change even if the
        /// value is unchanged.
        /// </summary>
        bool _requestPincodeFieldFocus;
        public bool RequestPincodeFieldFocus
        {
            get => _requestPincodeFieldFocus;
            set
            {
                _requestPincodeFieldFocus = value;
                RaisePropertyChanged(() => RequestPincodeFieldFocus);
            }
        }

        bool _showFingerprintButton;
        public bool ShowFingerprintButton
        {
            get => _showFingerprintButton;
            set
            {
                _showFingerprintButton = value;
                RaisePropertyChanged(() => ShowFingerprintButton);
            }
        }

        bool _shouldHideKeyboard;
        public bool ShouldHideKeyboard
        {
            get => _shouldHideKeyboard;
            set
            {
                _shouldHideKeyboard = value;
                RaisePropertyChanged(() => ShouldHideKeyboard);
            }
        }

        string _titleText;
        public string TitleText
        {
            get => _titleText;
            set
            {
                _titleText = value;
                RaisePropertyChanged(() => TitleText);
            }
        }

        string _subtitleText;
        public string SubtitleText
        {
            get => _subtitleText;
            set
            {
                _subtitleText = value;
                RaisePropertyChanged(() => SubtitleText);
            }
        }

        public string FingerprintButtonText
        {
            get => _fingerprintButtonText;
            set
            {
                _fingerprintButtonText = value;
                RaisePropertyChanged(() => FingerprintButtonText);
            }
        }

        Color _subtitleColor;
        public Color SubtitleColor
        {
            get => _subtitleColor;
            set
            {
                _subtitleColor = value;
                RaisePropertyChanged(() => SubtitleColor);
            }
        }
        #endregion

        /// <summary>
        /// Turns off the iOS inactive-screen hiding before the system prompt is shown;
        /// CreateLoaderTask turns it back on once a result arrives.
        /// </summary>
        async Task DoFingerprintOrFaceIdAuthenticationAsync(bool triggeredWithButton)
        {
            IosSecurityOverlayUtils.HideScreenWhenInactive = false;

            string title = TextService.Format(_deviceInfoService.DoesSupportFaceRecognition ? Messages.Messages.pincode_login_faceid_message : Messages.Messages.pincode_login_fingerprint_message, TextType.Title);
            string reason = title;
            // On Android the reason passed to the request is empty; on other platforms the title
            // text doubles as the reason.
            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
            {
                reason = "";
            }

            // An empty FallbackTitle is passed along with the localized cancel text.
            AuthenticationRequestConfiguration authConfig = new AuthenticationRequestConfiguration(title, reason)
            {
                CancelTitle = TextService.Format(Messages.Messages.actions_cancel_button_text, TextType.Title),

                FallbackTitle = "",
            };

            // A prompt still waiting on an earlier token source is cancelled and its source
            // disposed before a new one is made, so only one source is held at a time.
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;
            }


            _cancellationTokenSource = new CancellationTokenSource();
            // The result is handed to CreateLoaderTask, and the method does not return until that
            // follow-up task has finished.
            var result = await CrossFingerprint.Current.AuthenticateAsync(authConfig, _cancellationTokenSource.Token);
            CreateLoaderTask(result);
            await Task.WhenAll(LoaderTask.Task);
        }

        /// <summary>
        /// On success it logs in without a PIN and closes the screen; on failure it only sends the
        /// error event, leaving the PIN field for the user. The reported type comes from
        /// DoesSupportFaceRecognition: a face-recognition device logs value_faceid or
        /// value_wrong_faceid.
        /// </summary>
        void CreateLoaderTask(FingerprintAuthenticationResult result)
        {
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                IosSecurityOverlayUtils.HideScreenWhenInactive = true;

                bool isFaceId = _deviceInfoService.DoesSupportFaceRecognition;

                if (result.Authenticated)
                {
                    SendAnalytics(AnalyticsEvents.event_unlock, new Dictionary<string, object>()
                    {
                        {AnalyticsEvents.parameter_unlock_type, isFaceId ? AnalyticsEvents.value_faceid : AnalyticsEvents.value_fingerprint }
                    });

                    await _userService.LoginAsync();
                    await NavigationService.Close(this);
                }
                else
                {
                    SendAnalytics(AnalyticsEvents.event_error_unlock, new Dictionary<string, object>()
                    {
                        {AnalyticsEvents.parameter_error_type, isFaceId ? AnalyticsEvents.value_wrong_faceid : AnalyticsEvents.value_wrong_fingerprint}
                    });
                }
            });
        }

        /// <summary>
        /// Backing field of FingerprintButtonText, which Initialize fills.
        /// </summary>
        string _fingerprintButtonText;
    }


    /// <summary>
    /// Carries the options passed when navigating to the unlock screen; both values are set only
    /// through the constructors.
    /// </summary>
    public class UnlockViewModelNavigationParameter
    {
        public bool DontTriggerFocusOrFingerprint { get; private set; }

        /// <summary>
        /// The target to open after unlocking, as AppOpenedNavigatorService hands it over; the
        /// running app replays its target through CustomNavigationService instead.
        /// </summary>
        public IMvxAsyncCommand NavigationCommand { get; private set; }

        /// <summary>
        /// With no argument the automatic prompt and focus stay enabled; the second constructor
        /// chains here and then stores the command.
        /// </summary>
        public UnlockViewModelNavigationParameter(bool dontTriggerFocusOrFingerprint = false)
        {
            DontTriggerFocusOrFingerprint = dontTriggerFocusOrFingerprint;
        }

        public UnlockViewModelNavigationParameter(IMvxAsyncCommand navigationCommand, bool dontTriggerFocusOrFingerprint) : this(dontTriggerFocusOrFingerprint)
        {
            NavigationCommand = navigationCommand;
        }
    }
}
