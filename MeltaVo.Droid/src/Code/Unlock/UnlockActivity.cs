/*
 * Runs the unlock screen: OnCreate inflates the layout, looks up the views, then sizes them, wires
 * click and focus handlers, and binds the blocking loader, a focus request and the fingerprint
 * flag to UnlockViewModel. Because binding comes after view lookup, the bound focus request can
 * reach the pincode field through its property setter. A global-layout listener on the pincode
 * field follows keyboard visibility to scroll the pincode into view and to hide the fingerprint
 * button while typing. OnDestroy removes the handlers that OnCreate and SetBehaviour add, and
 * Dispose releases the loader.
 */
using AndroidX.Activity;
using AndroidX.Core.View;
using Android.Views.InputMethods;
using MileFen.Droid.Source.Molecules.Containers;
using MeltaVo.Core.Code.Unlock;
using MeltaVo.Droid.Code.Common;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.App;
using Android.OS;
using Android.Widget;
using MileFen.Droid.Source.Common.Utils;
using Microsoft.Maui.Devices;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.PincodeFields;
using Android.Content.PM;
using RelativeLayout = Android.Widget.RelativeLayout;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Plugins.ScreenTracking;
using Android.Views;
using ViewStates = Android.Views.ViewStates;
using ScrollView = Android.Widget.ScrollView;
using MvvmCross.Binding.BindingContext;

namespace MeltaVo.Droid.Code.Unlock;

[Activity(Label = "Unlock", ScreenOrientation = ScreenOrientation.Portrait)]
public class UnlockActivity : BaseActivity<UnlockViewModel>
{
    private RelativeLayout _relativeLayout;
    private Container _containerContent;
    private Container _gradientContainer;
    private PincodeField _pincodeField;
    private BlockingLoader _blockingLoader;
    private ScrollView _scrollView;
    private ScrollView _scrollViewBackgroundImage;
    private TertiaryLargeDefaultButton _fingerPrint;
    /// <summary>
    /// Last keyboard visibility seen by the layout listener, so the scroll happens only when the
    /// keyboard changes from hidden to shown, not on every layout pass.
    /// </summary>
    private bool _previousKeyboardVisible;
    private bool _requestPincodeFieldFocus;

    /// <summary>
    /// Set by binding from ShowFingerprintButton; while false, the layout listener leaves the
    /// fingerprint button's visibility alone.
    /// </summary>
    public bool ShowFingerPrint { get; set; }

    public bool RequestPincodeFieldFocus 
    { 
        get => _requestPincodeFieldFocus;
        // Stores the value and focuses the pincode field only when the value is true and the field
        // has been looked up; setting false does not clear focus.
        set 
        {
            _requestPincodeFieldFocus = value;
            if(_pincodeField != null && _requestPincodeFieldFocus)
            {
                _pincodeField.RequestFocus();
            }
        }
    }

    protected override void OnCreate(Bundle bundle)
    {
        base.OnCreate(bundle);
        SetContentView(Resource.Layout.activity_unlock);

        _relativeLayout = FindViewById<RelativeLayout>(Resource.Id.base_relative_layout)!;
        _containerContent = FindViewById<Container>(Resource.Id.container_content)!;
        _gradientContainer = FindViewById<Container>(Resource.Id.gradient_container)!;
        _pincodeField = FindViewById<PincodeField>(Resource.Id.pincode_field)!;
        _pincodeField.ViewTreeObserver.GlobalLayout += OnPincodeFieldGlobalLayoutChange;
        _scrollView = FindViewById<ScrollView>(Resource.Id.base_scroll_view)!;
        _scrollViewBackgroundImage = FindViewById<ScrollView>(Resource.Id.background_image_scroll_view)!;
        _blockingLoader = new BlockingLoader(this);
        _fingerPrint = FindViewById<TertiaryLargeDefaultButton>(Resource.Id.fingerPrint_Button)!;

        SetStyling();
        SetBehaviour();
        SetDataBinding();
    }

    /// <summary>
    /// Clears the analytics screen name, then moves the whole task to the background instead of
    /// finishing, so back never reveals whatever lies below this screen.
    /// </summary>
    public override void OnBackPressed()
    {
        var screenTracker = DependencyUtils.Resolve<IScreenTracker>();
        if (screenTracker != null)
        {
            screenTracker.ClearCurrentAnalyticsComponentName();
        }
        MoveTaskToBack(true);
    }

    private void SetStyling()
    {
        MakeStatusBarTransparent();

        // Calculate top padding for status bar.
        // In Android, the margin from the top can not be negative, so we have to base ourselves on the ScrollView, as this can be scrolled and thus be a little smaller, when the keyboard appears
        double topPadding = ActivityUtils.GetStatusBarHeightInDp();
        // For example, a status bar height of 24 gives a top padding of 114.
        _containerContent.PaddingTop = (float)topPadding + 90;

        // Stretch background image from top to bottom
        var displayInfo = DeviceDisplay.MainDisplayInfo;
        // The background scroll view gets a fixed height equal to the display height, so it does
        // not shrink when the keyboard resizes the window.
        _scrollViewBackgroundImage.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)displayInfo.Height);

        // Padding from bottom.
        float bottomPadding = DimensionUtils.PxFromDp(this, 120);
        int navigationBarHeight = ActivityUtils.GetNavigationBarHeightInPx();
        // Gradient height is the display height minus 120 dp in pixels minus the navigation bar;
        // for example 2400 px minus 360 px (120 dp at density 3) minus 144 px gives 1896 px.
        _gradientContainer.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)displayInfo.Height - (int)bottomPadding - navigationBarHeight);
    }

    private void SetBehaviour()
    {
        _relativeLayout.Click += OnRelativeLayoutClick;
        _relativeLayout.FocusChange += OnRelativeLayoutFocusChange;

        _containerContent.Click += OnRootViewClick;
        _containerContent.FocusChange += OnRootViewFocusChange;
        // Making the content focusable in touch mode lets a tap move focus from the pincode field
        // onto it, which fires OnRootViewFocusChange and hides the keyboard.
        _containerContent.Focusable = true;
        _containerContent.FocusableInTouchMode = true;
        _containerContent.Clickable = true;

        // Prevents the background image from scrolling.
        _scrollViewBackgroundImage.Enabled = false;
    }

    private void SetDataBinding()
    {
        var set = this.CreateBindingSet<UnlockActivity, UnlockViewModel>();
        // The loader blocks the screen while the view model's LoaderTask has not completed.
        set.Bind(_blockingLoader).For(p => p.Active).To(vm => vm.LoaderTask.IsNotCompleted);
        set.Bind(this).For(p => p.RequestPincodeFieldFocus).To(vm => vm.RequestPincodeFieldFocus);
        set.Bind(this).For(p => p.ShowFingerPrint).To(vm => vm.ShowFingerprintButton);
        set.Apply();
    }

    protected override void OnPause()
    {
        base.OnPause();
        // Dropping the pincode focus on pause means the field does not keep input focus while the
        // screen is not in the foreground.
        _pincodeField.ClearFocus();
    }

    /// <summary>
    /// The null checks cover a destroy that happens before OnCreate finished looking up the views.
    /// </summary>
    protected override void OnDestroy()
    {
        if (_containerContent != null)
        {
            _containerContent.Click -= OnRootViewClick;
            _containerContent.FocusChange -= OnRootViewFocusChange;
        }

        if (_relativeLayout != null)
        {
            _relativeLayout.Click -= OnRelativeLayoutClick;
            _relativeLayout.FocusChange -= OnRelativeLayoutFocusChange;
        }

        if (_pincodeField?.ViewTreeObserver != null)
        {
            _pincodeField.ViewTreeObserver.GlobalLayout -= OnPincodeFieldGlobalLayoutChange;
        }

        base.OnDestroy();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (_blockingLoader != null)
            {
                // The loader is disposed once and then set to null, so a second Dispose call skips
                // it.
                _blockingLoader.Dispose();
                _blockingLoader = null;
            }
        }

        base.Dispose(disposing);
    }

    private void OnPincodeFieldGlobalLayoutChange(object sender, EventArgs e)
    {
        // Find root window and check if keyboard is visible
        WindowInsetsCompat rootWindowInsets = ViewCompat.GetRootWindowInsets(_pincodeField);
        // Insets can be missing before the view is attached to a window; the listener then waits
        // for a later layout pass.
        if (rootWindowInsets == null || _scrollView == null)
        {
            return;
        }
        // Keyboard visibility is read from the IME inset type rather than guessed from layout
        // heights.
        bool keyboardVisible = rootWindowInsets.IsVisible(WindowInsetsCompat.Type.Ime());

        // If the keyboard just appeared, scroll to see the entire pincode
        if (keyboardVisible && !_previousKeyboardVisible)
        {
            // We want to position the pincode to the bottom of the screen, but can only position the base view.
            // Therefore, we calculate where the pincode's bottom will be as if everything's perfectly positioned at the bottom
            // and scroll down to that position.
            _scrollView.ScrollTo(0, _pincodeField.Bottom);
        }
        if (ShowFingerPrint) _fingerPrint.Visibility = keyboardVisible ? ViewStates.Invisible : ViewStates.Visible;

        // Saved after every pass, including passes that return nothing new, so the next pass can
        // detect the transition.
        _previousKeyboardVisible = keyboardVisible;
    }

    /// <summary>
    /// Clearing the container's focus after a tap lets the next tap give it focus again and hide
    /// the keyboard once more.
    /// </summary>
    private void OnRootViewClick(object sender, EventArgs e)
    {
        _containerContent.ClearFocus();
    }

    /// <summary>
    /// Gaining focus here means focus left the pincode field, so the keyboard is hidden using the
    /// container's window token.
    /// </summary>
    private void OnRootViewFocusChange(object sender, View.FocusChangeEventArgs e)
    {
        // When clearing focus, you'll want to hide the keyboard as well.
        if (e.HasFocus)
        {
            var inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(_containerContent.WindowToken, HideSoftInputFlags.None);
        }
    }

    private void OnRelativeLayoutClick(object sender, EventArgs e)
    {
        _relativeLayout.ClearFocus();
    }

    /// <summary>
    /// Same keyboard-hiding rule as OnRootViewFocusChange, applied to the outer layout.
    /// </summary>
    private void OnRelativeLayoutFocusChange(object sender, View.FocusChangeEventArgs e)
    {
        // When clearing focus, hide the keyboard as well.
        if (e.HasFocus)
        {
            var inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(_relativeLayout.WindowToken, HideSoftInputFlags.None);
        }
    }
}
