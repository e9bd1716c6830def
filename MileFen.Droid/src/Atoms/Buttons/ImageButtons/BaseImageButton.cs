/*
 * A clickable Android image button whose size and padding are set in dp and whose icon colour
 * changes with its state. Each constructor first applies fixed defaults, then the style from the
 * subclass's ApplyStyle, and, when inflated from XML, the custom attributes last, so attribute
 * values override the style. The icon colour is a SrcIn colour filter: SetIconTintForState picks
 * the idle or disabled tint, and OnTouchEvent switches between the pressed and idle tints. A click
 * is passed on to the Clicked event, then ClickedAction, then ClickCommand.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text.Format;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Graphics;
using Java.Interop;
using MvvmCross.Commands;
using MvvmCross.Plugin.Color.Platforms.Android;
using MileFen.Core.Definitions.Atoms.Buttons;
using ColorUtils = MileFen.Core.Resources.Utils.ColorUtils;
using Color = System.Drawing.Color;
using Debug = System.Diagnostics.Debug;
using MileFen.Droid.Resources.Utils;

namespace MileFen.Droid.Source.Atoms.Buttons.ImageButtons
{
    /// <summary>
    /// Subclasses supply ApplyStyle, which runs during construction and again whenever
    /// IsAlternative changes.
    /// </summary>
    public abstract class BaseImageButton : Android.Widget.ImageButton, IImageButton
    {
        #region Fields

        /// <summary>
        /// Each size is stored twice, in pixels and in dp, and every setter updates both. For
        /// example, at density 2 a Height of 48 dp is stored as 96 px.
        /// </summary>
        private int _heightInPixels;
        private int _widthInPixels;

        private float _height;
        private float _width;

        /// <summary>
        /// Holds a whole number of pixels: the dp value is cast to int before it is stored here.
        /// </summary>
        private float _paddingImageInPixels;
        private float _paddingImage;

        private string _imageResource;

        private bool _isAlternative;

        private bool _isDisabled;

        private Color _imageTintIdle;
        private Color _imageTintDisabled;

        #endregion

        #region Abstract methods

        public abstract void ApplyStyle();

        #endregion

        #region Layout

        /// <summary>
        /// Layout params assigned from outside, including by a parent layout, also update the
        /// stored dp sizes. The sizes in the params are kept as given and are not replaced by the
        /// stored ones.
        /// </summary>
        public override ViewGroup.LayoutParams LayoutParameters
        {
            get => base.LayoutParameters;
            set
            {
                base.LayoutParameters = value;

                // MATCH_PARENT (-1) and WRAP_CONTENT (-2) are negative and carry no pixel size, so
                // the stored size is left unchanged. A real height of 96 px at density 2 gives
                // _height = 48.
                if (value.Height >= 0)
                {
                    _heightInPixels = value.Height;
                    _height = value.Height / Context.Resources.DisplayMetrics.Density;
                }

                if (value.Width >= 0)
                {
                    _widthInPixels = value.Width;
                    _width = value.Width / Context.Resources.DisplayMetrics.Density;
                }
            }
        }

        public float Height
        {
            get { return _height; }
            set
            {
                _height = value;
                // ApplyDimension turns dp into pixels using the screen density. The cast drops the
                // fraction, so 10.5 dp at density 1.5 (15.75 px) becomes 15 px.
                _heightInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, _height, Context.Resources.DisplayMetrics);
                var layoutParameters = LayoutParameters;
                // Layout params are null until the view has them, so early calls from ApplyStyle
                // only store the size. Otherwise the params are assigned back so the layout sees
                // the new height.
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
                _widthInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, _width, Context.Resources.DisplayMetrics);
                // Same dp-to-pixel conversion as Height, applied to the width.
                var layoutParameters = LayoutParameters;
                if (layoutParameters != null)
                {
                    layoutParameters.Width = _widthInPixels;
                    LayoutParameters = layoutParameters;
                }
            }
        }

        public float PaddingImage
        {
            get => _paddingImage;
            set
            {
                _paddingImage = value;
                // The padding is equal on all four sides. It shrinks the area that FitCenter
                // scales the image into, so a larger value gives a smaller icon inside the same
                // button size.
                _paddingImageInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, value, Context.Resources.DisplayMetrics);
                SetPadding((int)_paddingImageInPixels, (int)_paddingImageInPixels, (int)_paddingImageInPixels, (int)_paddingImageInPixels);
            }
        }

        #endregion

        #region Drawable

        public string ImageResource
        {
            get => _imageResource;
            set
            {
                _imageResource = value;
                try
                {
                    // The name is turned into a drawable by DrawableUtils. A null result leaves
                    // the current image in place.
                    var drawable = (DrawableUtils.GetDrawableForName(value, Context));
                    if (drawable != null)
                    {
                        // The same drawable is given for the idle and pressed states and null for
                        // the disabled state, so the image itself does not change with state; only
                        // the colour filter does.
                        var drawableState = DrawableUtils.GetStateListDrawable(drawable, drawable, null);
                        if (drawableState != null)
                        {
                            SetImageDrawable(drawableState);
                        }
                    }

                    // Runs even when no drawable was found, so the current tint is applied again.
                    SetIconTintForState();
                }
                catch (System.Exception e)
                {
                    // Exceptions are written to debug output and not rethrown. _imageResource
                    // already holds the new name even if loading failed.
                    Debug.WriteLine(e);
                }
            }
        }

        #endregion

        #region Button states

        public bool IsAlternative
        {
            get => _isAlternative;
            set
            {
                // Assigning the current value does nothing. A real change runs ApplyStyle again,
                // which resets sizes, padding and tints to the style and replaces values set from
                // XML or code.
                if (_isAlternative == value) return;
                _isAlternative = value;
                ApplyStyle();
            }
        }

        public bool IsDisabled
        {
            get => _isDisabled;
            set
            {
                _isDisabled = value;
                // Disabling is only visual here. The view is kept enabled, so touches and clicks
                // still reach OnTouchEvent and OnButtonClicked.
                base.Enabled = true;
                SetIconTintForState();
            }
        }

        public override bool Enabled
        {
            get => base.Enabled;
            // Writes are ignored, so the Android enabled state can't be changed through this
            // property; IsDisabled is the switch.
            set { }
        }

        #endregion

        #region Color

        public Color ImageTintIdle
        {
            get => _imageTintIdle;
            set
            {
                _imageTintIdle = value;
                SetIconTintForState();
            }
        }

        /// <summary>
        /// Read only when a touch goes down, so setting it does not change the current filter.
        /// </summary>
        public Color ImageTintPressed { get; set; }

        public Color ImageTintDisabled
        {
            get => _imageTintDisabled;
            set
            {
                _imageTintDisabled = value;
                SetIconTintForState();
            }
        }

        #endregion

        public IMvxAsyncCommand ClickCommand { get; set; }
        public System.Action ClickedAction { get; set; }

        #region  Events

        public event System.EventHandler Clicked;

        #endregion

        /// <summary>
        /// When not disabled, a Down action applies the pressed tint and an Up action applies the
        /// idle tint. Other actions leave the filter as it is. The base handler still runs, so
        /// click detection continues.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!IsDisabled)
            {
                if (e.Action == MotionEventActions.Down)
                {
                    SetColorFilter(BlendModeColorFilterCompat.CreateBlendModeColorFilterCompat(ImageTintPressed.ToNativeColor(), BlendModeCompat.SrcIn));
                }
                else if (e.Action == MotionEventActions.Up)
                {
                    SetColorFilter(BlendModeColorFilterCompat.CreateBlendModeColorFilterCompat(ImageTintIdle.ToNativeColor(), BlendModeCompat.SrcIn));
                }
            }

            return base.OnTouchEvent(e);
        }

        #region constructor

        protected BaseImageButton(Context context) : base(context)
        {
            SetDefaultBehaviour();
            Initialize();
        }

        protected BaseImageButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
            SetDefaultBehaviour();
            Initialize();
        }

        /// <summary>
        /// Attributes are read after Initialize so that XML values override the style.
        /// </summary>
        protected BaseImageButton(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            SetDefaultBehaviour();
            Initialize();
            ReadAttributes(context, attributes);
        }

        protected BaseImageButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
            SetDefaultBehaviour();
            Initialize();
            ReadAttributes(context, attributes);
        }

        #endregion

        #region disposable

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

        #region initialisation

        private void Initialize()
        {
            // Calls the subclass's ApplyStyle from the base constructor, before any constructor
            // body of the subclass has run.
            ApplyStyle();
        }

        #endregion

        #region readAttributes

        private void ReadAttributes(Context context, IAttributeSet attributes)
        {
            try
            {
                var attributeArray = context.ObtainStyledAttributes(attributes, Resource.Styleable.BaseImageButton);

                // Read before the tints so that each tint setter below already applies the filter
                // for the correct state.
                IsDisabled = attributeArray.GetBoolean(Resource.Styleable.BaseImageButton_IsDisabled, false);

                var imageResource = attributeArray.GetString(Resource.Styleable.BaseImageButton_ImageResource);
                if (!string.IsNullOrEmpty(imageResource))
                {
                    ImageResource = imageResource;
                }

                var imageTintIdleArgbValue = attributeArray.GetColor(Resource.Styleable.BaseImageButton_ImageTintIdle, ColorUtils.UndefinedColor.ToArgb());
                // The undefined colour marks a missing attribute. A colour set to exactly that
                // value is therefore ignored as well.
                if (imageTintIdleArgbValue.ToArgb() != ColorUtils.UndefinedColor.ToArgb())
                {
                    // Copies the Android colour into a System.Drawing.Color one channel at a time,
                    // keeping alpha.
                    ImageTintIdle = Color.FromArgb(imageTintIdleArgbValue.A, imageTintIdleArgbValue.R, imageTintIdleArgbValue.G, imageTintIdleArgbValue.B);
                }

                var imageTintPressedArgbValue = attributeArray.GetColor(Resource.Styleable.BaseImageButton_ImageTintPressed, ColorUtils.UndefinedColor.ToArgb());
                if (imageTintPressedArgbValue.ToArgb() != ColorUtils.UndefinedColor.ToArgb())
                {
                    ImageTintPressed = Color.FromArgb(imageTintPressedArgbValue.A, imageTintPressedArgbValue.R, imageTintPressedArgbValue.G, imageTintPressedArgbValue.B);
                }

                var imageTintDisabledArgbValue = attributeArray.GetColor(Resource.Styleable.BaseImageButton_ImageTintDisabled, ColorUtils.UndefinedColor.ToArgb());
                if (imageTintDisabledArgbValue.ToArgb() != ColorUtils.UndefinedColor.ToArgb())
                {
                    ImageTintDisabled = Color.FromArgb(imageTintDisabledArgbValue.A, imageTintDisabledArgbValue.R, imageTintDisabledArgbValue.G, imageTintDisabledArgbValue.B);
                }

                // The pixel dimension is converted to dp before being passed on.
                var height = attributeArray.GetDimension(Resource.Styleable.BaseImageButton_Height, -1);
                // -1 marks a missing attribute. After the value is converted to dp, the Height
                // setter turns it back into the same pixel size, for example 144 px → 48 dp → 144
                // px at density 3.
                if (!height.Equals(-1f))
                {
                    Height = height / context.Resources.DisplayMetrics.Density;
                    RequestLayout();
                }

                var width = attributeArray.GetDimension(Resource.Styleable.BaseImageButton_Width, -1);
                if (!width.Equals(-1f))
                {
                    Width = width / context.Resources.DisplayMetrics.Density;
                    RequestLayout();
                }
            }
            catch (System.Exception e)
            {
                Debug.WriteLine(e);
            }
        }

        #endregion

        #region SetupDefaultBehaviour

        private void SetDefaultBehaviour()
        {
            // Turns off the press animation from the theme, such as elevation changes.
            StateListAnimator = null;
            // The background is transparent, so only the tinted image is visible.
            SetBackgroundColor(Color.Transparent.ToNativeColor());
            SetScaleType(ScaleType.FitCenter);
            Click += OnButtonClicked;
        }

        #endregion

        #region Clicking

        private void OnButtonClicked(object sender, System.EventArgs e)
        {
            // Listeners are called in a fixed order: the event first, then the action, then the
            // command.
            Clicked?.Invoke(this, null);
            ClickedAction?.Invoke();
            // The command is started without being awaited, so the handler returns at once.
            ClickCommand?.ExecuteAsync(null);
        }

        #endregion

        #region IconTint

        /// <summary>
        /// SrcIn draws the tint colour only where the image is opaque, so the icon keeps its shape
        /// and takes the tint colour. The disabled tint is chosen when IsDisabled is true;
        /// otherwise the idle tint is used.
        /// </summary>
        private void SetIconTintForState()
        {
            if (!IsDisabled)
            {
                SetColorFilter(BlendModeColorFilterCompat.CreateBlendModeColorFilterCompat(ImageTintIdle.ToNativeColor(), BlendModeCompat.SrcIn));
            }

            if (IsDisabled)
            {
                SetColorFilter(BlendModeColorFilterCompat.CreateBlendModeColorFilterCompat(ImageTintDisabled.ToNativeColor(), BlendModeCompat.SrcIn));

            }
        }

        #endregion
    }
}
