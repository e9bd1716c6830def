/*
 * Runs a two-step PIN entry, such as entering a PIN and then confirming it, inside a FrameLayout
 * that stacks two NewPincodeEntryView children. Only the first child is visible and enabled at the
 * start. When it completes, FirstPinCompleted is raised and the first child slides off to the
 * right while the second slides in from the left; the second child's completion raises
 * SecondPinCompleted. PinChanged handlers copy the latest digits into firstPin and secondPin,
 * which are saved to and restored from the instance state. ResetToFirstPin reverses the slide and
 * clears both children.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeltaVo.Droid.Source.Plugins.AppInteraction;
using MeltaVo.Droid.Source.Utilities;
using AView = Android.Views.View;

namespace MeltaVo.Droid.Source.Controls
{
    public class DoublePincodeEntryView : FrameLayout
    {
        #region Fields
        
        private int numberOfDigits;
        private int paddingBetweenDigits;
        private int digitWidth;
        private int digitHeight;
        private Color digitSecondaryEmptyDotColor;
        /// <summary>
        /// Duration of every slide; AnimateToSecondPincode passes 0 instead when it is told not to
        /// animate.
        /// </summary>
        private const long animationDuration = 500L;
        
        private NewPincodeEntryView firstPincodeView;
        private NewPincodeEntryView secondPincodeView;
        
        private Context context;
        /// <summary>
        /// Mirror the last PIN reported by each child's PinChanged; they start empty so saving
        /// state never stores null.
        /// </summary>
        private string firstPin = string.Empty;
        private string secondPin = string.Empty;
        /// <summary>
        /// True only while OnRestoreInstanceState pushes saved PINs into the children, so a
        /// completion raised then switches views without animating.
        /// </summary>
        private bool isRestoring = false;
        
        #endregion
        
        #region Contructors
        
        /// <summary>
        /// Runtime wrapping constructor: it creates no children, so firstPincodeView and
        /// secondPincodeView stay null, which is why OnRestoreInstanceState and Dispose check them
        /// for null.
        /// </summary>
        public DoublePincodeEntryView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        
        public DoublePincodeEntryView(Context context) : this(context, null)
        {
        }
        
        /// <summary>
        /// Uses the newPincodeEntryViewStyle theme attribute as the default style, so styling
        /// applied through the theme reaches this view.
        /// </summary>
        public DoublePincodeEntryView(Context context, IAttributeSet attributes) : this(context, attributes, Resource.Attribute.newPincodeEntryViewStyle)
        {
        }
        
        public DoublePincodeEntryView(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {

            // Both LoadAttributes and InitializeViews read this field, so it must be set before
            // either runs.
            this.context = context;

            LoadAttributes(attributes, defStyle);
            InitializeViews(attributes, defStyle);
        }
        
        #endregion
        
        #region Methods

        /// <summary>
        /// Loads view attributes from xml
        /// </summary>
        /// <param name="attrs"></param>
        /// <param name="defStyle"></param>
        private void LoadAttributes(IAttributeSet attrs, int defStyle)
        {
            // The PincodeEntryView style is the fallback when neither the XML attributes nor the
            // theme attribute supply a value.
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.NewPincodeEntryView, defStyle, Resource.Style.PincodeEntryView);

            try
            {
                // Without attributes the defaults are 4 digits, zero padding and zero width and
                // height.
                numberOfDigits = a.GetInt(Resource.Styleable.NewPincodeEntryView_digitCount, 4);
                paddingBetweenDigits = a.GetDimensionPixelSize(Resource.Styleable.NewPincodeEntryView_digitPadding, 0);
                digitWidth = a.GetDimensionPixelSize(Resource.Styleable.NewPincodeEntryView_digitWidth, 0);
                digitHeight = a.GetDimensionPixelSize(Resource.Styleable.NewPincodeEntryView_digitHeight, 0);
                digitSecondaryEmptyDotColor = a.GetColor(Resource.Styleable.NewPincodeEntryView_digitSecondaryEmptyDotColor, -1);
            }
            finally
            {
                // The TypedArray must be returned to the framework even if a read throws, hence
                // the finally.
                a.Recycle();
            }
        }
        
        /// <summary>
        /// Initializes the views container and pincode views
        /// </summary>
        /// <param name="attrs"></param>
        /// <param name="defStyle"></param>
        private void InitializeViews(IAttributeSet attrs, int defStyle)
        {

            // Both children get the same attributes and style, so they look identical.
            firstPincodeView = new NewPincodeEntryView(context, attrs, defStyle, false);
            firstPincodeView.PinChanged += OnFirstPinChanged;
            // Each child needs its own id: Android saves and restores a view's state under its id,
            // and two children of one class would otherwise clash.
            firstPincodeView.Id = GeneratePincodeViewId();

            secondPincodeView = new NewPincodeEntryView(context, attrs, defStyle, false);
            secondPincodeView.PinChanged += OnSecondPinChanged;
            secondPincodeView.Id = GeneratePincodeViewId();
            // The second child stays hidden and disabled until the first PIN completes.
            secondPincodeView.Visibility = ViewStates.Gone;
            secondPincodeView.Enabled = false;

            firstPincodeView.PinCompleted += OnFirstPinCompleted;
            secondPincodeView.PinCompleted += OnSecondPinCompleted;

            AddView(firstPincodeView);
            // Added last, the second child is drawn above the first in the FrameLayout.
            AddView(secondPincodeView);
        }

        /// <summary>
        /// Shared by all instances, so ids stay distinct across several of these views.
        /// </summary>
        private static int S_GENERATED_ID = 1;
        private int GeneratePincodeViewId()
        {
            // Increment returns the new value, which is the id handed out; the counter is then
            // moved one past it, so ids rise by two (starting from 1: returns 2, counter becomes
            // 3, next call returns 4).
            int result = Interlocked.Increment(ref S_GENERATED_ID);
            int newValue = result + 1;
            // Wraps back to 1 above 0x00FFFFFF, keeping ids below the range used by
            // resource-generated ids.
            if (newValue > 0x00FFFFFF) newValue = 1;

            S_GENERATED_ID = newValue;
            return result;
        }

        /// <summary>
        /// Handles first pincode changes and updates the field
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFirstPinChanged(object sender, PincodeEntryView.PinChangedEventArgs e)
        {
            // Only the field changes here; the child keeps its own digits.
            firstPin = e.Pin;
        }
        
        /// <summary>
        /// Handles second pincode changes and updates the field
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSecondPinChanged(object sender, PincodeEntryView.PinChangedEventArgs e)
        {
            secondPin = e.Pin;
        }
        
        /// <summary>
        /// Handles completion of first pincode and triggers animation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFirstPinCompleted(object sender, PincodeEntryView.PinChangedEventArgs e)
        {
            RaiseFirstPinCompleted(e.Pin);
            // The event is raised before the switch begins. During a restore the switch is
            // instant.
            AnimateToSecondPincode(!isRestoring);
        }
        
        /// <summary>
        /// Handles completion of second pincode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSecondPinCompleted(object sender, PincodeEntryView.PinChangedEventArgs e)
        {
            RaiseSecondPinCompleted(e.Pin);
        }
        
        /// <summary>
        /// Animates transition from first to second pincode view
        /// </summary>
        /// <param name="animate"></param>
        private void AnimateToSecondPincode(bool animate = true)
        {
            // Width in pixels is the slide distance, e.g. 1080: the first child moves from 0 to
            // 1080 while the second moves from -1080 to 0.
            int screenWidth = context.Resources.DisplayMetrics.WidthPixels;
            // First input stops at once; the second child is enabled only when its slide ends, so
            // neither accepts input during the transition.
            firstPincodeView.Enabled = false;
            secondPincodeView.Visibility = ViewStates.Visible;

            // Places the second child one screen width to the left, the starting point for its
            // slide to 0.
            AnimationUtilities.DoTranslationAnimation(secondPincodeView, Translation.Horizontal, -screenWidth, false);

            AnimationAction hideFirstPincode = () => firstPincodeView.Visibility = ViewStates.Gone;
            AnimationAction showSecondPincode = () =>
            {
                secondPincodeView.Enabled = true;
                // Parks the hidden first child on the left, so ResetToFirstPin brings it back in
                // from that side.
                AnimationUtilities.DoTranslationAnimation(firstPincodeView, Translation.Horizontal, -screenWidth, false);
            };
            
            AnimationUtilities.DoTranslationAnimation(firstPincodeView, Translation.Horizontal, screenWidth, false, hideFirstPincode, animate ? animationDuration : 0);
            AnimationUtilities.DoTranslationAnimation(secondPincodeView, Translation.Horizontal, 0f, false, showSecondPincode, animate ? animationDuration : 0);
        }

        #endregion

        public event EventHandler<PincodeEntryView.PinChangedEventArgs> FirstPinCompleted;

        private void RaiseFirstPinCompleted(string text)
        {
            // The sender is this container, not the child, and the event arguments carry a new
            // copy of the completed PIN.
            FirstPinCompleted?.Invoke(this, new PincodeEntryView.PinChangedEventArgs(text));
        }
        
        public event EventHandler<PincodeEntryView.PinChangedEventArgs> SecondPinCompleted;

        private void RaiseSecondPinCompleted(string text)
        {
            SecondPinCompleted?.Invoke(this, new PincodeEntryView.PinChangedEventArgs(text));
        }
        
        /// <summary>
        /// Requests PIN input on the first or the second pincode entry.
        /// </summary>
        /// <param name="firstPincode">Whether to target the first pincode</param>
        public void RequestEditStart(bool force = false, bool firstPincode = true)
        {
            if (firstPincode)
            {
                firstPincodeView.RequestEditStart(force);
            }
            else
            {
                secondPincodeView.RequestEditStart(force);
            }
        }
        
        /// <summary>
        /// Closes the soft keyboard if it's open
        /// </summary>
        public void CloseKeyboard()
        {
            // Only the enabled child is asked to close the keyboard; mid-transition both are
            // disabled and nothing happens.
            if (firstPincodeView.Enabled)
            {
                firstPincodeView.CloseKeyboard();
            }
            else if (secondPincodeView.Enabled)
            {
                secondPincodeView.CloseKeyboard();
            }
        }
        
        /// <summary>
        /// Clears both pincode views
        /// </summary>
        public void ClearPins()
        {
            firstPincodeView.ClearPin();
            secondPincodeView.ClearPin();
        }
        
        /// <summary>
        /// Resets the widget to the first pincode view with animation back from second to first
        /// </summary>
        public void ResetToFirstPin()
        {
            // Disable second pincode first
            secondPincodeView.Enabled = false;
            // Both children stay disabled until the first child's slide back to 0 finishes.
            firstPincodeView.Enabled = false;
            
            // Show first pincode and clear it
            firstPincodeView.Visibility = ViewStates.Visible;
            firstPincodeView.ClearPin();
            
            int screenWidth = context.Resources.DisplayMetrics.WidthPixels;
            
            AnimationAction hideSecondPincode = () =>
            {
                secondPincodeView.Visibility = ViewStates.Gone;
                // The second child is cleared only after it has slid out, so its digits stay
                // visible while it moves.
                secondPincodeView.ClearPin();
            };
            
            AnimationAction showFirstPincode = () =>
            {
                firstPincodeView.Enabled = true;
            };
            
            // Animate second pincode out to the right
            AnimationUtilities.DoTranslationAnimation(secondPincodeView, Translation.Horizontal, screenWidth, false, hideSecondPincode, animationDuration);
            
            // Animate first pincode back to center
            AnimationUtilities.DoTranslationAnimation(firstPincodeView, Translation.Horizontal, 0f, false, showFirstPincode, animationDuration);
            
            // Requested immediately with force, without waiting for the slide to end.
            RequestEditStart(force: true, firstPincode: true);
        }
        
        /// <summary>
        /// Setting this only changes the stored string; the child's displayed digits are not
        /// updated.
        /// </summary>
        public string FirstPin
        {
            get => firstPin;
            set => firstPin = value;
        }
        
        public string SecondPin
        {
            get => secondPin;
            set => secondPin = value;
        }
        
        
        protected override IParcelable OnSaveInstanceState()
        {
            IParcelable superState = base.OnSaveInstanceState();
            // Wraps the base state with both PIN strings so they survive a rebuild of the view.
            DoublePincodeEntry.DoublePincodeEntryState savedState = new DoublePincodeEntry.DoublePincodeEntryState(superState);
            savedState.FirstPincode = FirstPin;
            savedState.SecondPincode = SecondPin;

            return savedState;
        }
        
        protected override void OnRestoreInstanceState(IParcelable state)
        {
            // States of another type, including a null state, go straight to the base class.
            if(!(state is DoublePincodeEntry.DoublePincodeEntryState savedState))
            {
                base.OnRestoreInstanceState(state);
                return;
            }

            base.OnRestoreInstanceState(savedState.SuperState);
            isRestoring = true;
            // Missing values become empty strings, keeping the fields non-null.
            FirstPin = savedState.FirstPincode != null ? savedState.FirstPincode : string.Empty;
            SecondPin = savedState.SecondPincode != null ? savedState.SecondPincode : string.Empty;
            // Only non-empty PINs are pushed into the children, so a blank saved state leaves them
            // untouched.
            if (firstPincodeView != null && !string.IsNullOrEmpty(FirstPin))
            {
                firstPincodeView.Pin = FirstPin;
            }
                    
            if (secondPincodeView != null && !string.IsNullOrEmpty(SecondPin))
            {
                secondPincodeView.Pin = SecondPin;
            }
            // Reset so that later completions typed by the user animate again.
            isRestoring = false;
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are detached only on an explicit dispose; the null checks cover instances
            // created through the runtime wrapping constructor.
            if (disposing)
            {
                // Unsubscribe event handlers
                if (firstPincodeView != null)
                {
                    firstPincodeView.PinChanged -= OnFirstPinChanged;
                    firstPincodeView.PinCompleted -= OnFirstPinCompleted;
                }
                
                if (secondPincodeView != null)
                {
                    secondPincodeView.PinChanged -= OnSecondPinChanged;
                    secondPincodeView.PinCompleted -= OnSecondPinCompleted;
                }
            }
            
            base.Dispose(disposing);
        }
    }
}
