/*
 * A text-only Android button whose background and text colours come from TextButtonBackground and
 * TextButtonTextColor objects, which are turned into state drawables and colour lists. Each
 * constructor applies fixed defaults, then Initialize creates empty colour objects and calls
 * ApplyStyle, which subclasses may override, then reads XML attributes. Only the height is managed
 * here; the width comes from the layout. Disabling writes Android's enabled state directly,
 * because the Enabled override ignores writes.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Interop;
using MvvmCross;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms;
using MileFen.Core.Definitions.Atoms.Buttons;
using MileFen.Core.Enums;
using MileFen.Droid.Resources.Utils;
using Debug = System.Diagnostics.Debug;

namespace MileFen.Droid.Source.Atoms.Buttons.TextButtons
{
    public abstract class BaseTextButton: Button, ITextButton
    {
        #region Fields

        private TextButtonBackground _background;

        private TextButtonTextColor _textColor;

        private int _heightInPixels;

        private float _height;

        private FontStyle _fontStyle;

        private bool _isAlternative;

        #endregion

        #region Layout

        /// <summary>
        /// Only the incoming height is replaced, by the stored pixel height; the width stays as
        /// given. The stored height is 0 until Height is assigned.
        /// </summary>
        public override ViewGroup.LayoutParams LayoutParameters
        {
            get => base.LayoutParameters;
            set
            {
                value.Height = _heightInPixels;
                base.LayoutParameters = value;
            }
        }

        public float Height
        {
            get => _height;
            set
            {
                _height = value;
                // At density 2, a height of 44 dp is stored as 88 px.
                _heightInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, value, Context.Resources.DisplayMetrics);
                var layoutParamaters = LayoutParameters;
                if (layoutParamaters != null)
                {
                    layoutParamaters.Height = _heightInPixels;
                    LayoutParameters = layoutParamaters;
                }
            }
        }

        #endregion

        #region TextStyle

        public FontStyle FontStyle
        {
            get
            {
                return _fontStyle;
            }
            set
            {
                _fontStyle = value;

                var typeface = MileFen.Droid.Resources.Utils.ResourceUtils.FontForFontStyle(value);
                if (typeface != null)
                {
                    SetTypeface(typeface, Android.Graphics.TypefaceStyle.Normal);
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
                if (_isAlternative == value) return;
                _isAlternative = value;
                ApplyStyle();
            }
        }

        public bool IsDisabled
        {
            get => !base.Enabled;
            // Goes through base.Enabled because the Enabled setter below ignores writes.
            set => base.Enabled = !value;
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set { }
        }

        #endregion

        public Action ClickedAction { get; set; }

        public IMvxAsyncCommand ClickCommand { get; set; }

        #region Events

        public event EventHandler Clicked;

        #endregion

        #region Constructor

        protected BaseTextButton(Context context) : base(context)
        {
            SetDefaultBehaviour();
            Initialize();
        }

        protected BaseTextButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
            SetDefaultBehaviour();
            Initialize();
        }

        protected BaseTextButton(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            SetDefaultBehaviour();
            Initialize();
            ReadAttributes(context, attributes);
        }

        protected BaseTextButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
            SetDefaultBehaviour();
            Initialize();
            ReadAttributes(context, attributes);
        }

        #endregion

        #region Background

        public TextButtonBackground GetBackground()
        {
            return _background;
        }

        /// <summary>
        /// The object is stored even when null; a null value leaves the current Background
        /// unchanged. The idle, pressed and disabled drawables share one corner radius and differ
        /// in fill colour, border colour and border thickness.
        /// </summary>
        public void SetBackground(TextButtonBackground background)
        {
            _background = background;

            if (_background == null) return;
            var drawableStateNormal = DrawableUtils.GetBorderDrawable(Context, _background.BackgroundColorIdle, _background.CornerRadius, _background.BorderColorIdle, _background.BorderThicknessIdle);
            var drawableStatePressed = DrawableUtils.GetBorderDrawable(Context, _background.BackgroundColorPressed, _background.CornerRadius, _background.BorderColorPressed, _background.BorderThicknessPressed);
            var drawableStateDisabled = DrawableUtils.GetBorderDrawable(Context, _background.BackgroundColorDisabled, _background.CornerRadius, _background.BorderColorDisabled, _background.BorderThicknessDisabled);
            var drawableState = DrawableUtils.GetStateListDrawable(drawableStateNormal, drawableStatePressed, drawableStateDisabled);
            if (drawableState != null)
            {
                Background = drawableState;
            }
        }

        #endregion

        #region TextButton

        public TextButtonTextColor GetTextColor()
        {
            return _textColor;
        }

        /// <summary>
        /// Overload that takes the colour object. The call inside it receives a ColorStateList, so
        /// it goes to the TextView method with that parameter type.
        /// </summary>
        public void SetTextColor(TextButtonTextColor textColor)
        {
            _textColor = textColor;

            if (_textColor != null)
            {
                var colorState = DrawableUtils.GetColorStateList(_textColor.TextColorIdle, _textColor.TextColorPressed, _textColor.TextColorDisabled);

                if (colorState != null)
                {
                    SetTextColor(colorState);
                }
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the background and text colours from the stored objects. It runs during
        /// construction and whenever IsAlternative changes.
        /// </summary>
        public virtual void ApplyStyle()
        {
            SetBackground(_background);
            SetTextColor(_textColor);
        }

        #region Disposable

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Click -= OnButtonClicked;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Initialize

        private void Initialize()
        {
            // Both objects exist before ApplyStyle and ReadAttributes run, so the background
            // corner radius can be written without a null check.
            _background = new TextButtonBackground();
            _textColor = new TextButtonTextColor();
            ApplyStyle();
        }

        #endregion

        #region ReadAttributes

        private void ReadAttributes(Context context, IAttributeSet attributes)
        {
            try
            {
                var attributeArray = context.ObtainStyledAttributes(attributes, Resource.Styleable.BaseTextButton);

                // Only true causes a restyle: false equals the starting value, so the setter
                // returns early.
                IsAlternative = attributeArray.GetBoolean(Resource.Styleable.BaseTextButton_IsAlternative, false);
                IsDisabled = attributeArray.GetBoolean(Resource.Styleable.BaseTextButton_IsDisabled, false);

                // -1 marks a missing attribute. Any other integer is cast to FontStyle as it is.
                var fontStyleOrdinal = attributeArray.GetInt(Resource.Styleable.BaseTextButton_FontStyle, -1);
                if (fontStyleOrdinal != -1)
                {
                    FontStyle = (FontStyle)fontStyleOrdinal;
                }

                var height = attributeArray.GetDimension(Resource.Styleable.BaseTextButton_Height, -1);
                if (!height.Equals(-1f))
                {
                    Height = height / context.Resources.DisplayMetrics.Density;
                    RequestLayout();
                }

                var cornerRadius = attributeArray.GetDimension(Resource.Styleable.BaseTextButton_CornerRadius, -1);
                if (!cornerRadius.Equals(-1f))
                {
                    // Unlike the height, the corner radius is passed on in pixels without dividing
                    // by the density.
                    _background.CornerRadius = cornerRadius;
                    SetBackground(_background);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
            }
        }

        #endregion

        #region SetupDefaultBehaviour

        private void SetDefaultBehaviour()
        {
            // These padding values are raw pixels, not dp.
            SetPadding(20, 0, 20, 0);
            SetAllCaps(false);
            StateListAnimator = null;
            SetIncludeFontPadding(false); 
            Gravity = GravityFlags.Center;
            SetMaxLines(1);
            SetSingleLine(true);
            Ellipsize = TextUtils.TruncateAt.End;
            Click += OnButtonClicked;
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
