/*
 * An Android Button that shows an icon above single-line text and changes its background and text
 * colours with its state. Each constructor applies fixed defaults, then the subclass's ApplyStyle,
 * then SetColorForState, which builds colour state lists from the colour properties, and finally
 * the XML attributes. The colour properties are read only by SetColorForState and when
 * ImageResource is set, so changing them later does not restyle the button. Disabling uses
 * Android's own enabled state, which selects the disabled entries of those state lists.
 */
using System.Drawing;
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Graphics.Drawable;
using Java.Interop;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.Buttons;
using MileFen.Core.Enums;
using MileFen.Droid.Resources.Utils;
using Debug = System.Diagnostics.Debug;

namespace MileFen.Droid.Source.Atoms.Buttons.ImageTextButtons
{
    /// <summary>
    /// Width and height are both held in pixels and in dp, and they replace any size given by the
    /// layout.
    /// </summary>
    public abstract class BaseImageTextButton : Button, IImageTextButton
    {
        #region Fields

        private int _heightInPixels;
        private int _widthInPixels;

        private float _height;
        private float _width;

        private string _imageResource;

        private MileFen.Core.Enums.FontStyle _fontStyle;

        #endregion

        #region Abstract methods

        public abstract void ApplyStyle();

        #endregion

        #region Properties

        /// <summary>
        /// Not read by any code in this class.
        /// </summary>
        public bool IsAlternative { get; set; }

        public Color ColorBackgroundIdle { get; set; }

        public Color ColorIconAndText { get; set; }

        public Color ColorIconAndTextDisabled { get; set; }

        public Color ColorBackgroundPressed { get; set; }

        public Color ColorBackgroundDisabled { get; set; }

        /// <summary>
        /// Maps directly onto Enabled. The state lists built below choose their disabled colours
        /// from that state.
        /// </summary>
        public bool IsDisabled
        {
            get => !Enabled;
            set => Enabled = !value;
        }

        public Action ClickedAction { get; set; }

        public IMvxAsyncCommand ClickCommand { get; set; }

        #endregion

        #region Events

        public event EventHandler Clicked;

        #endregion

        #region Constructor

        protected BaseImageTextButton(Context context) : base(context)
        {
            SetDefaultBehaviour();
            Initialize();
        }

        protected BaseImageTextButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
            SetDefaultBehaviour();
            Initialize();
        }

        protected BaseImageTextButton(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            SetDefaultBehaviour();
            Initialize();
            ReadAttributes(context, attributes);
        }

        protected BaseImageTextButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
            SetDefaultBehaviour();
            Initialize();
            ReadAttributes(context, attributes);
        }

        /// <summary>
        /// ApplyStyle must run first, because SetColorForState reads the colours it assigns.
        /// </summary>
        private void Initialize()
        {
            ApplyStyle();
            SetColorForState();
        }

        #endregion


        #region Layout

        /// <summary>
        /// Incoming width and height are always replaced by the stored pixel sizes, so layout_width
        /// or layout_height from a parent layout have no effect. The stored sizes are 0 until Width
        /// or Height is set.
        /// </summary>
        public override ViewGroup.LayoutParams LayoutParameters
        {
            get => base.LayoutParameters;
            set
            {
                value.Height = _heightInPixels;
                value.Width = _widthInPixels;
                base.LayoutParameters = value;
            }
        }

        public float Height
        {
            get { return _height; }
            set
            {
                _height = value;
                _heightInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, _height, Context.Resources.DisplayMetrics);
                // Null until the view gets layout params. In that case only the stored size
                // changes, and the setter above applies it later.
                var layoutParameters = LayoutParameters;
                if (layoutParameters != null)
                {
                    layoutParameters.Height = _heightInPixels;
                    LayoutParameters = layoutParameters;
                }
            }
        }

        public float Width
        {
            get { return _width; }
            set
            {
                _width = value;
                // At density 2, a width of 120 dp is stored as 240 px.
                _widthInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, _width, Context.Resources.DisplayMetrics);
                var layoutParameters = LayoutParameters;
                if (layoutParameters != null)
                {
                    layoutParameters.Width = _widthInPixels;
                    LayoutParameters = layoutParameters;
                }
            }
        }


        #endregion


        #region Drawable

        public string ImageResource
        {
            get { return _imageResource; }
            set
            {
                _imageResource = value;

                // A null drawable leaves the current icon unchanged.
                var drawable = (DrawableUtils.GetDrawableForName(_imageResource, Context));
                if (drawable != null)
                {
                    // The drawable is wrapped so that a tint list can be applied to it.
                    drawable = DrawableCompat.Wrap(drawable);
                    // The second argument is the top slot, so the icon sits above the text at its
                    // intrinsic size, with 10 dp between them.
                    SetCompoundDrawablesWithIntrinsicBounds(null, drawable, null, null);
                    CompoundDrawablePadding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, Context.Resources.DisplayMetrics);

                    // The icon uses the same colours as the text: one colour for idle and pressed,
                    // another when disabled.
                    DrawableCompat.SetTintList(drawable, DrawableUtils.GetColorStateList(ColorIconAndText, ColorIconAndText, ColorIconAndTextDisabled));
                }
            }
        }


        #endregion


        #region TextStyle

        public MileFen.Core.Enums.FontStyle FontStyle
        {
            get
            {
                return _fontStyle;
            }
            set
            {
                _fontStyle = value;

                // The enum value is mapped to a typeface. If no typeface is found, the current one
                // stays.
                var typeface = MileFen.Droid.Resources.Utils.ResourceUtils.FontForFontStyle(value);
                if(typeface != null) 
                {
                    SetTypeface(typeface, Android.Graphics.TypefaceStyle.Normal);
                }
            }
        }


        #endregion


        #region Disposable

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handler added in SetDefaultBehaviour.
                Click -= OnButtonClicked;
            }
            base.Dispose(disposing);
        }

        #endregion


        #region ReadAttributes

        private void ReadAttributes(Context context, IAttributeSet attributes)
        {
            try
            {
                var attributeArray = context.ObtainStyledAttributes(attributes, Resource.Styleable.BaseImageTextButton);

                var imageResource = attributeArray.GetString(Resource.Styleable.BaseImageTextButton_ImageResource);
                if (!string.IsNullOrEmpty(imageResource))
                {
                    ImageResource = imageResource;
                }

                // -1 marks an absent attribute. GetDimension returns pixels, so the value is
                // converted back to dp before it is passed to Height.
                var height = attributeArray.GetDimension(Resource.Styleable.BaseImageTextButton_Height, -1f);
                if (!height.Equals(-1f))
                {
                    Height = height / context.Resources.DisplayMetrics.Density;
                    RequestLayout();
                }

                var width = attributeArray.GetDimension(Resource.Styleable.BaseImageTextButton_Width, -1f);
                if (!width.Equals(-1f))
                {
                    Width = width / context.Resources.DisplayMetrics.Density;
                    RequestLayout();
                }

                // Read last. If the attribute is missing, this sets Enabled to true, which
                // replaces any enabled state set by the base constructor from XML.
                IsDisabled = attributeArray.GetBoolean(Resource.Styleable.BaseImageTextButton_IsDisabled, false);
            }
            catch (Exception e)
            {
                // Exceptions are written to debug output and not rethrown, so attributes read
                // before the failure stay applied.
                Debug.WriteLine(e);
            }

        }

        #endregion


        #region SetupDefaultBehaviour

        private void SetDefaultBehaviour()
        {
            // Padding is 20 dp above and below and 15 dp at the sides, converted to pixels for the
            // current density.
            var paddingVertical = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 20, Context.Resources.DisplayMetrics);
            var paddingHorizontal = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 15, Context.Resources.DisplayMetrics);

            // Starts with empty text. Long text is shortened in the middle and kept on one line.
            Text = string.Empty;
            // Turns off the press animation from the theme, such as elevation changes.
            StateListAnimator = null;
            Gravity = GravityFlags.Center;
            Ellipsize = TextUtils.TruncateAt.Middle;
            SetAllCaps(false);
            SetIncludeFontPadding(false);
            SetSingleLine();
            SetPadding(paddingHorizontal, paddingVertical, paddingHorizontal, paddingVertical);

            Click += OnButtonClicked;
        }

        #endregion


        #region ColorForState

        private void SetColorForState()
        {
            SetTextColor(DrawableUtils.GetColorStateList(ColorIconAndText, ColorIconAndText, ColorIconAndTextDisabled));

            // Plain fills with corner radius 0 and border thickness 0; the border colour is the
            // fill colour.
            var backgroundIdle = DrawableUtils.GetBorderDrawable(Context, ColorBackgroundIdle, 0, ColorBackgroundIdle, 0);
            var backgroundPressed = DrawableUtils.GetBorderDrawable(Context, ColorBackgroundPressed, 0, ColorBackgroundPressed, 0);
            var backgroundDisabled = DrawableUtils.GetBorderDrawable(Context, ColorBackgroundDisabled, 0, ColorBackgroundDisabled, 0);
            // The three drawables are passed in the order idle, pressed, disabled. The background
            // is replaced only when a state list is returned.
            var drawableState = DrawableUtils.GetStateListDrawable(backgroundIdle, backgroundPressed, backgroundDisabled);
            if (drawableState != null)
            {
                Background = drawableState;
            }
        }

        #endregion


        #region Clicking
        private void OnButtonClicked(object sender, EventArgs e)
        {
            // Listeners are called in order: the event, then the action, then the command. The
            // command is started without being awaited.
            Clicked?.Invoke(this, null);
            ClickedAction?.Invoke();
            ClickCommand?.ExecuteAsync(null);
        }
        #endregion
    }
}
