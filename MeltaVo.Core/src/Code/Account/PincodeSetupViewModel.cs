/*
 * Runs a two-step PIN setup: the first completed entry is held, the user enters it again, and the
 * pair is checked by the user service for validity and then for equality. On a match, the PIN is
 * stored and the flow either finishes first-time registration, with a forced sync and an optional
 * biometrics step, or returns home for a user who was already fully registered. The view binds
 * CurrentPincode, raises PincodeCompleteCommand and supplies the animation callbacks, while the
 * viewmodel drives the body text, field error state and input blocking. The registration flag is
 * read in Prepare and kept across state saving, and going back logs the user out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.Fingerprint;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Account
{
    [NeverSecured]
    [ForceViewModelBackCommand]
    public class PincodeSetupViewModel : BaseViewModel
    {
        public static string AnalyticsComponentName = ScreenAnalytics.PincodeSetup;
        private readonly IUserService _userService;
        private readonly IPullSyncTimerManager _syncTimerManager;

        #region View Props

        public int ErrorStateDuration => 1000;
        public int AnimationDurationInMiliseconds => 350;
        public string TitleText => TextService.Format(Messages.Messages.pincode_setup_title, TextType.Title);
        public Color TitleTextColor => (Color)new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey60, PrinoraColors.BrandSecondary1);
        public Color ImageTintColor => ColorSets.TitleText;

        public string ExplanationBodyText
        {
            get => _explanationBodyText;
            set
            {
                _explanationBodyText = value;
                RaisePropertyChanged();
            }
        }

        public string LockImageResource
        {
            get => _lockImageResource;
            set
            {
                _lockImageResource = value;
                RaisePropertyChanged();
            }
        }

        public bool BlockInput
        {
            get => _blockInput;
            set
            {
                _blockInput = value;
                RaisePropertyChanged();
            }
        }

        public string CurrentPincode
        {
            get => _currentPincode;
            set
            {
                _currentPincode = value;
                RaisePropertyChanged();
            }
        }

        public RgnGradientColor BackgroundColor => (RgnGradientColor)new OpcoOverrideGradientColor(
            new RgnGradientColor(SolneriaColors.BrandQuaternary, SolneriaColors.BrandQuaternary, 180),
            RalrenorColors.BrandPrimaryGradient2,
            new RgnGradientColor(PrinoraColors.BrandPrimary1, PrinoraColors.BrandPrimary1, 180));

        public Color BodyTextColor => (Color)new OpcoOverrideColor(
            SolneriaColors.BrandSecondary,
            RalrenorColors.UIGrey60,
            PrinoraColors.UIWhite);

        public PincodeFieldContentState ContentState
        {
            get => _contentState;
            set
            {
                _contentState = value;
                RaisePropertyChanged();
            }
        }
        
        public MvxNotifyTask LoaderTask { get => _loaderTask; set => SetProperty(ref _loaderTask, value); }
        
        public bool ShouldHideKeyboard
        {
            get => _shouldHideKeyboard;
            set
            {
                _shouldHideKeyboard = value;
                RaisePropertyChanged(() => ShouldHideKeyboard);
            }
        }
        
        /// <summary>
        /// The view sets these. They are invoked with a null check and their returned tasks are not
        /// awaited, so the code continues while an animation plays.
        /// </summary>
        public Func<Task> StartAnimationPincodesAreInvalid { get; set; }
        public Func<Task> StartAnimationFirstPincodeCompleted { get; set; }
        
        public IMvxAsyncCommand PincodeCompleteCommand => MvxUtils.CreateAsyncCommand(ExecutePincodeCompleteCommand);
        #endregion

        private bool _isUserFullyRegistered;
        private string _explanationBodyText;
        private string _lockImageResource;
        private bool _blockInput;
        private string _firstPincode;
        private string _secondPincode;
        private string _currentPincode;
        private PincodeFieldContentState _contentState;
        private MvxNotifyTask _loaderTask;
        private bool _shouldHideKeyboard;

        public PincodeSetupViewModel(IUserService userService,
            IPullSyncTimerManager syncTimerManager)
        {
            _userService = userService;
            _syncTimerManager = syncTimerManager;

            // Sets the explanation text in the constructor, so the body shows it before any PIN is
            // entered.
            SetBodyText(BodyTextType.Explanation);
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        
        public override void Prepare()
        {
            // Read once here, it decides after a successful save whether to finish registration or
            // go straight home.
            _isUserFullyRegistered = _userService.HasFullyRegisteredUser();
        }

        public override async Task Initialize()
        {
            LockImageResource = (string)new OpcoOverrideString("illLock", "", "illLock");

            await base.Initialize();
        }
        
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Only ViewAppeared sets input back to unblocked, while both completion steps block
            // it.
            BlockInput = false;
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(_isUserFullyRegistered), _isUserFullyRegistered);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            _isUserFullyRegistered = ReloadFromBundle(state, nameof(_isUserFullyRegistered), _isUserFullyRegistered);
        }

        protected override async Task ExecuteBackCommand()
        {
            // Leaving this screen logs the user out before the base back navigation runs.
            await _userService.LogoutAsync(true);
            await base.ExecuteBackCommand();
        }
        
        private void SetBodyText(BodyTextType bodyTextType)
        {
            switch (bodyTextType)
            {
                case BodyTextType.Explanation:
                    ExplanationBodyText = TextService.Format(Messages.Messages.pincode_setup_explanation_new_body, TextType.Body);
                    break;

                case BodyTextType.Confirm:
                    ExplanationBodyText = TextService.Format(Messages.Messages.pincode_setup_explanation_confirm_body, TextType.Body);
                    break;

                case BodyTextType.Error:
                    ExplanationBodyText = TextService.Format(Messages.Messages.pincode_setup_wrong_body, TextType.Body);
                    break;
            }
        }
        
        private void ExecutePincodeCompleteCommand()
        {
            // Null or short entries are ignored: null gives a false comparison, and "123" fails
            // the 4-character minimum.
            if (!(_currentPincode?.Length >= 4))
            {
                return;
            }
            
            // A held first PIN of at least 4 characters means this entry is the confirmation.
            // After a failure both PINs are cleared, so the next entry starts over as the first.
            if (_firstPincode?.Length >= 4)
            {
                _secondPincode = CurrentPincode;
                ExecuteSecondPincodeCompleteCommand();
            }
            else
            {
                _firstPincode = CurrentPincode;
                ExecuteFirstPincodeCompleteCommand();
            }
        }
        
        private void ExecuteFirstPincodeCompleteCommand()
        {
            BlockInput = true;
            SetBodyText(BodyTextType.Confirm);
            
            // The animation is started but not awaited.
            StartAnimationFirstPincodeCompleted?.Invoke();
        }

        /// <summary>
        /// Because this method is async void, the work runs inside MvxNotifyTask, which captures
        /// failures and exposes progress through LoaderTask.
        /// </summary>
        private async void ExecuteSecondPincodeCompleteCommand()
        {
            BlockInput = true;
            
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                // Validity is checked before equality. An invalid PIN logs the wrong_pin error
                // type, and valid but different PINs log wrong_combination.
                if (PincodesAreValid())
                {
                    if (PincodesAreEqual())
                    {
                        await SavePincode();
                        ShouldHideKeyboard = true;
    
                        // A user who is not yet fully registered is in the first-time flow and
                        // continues the login process. Otherwise this was a PIN reset.
                        if (!_isUserFullyRegistered)
                        {
                            SendAnalytics(AnalyticsEvents.event_set_pin);
                            await ContinueLoginProcess();
                        }
                        else
                        {
                            SendAnalytics(AnalyticsEvents.event_reset_pin_success);
                            await NavigationService.CleanNavigate<HomeSubViewModel>();
                        }
                    }
                    else
                    {
                        SendAnalytics(AnalyticsEvents.event_error_reset_pin, new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_error_type, AnalyticsEvents.value_error_type_wrong_combination }
                        });
                        
                        // Both PINs are cleared, the fields show the error state, and the error
                        // text is set, so the next completion is treated as a new first PIN.
                        _firstPincode = string.Empty;
                        _secondPincode = string.Empty;
                        SetPincodeFieldsErrorState();
                        SetBodyText(BodyTextType.Error);
                        StartAnimationPincodesAreInvalid?.Invoke();
                    }
                }
                else
                {
                    SendAnalytics(AnalyticsEvents.event_error_reset_pin, new Dictionary<string, object>
                    {
                        { AnalyticsEvents.parameter_error_type, AnalyticsEvents.value_error_type_wrong_pin }
                    });
                    
                    _firstPincode = string.Empty;
                    _secondPincode = string.Empty;
                    SetPincodeFieldsErrorState();
                    SetBodyText(BodyTextType.Error);
                    StartAnimationPincodesAreInvalid?.Invoke();
                }
            });
            await LoaderTask.TaskCompleted;
        }
        
        private void SetPincodeFieldsErrorState()
        {
            ContentState = PincodeFieldContentState.ErrorAll;
        }

        private bool PincodesAreValid()
        {
            return _userService.IsValidPincode(_firstPincode) && _userService.IsValidPincode(_secondPincode);
        }
        
        private bool PincodesAreEqual()
        {
            // Ordinal comparison. The first PIN is non-null here because the caller's length check
            // passed.
            return _firstPincode.Equals(_secondPincode);
        }
        
        private async Task<bool> IsBiometricIdentificationSupported()
        {
            // Passing false asks whether biometrics are available without allowing alternative
            // authentication.
            return await CrossFingerprint.Current.IsAvailableAsync(false);
        }
        
        private async Task SavePincode()
        {
            // Saves the first PIN, which equals the second at this point.
            await _userService.StorePincodeAsync(_firstPincode);
        }
        
        private async Task ContinueLoginProcess()
        {
            // Registration is marked finished, and shortcuts and a sync run before the next screen
            // is chosen.
            _userService.UserRegistrationFinished();
            await ShortcutUtils.SetShortcutsAsync();
            await _syncTimerManager.ForceSync();

            if (await IsBiometricIdentificationSupported())
            {
                // Biometrics setup is pushed onto the stack, while the fallback rebuilds the stack
                // at home.
                await NavigationService.Navigate<BiometricsSetupViewModel>();
            }
            else
            {
                await NavigationService.CleanNavigate<HomeSubViewModel>();
            }
        }
    }
}
