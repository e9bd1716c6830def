/*
 * Draws a dimmed overlay with a transparent circle cut out around a target point, plus a pulsing
 * Lottie animation centered on that circle, a title and a button. The positional constructor
 * stores the target rectangle and texts. InitializeOverlay then inflates the layout, fills the
 * views, wires the handlers and shifts the circle coordinates. OnDraw paints the tint and clears
 * the circle on each draw. Pressing the button hides the overlay and runs the onClosed callback,
 * and Dispose detaches the handlers.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics;

namespace MeltaVo.Droid.Source.Controls
{
    public class TutorialOverlayView : RelativeLayout
    {
        #region Fields
        private RelativeLayout _overlay;
        private LinearLayout _explanationLayout;
        private TextView _tutorialTitleTextView;
        private AppCompatButton _tutorialButton;
        private Color _transparantBrandColor;
        private readonly Action _closedAction;
        private bool _layoutChanged;
        private Com.Airbnb.Lottie.LottieAnimationView _lottieAnimation;
        #endregion

        #region constructors

        public TutorialOverlayView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {

        }

        public TutorialOverlayView(Context context) : base(context)
        {
            InitializeOverlay(context);
        }

        public TutorialOverlayView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitializeOverlay(context);
        }

        public TutorialOverlayView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            InitializeOverlay(context);
        }

        /// <summary>
        /// Sets all properties and the tint before InitializeOverlay, which reads them; the other
        /// constructors reach InitializeOverlay without setting them.
        /// </summary>
        public TutorialOverlayView(Context context, int x, int y, int height, int width, string buttonTitle, string primaryText, Action onClosed) : base(context)
        {
            CircleX = x;
            CircleY = y;
            CircleHeight = height;
            CircleWidth = width;
            ButtonTitle = buttonTitle;
            PrimaryText = primaryText;
            _closedAction = onClosed;
            _transparantBrandColor = new Color(ColorUtils.SetAlphaComponent(ContextCompat.GetColor(Context, Resource.Color.brand_black), 204)); // 80% alpha of the brand color;
            InitializeOverlay(context);
        }


        #endregion

        #region Properties

        public string ButtonTitle { get; set; }
        public string PrimaryText { get; set; }

        public int CircleX { get; private set; }
        public int CircleY { get; private set; }
        public int CircleHeight { get; private set; }
        public int CircleWidth { get; private set; }

        #endregion

        #region Explanation position enum

        public enum ExplanationPositionRelativeToHint
        {
            Left,
            TopLeft,
            Top,
            TopRight,
            Right,
            BottomRight,
            BottomLeft,
        }
        #endregion

        #region Public methods
        public void Show()
        {
            _overlay.Visibility = ViewStates.Visible;
        }
        public void Hide()
        {
            _overlay.Visibility = ViewStates.Gone;
        }
        #endregion

        #region Drawer and Actions
        private void InitializeOverlay(Context context)
        {
            if (context == null) { return; }
            // A RelativeLayout skips its own drawing by default, and this turns OnDraw back on.
            // The software layer lets the Clear transfer mode in DrawTransparantCircleOverlay make
            // this view's pixels transparent, so the circle becomes see-through.
            SetWillNotDraw(false);
            SetLayerType(LayerType.Software, null);

            var inflater = context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;

            // With this view as root, Inflate attaches the layout and returns the root, so
            // _overlay is this view and Show and Hide toggle the whole overlay.
            _overlay = inflater.Inflate(Resource.Layout.tutorial_overlay_view, this) as RelativeLayout;
            _tutorialTitleTextView = _overlay.FindViewById<TextView>(Resource.Id.tutorial_title);
            _tutorialButton = _overlay.FindViewById<AppCompatButton>(Resource.Id.tutorial_button);
            _explanationLayout = _overlay.FindViewById<LinearLayout>(Resource.Id.tutorial_explanation_layout);
            _lottieAnimation = FindViewById<Com.Airbnb.Lottie.LottieAnimationView>(Resource.Id.pulse_animation);
            _layoutChanged = true;

            // Texts are copied once here; later changes to PrimaryText or ButtonTitle do not reach
            // the views.
            _tutorialTitleTextView.Text = PrimaryText;
            _tutorialButton.Text = ButtonTitle;
            _tutorialButton.Click += OnTutorialButtonClicked;
            _tutorialTitleTextView.ViewTreeObserver.GlobalLayout += TutorialTitleGlobalLayoutChange;

            // Turns the stored point into the circle center. Example: x 100, y 500, width 80 and
            // height 40 give CircleX 140 and CircleY 460. CircleHeight is then used as the radius
            // when drawing.
            CircleX = CircleX + CircleWidth / 2;
            CircleY = CircleY - CircleHeight;

            // Passes a point one width left of and one height above the center;
            // EnablePulseAnimationAtPosition offsets it so the animation ends up centered on the
            // circle.
            EnablePulseAnimationAtPosition(CircleX - CircleWidth, CircleY - CircleHeight);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            DrawTransparantCircleOverlay(canvas);
        }

        protected override void Dispose(bool disposing)
        {

            // Detaching from the button and from the title's ViewTreeObserver drops the references
            // they hold to this view.
            if (disposing)
            {
                // remove event handlers
                _tutorialButton.Click -= OnTutorialButtonClicked;
                _tutorialTitleTextView.ViewTreeObserver.GlobalLayout -= TutorialTitleGlobalLayoutChange;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Actions

        private void TutorialTitleGlobalLayoutChange(object sender, EventArgs e)
        {
            // this actions needs to change the width of the button based on the title feature
            // only do this at layout change
            if (_layoutChanged)
            {
                _layoutChanged = false;
                // GlobalLayout fires on every layout pass, and assigning LayoutParameters requests
                // another one, so the flag limits this to a single resize. Example: a 500 px title
                // gives a 300 px button.
                var targetWidth = (int)(_tutorialTitleTextView.Width * 0.6); // 60 percent of width
                var layout = new LinearLayout.LayoutParams(targetWidth, ViewGroup.LayoutParams.WrapContent); // from wrap content to exact
                _tutorialButton.LayoutParameters = layout;
            }
        }

        private void OnTutorialButtonClicked(object sender, EventArgs e)
        {
            Hide();
            // The overlay is hidden before the callback runs, so the callback sees it already
            // gone.
            _closedAction?.Invoke();
        }

        #endregion

        #region Canvas

        private void DrawTransparantCircleOverlay(Canvas canvas)
        {
            if (canvas == null) return;
            var paint = new Paint(PaintFlags.AntiAlias) { Color = _transparantBrandColor };
            paint.SetStyle(Paint.Style.Fill);
            // Fills the whole canvas with the tint, then draws the circle with Clear, which erases
            // the pixels inside radius CircleHeight.
            canvas.DrawPaint(paint);
            paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Clear));
            paint.Color = Color.Transparent;
            canvas.DrawCircle(CircleX, CircleY, CircleHeight, paint);
        }
        #endregion

        #region Animations
        private void EnablePulseAnimationAtPosition(int xPosition, int yPosition)
        {

            // The animation box is four times the circle width and height. With the earlier
            // example (width 80, height 40, input point 60, 420), the box is 320 by 160 placed at
            // -20, 380, so its center is 140, 460, the circle center.
            var scaleSize = (CircleWidth * 2) * 2;
            var scaleHeightSize = (CircleHeight * 2) * 2;

            _lottieAnimation.LayoutParameters.Width = scaleSize;
            _lottieAnimation.LayoutParameters.Height = scaleHeightSize;
            _lottieAnimation.SetX(xPosition - scaleSize / 4);
            _lottieAnimation.SetY(yPosition - scaleHeightSize / 4);
            _lottieAnimation.Composition = Com.Airbnb.Lottie.LottieComposition.Factory.FromFileSync(Context, "pulse.json");

        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Returns the view's on-screen x and y as a two-element array.
        /// </summary>
        public static int[] GetLocationOnScreen(Android.Views.View view)
        {
            var location = new int[2];
            view.GetLocationOnScreen(location);
            return location;
        }
        #endregion
    }

}
