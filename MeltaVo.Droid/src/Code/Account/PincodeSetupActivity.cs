/*
 * Drives the pincode setup screen. OnCreate finds the views, makes two background containers
 * focusable so that a tap on them hides the keyboard, sizes parts of the layout from the display,
 * binds the blocking loader and gives the view model two animation callbacks. The view model calls
 * these after the first pincode is entered and when the two pincodes do not match. Each one slides
 * the pincode field out to the right and back in from the left while it toggles BlockInput and
 * clears CurrentPincode. A global layout listener raises the keyboard once at start and scrolls
 * the field into view when the keyboard appears.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using Com.Airbnb.Lottie;
using Microsoft.Maui.Devices;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Color.Platforms.Android;
using MileFen.Core.Colors;
using MileFen.Core.Utils;
using MileFen.Droid.Source.Animation;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Common.Utils;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.PincodeFields;
using MeltaVo.Core.Code.Account;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common;
using AView = Android.Views.View;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MeltaVo.Droid.Code.Account
{
    [Activity(Label = "Pincode settings", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class PincodeSetupActivity : BaseActivity<PincodeSetupViewModel>
    {
        #region Fields
        /// <summary>
        /// Display width in pixels, read in Initialize; the slide animations use it as the distance
        /// that moves the pincode field fully off screen.
        /// </summary>
        private int _widthInPixels;

        private readonly Animator _animator = new Animator();

        private RelativeLayout _relativelayoutWrapperTitleTextfield;

        private TitleMTextField _textFieldTitle;

        private FrameLayout _frameLayout;

        private PincodeField _pincodeField;

        private Container _scrollViewContainer;

        private DisplayMetrics _displayMetrics;

        private ScrollView _scrollView;

        private ScrollView _scrollViewImageViewBackground;

        private BlockingLoader _blockingLoader;

        private ImageView _imageViewIllustration;

        private Container _containerBackground;

        /// <summary>
        /// Keyboard visibility from the pincode field's previous layout pass, used so the view
        /// scrolls only when the keyboard first appears.
        /// </summary>
        private bool _isPreviousFirstKeyboardVisible;

        private bool _isPreviousSecondKeyboardVisible;

        /// <summary>
        /// Set at the end of OnCreate and cleared by the next layout pass, which then requests
        /// focus for the pincode field once.
        /// </summary>
        private bool _forceKeyboardUpOnStartOfActivity;
        #endregion

        #region Override Methods
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set our view from the "Pincode setup" layout resource
            SetContentView(Resource.Layout.pincodeSetup);

            _relativelayoutWrapperTitleTextfield = FindViewById<RelativeLayout>(Resource.Id.wrapperTitleTextfield);
            _textFieldTitle = FindViewById<TitleMTextField>(Resource.Id.textFieldTitle);
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.frameLayout);
            _pincodeField = FindViewById<PincodeField>(Resource.Id.pincodeField);
            _scrollViewContainer = FindViewById<Container>(Resource.Id.scrollViewContainer);
            _scrollView = FindViewById<ScrollView>(Resource.Id.scrollView);
            _scrollViewImageViewBackground = FindViewById<ScrollView>(Resource.Id.scrollViewImageViewBackground);
            _imageViewIllustration = FindViewById<ImageView>(Resource.Id.imageViewIllustration);
            _containerBackground = FindViewById<Container>(Resource.Id.containerBackground);
            _blockingLoader = new BlockingLoader(this);
            _displayMetrics = new DisplayMetrics();

            // Because the container is focusable in touch mode, a tap can take focus from the
            // pincode field, which fires the focus handler that hides the keyboard; the click
            // handler then clears that focus again.
            _scrollViewContainer.Focusable = true;
            _scrollViewContainer.FocusableInTouchMode = true;
            _scrollViewContainer.Clickable = true;
            _scrollViewContainer.Click += OnScrollViewContainerClick;
            _scrollViewContainer.FocusChange += OnScrollViewContainerFocusChange;

            _frameLayout.Focusable = true;
            _frameLayout.FocusableInTouchMode = true;
            _frameLayout.Clickable = true;
            _frameLayout.Click += OnRootViewClick;
            _frameLayout.FocusChange += OnRootViewFocusChange;

            _pincodeField.ViewTreeObserver.GlobalLayout += OnPincodeFieldGlobalLayoutChange;

            SetStyling();
            SetBehaviour();
            SetDataBinding();

            Initialize();

            _forceKeyboardUpOnStartOfActivity = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Each unsubscribe is null-checked and the whole block sits in a try/catch, so a field
            // that was never assigned or a failing view is logged and base.Dispose still runs.
            if (disposing)
            {
                try
                {
                    if (_blockingLoader != null)
                    {
                        _blockingLoader.Dispose();
                        _blockingLoader = null;
                    }

                    if (_scrollViewContainer != null)
                    {
                        _scrollViewContainer.Click -= OnScrollViewContainerClick;
                        _scrollViewContainer.FocusChange -= OnScrollViewContainerFocusChange;
                    }

                    if (_frameLayout != null)
                    {
                        _frameLayout.Click -= OnRootViewClick;
                        _frameLayout.FocusChange -= OnRootViewFocusChange;
                    }

                    if (_pincodeField?.ViewTreeObserver != null)
                    {
                        _pincodeField.ViewTreeObserver.GlobalLayout -= OnPincodeFieldGlobalLayoutChange;
                    }
                }
                catch (Exception e)
                {
                    LogTrace.TaggedTrace(nameof(PincodeSetupActivity), $"Exception while disposing views", e);
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Behaviours
        private void SetBehaviour()
        {
            _scrollViewImageViewBackground.Enabled = false;
        }
        #endregion

        #region Databinding
        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<PincodeSetupActivity, PincodeSetupViewModel>();

            set.Bind(_blockingLoader)
               .For(p => p.Active)
               .To(vm => vm.LoaderTask.IsNotCompleted);

            set.Apply();
        }
        #endregion

        #region Methods
        private void Initialize()
        {
            // DeviceDisplay reports the width in physical pixels, for example 1080 on a 1080 ×
            // 2400 screen.
            _widthInPixels = (int)DeviceDisplay.MainDisplayInfo.Width;

            // These delegates let the view model start the pincode field animations on this
            // screen.
            ViewModel.StartAnimationPincodesAreInvalid = OnStartAnimationPincodeFieldsAreInvalid;
            ViewModel.StartAnimationFirstPincodeCompleted = OnStartAnimationFirstPincodeFieldCompleted;
        }

        private void SetStyling()
        {
            MakeStatusBarTransparent();

            _pincodeField.PaddingTop = 0;
            _pincodeField.PaddingBottom = 0;

            // The top padding leaves room for the transparent status bar plus 50 dp; for example,
            // a 24 dp status bar gives 74.
            double statusBarHeight = ActivityUtils.GetStatusBarHeightInDp();
            _scrollViewContainer.PaddingTop = (float)statusBarHeight + 50;

            // textFieldTitle being a MTextField doesn't allow a height to be set, work around by setting the wrapper.

            float heightInPixels = DimensionUtils.PxFromDp(this, (_textFieldTitle.LineHeight * 2));
            _relativelayoutWrapperTitleTextfield.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)heightInPixels);

            var displayInfo = DeviceDisplay.MainDisplayInfo;      
            double height = displayInfo.Height;
            // The illustration is a quarter of the display height in pixels, for example 600 px on
            // a 2400 px screen. Its width is left to the image, and it is aligned to the right.
            double illustrationHeight = 0.25 * height;
            var layoutParamsForImageView = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, (int)illustrationHeight)
            {
                Gravity = GravityFlags.Right,
            };

            _imageViewIllustration.LayoutParameters = layoutParamsForImageView;

            // The background container is sized to the full display in pixels, whatever size the
            // layout itself has.
            _containerBackground.LayoutParameters = new FrameLayout.LayoutParams((int)displayInfo.Width, (int)displayInfo.Height);
        }

        private void OnRootViewClick(object sender, EventArgs e)
        {
            _frameLayout.ClearFocus();
        }

        private void OnRootViewFocusChange(object sender, AView.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                // Hides the soft keyboard as soon as the root layout takes focus, using the
                // layout's window token.
                var imm = (Android.Views.InputMethods.InputMethodManager)GetSystemService(InputMethodService);
                imm.HideSoftInputFromWindow(_frameLayout.WindowToken, 0);
            }
        }

        private void OnScrollViewContainerClick(object sender, EventArgs e)
        {
            _scrollViewContainer.ClearFocus();
        }

        private void OnScrollViewContainerFocusChange(object sender, AView.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                var imm = (Android.Views.InputMethods.InputMethodManager)GetSystemService(InputMethodService);
                imm.HideSoftInputFromWindow(_scrollViewContainer.WindowToken, 0);
            }
        }

        private void OnPincodeFieldGlobalLayoutChange(object sender, EventArgs e)
        {
            // Runs only once: the flag is cleared first, so later layout passes skip this branch.
            if (_forceKeyboardUpOnStartOfActivity)
            {
                _forceKeyboardUpOnStartOfActivity = false;

                Task.Run(async () =>
                {
                    // The focus request waits 50 ms on a pool thread and is then posted back,
                    // because Android views may only be changed on the UI thread.
                    await Task.Delay(50);

                    RunOnUiThread(() =>
                    {
                        _pincodeField.RequestFocus();
                    });
                });
            }

            bool firstKeyboardVisible = ViewCompat.GetRootWindowInsets(_pincodeField).IsVisible(WindowInsetsCompat.Type.Ime());

            // Scrolls only on the change from hidden to visible, moving the scroll view to the
            // pincode field's bottom edge.
            if (firstKeyboardVisible && !_isPreviousFirstKeyboardVisible)
            {
                _scrollView.ScrollTo(0, _pincodeField.Bottom);
            }

            _isPreviousFirstKeyboardVisible = firstKeyboardVisible;
        }

        private Task OnStartAnimationPincodeFieldsAreInvalid()
        {
            // Slides the field out and back: with a width of 1080 it moves to +1080, jumps to x =
            // -1080 and then slides back to translation 0. The returned task finishes after
            // ErrorStateDuration, when input is unblocked and the entered pincode is cleared.
            return ThreadHelper.InvokeOnMainThreadAsync(async() =>
            {
                _animator?.DoAnimation(_pincodeField, AnimationType.TranslationXFloat, _widthInPixels, ViewModel.AnimationDurationInMiliseconds, 0, () =>
                {
                    _pincodeField.SetX(-_widthInPixels);

                    _animator?.DoAnimation(_pincodeField, AnimationType.TranslationXFloat, 0, ViewModel.AnimationDurationInMiliseconds, 0, null, null);
                }, null);

                await Task.Delay(ViewModel.ErrorStateDuration);

                ViewModel.BlockInput = false;
                ViewModel.CurrentPincode = string.Empty;
            });
        }

        /// <summary>
        /// Returns a completed task at once, so the caller does not wait for the animation; the
        /// view model's state changes inside the animation callbacks instead.
        /// </summary>
        private Task OnStartAnimationFirstPincodeFieldCompleted()
        {
            ThreadHelper.InvokeOnMainThread(() =>
            {
                _animator?.DoAnimation(_pincodeField, AnimationType.TranslationXFloat, _widthInPixels, ViewModel.AnimationDurationInMiliseconds, 0, () =>
                {
                    // Between the two slides, input is unblocked just long enough to clear
                    // CurrentPincode, blocked again while the field slides back in, and unblocked
                    // once it arrives.
                    ViewModel.BlockInput = false;
                    ViewModel.CurrentPincode = string.Empty;
                    ViewModel.BlockInput = true;

                    _pincodeField.SetX(-_widthInPixels);

                    _animator?.DoAnimation(_pincodeField, AnimationType.TranslationXFloat, 0, ViewModel.AnimationDurationInMiliseconds, 0, () =>
                    {
                        ViewModel.BlockInput = false;
                    }, null);
                }, null);
            });

            return Task.CompletedTask;
        }
        #endregion
    }
}
