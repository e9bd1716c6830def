/*
 * Wraps an Android TextView so that each style value is stored in a field and pushed to the view
 * when set, and the getters return the stored values. Every constructor turns off font padding and
 * calls the subclass's ApplyStyle, so a preset is in place before callers touch the view. TextSize
 * is kept in sp while base.TextSize is in pixels, and setting either TextSize or
 * LineHeightScaleForTextSize recomputes the extra line spacing from both.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Enums;
using MileFen.Droid.Resources.Utils;
using MileFen.Droid.Source.Extentions;
using TextAlignment = MileFen.Core.Enums.TextAlignment;

namespace MileFen.Droid.Source.Atoms.TextFields
{
    /// <summary>
    /// Base for the design system's text views: subclasses set the preset of their text style
    /// (font, size in sp, line height scale, kerning, colour) in ApplyStyle.
    /// </summary>
    public abstract class BaseTextField : TextView, ITextField
    {
        /// <summary>
        /// Field initializers run before the base constructor, so these defaults already hold when
        /// Initialize calls ApplyStyle. _multipleLines starts true without SetSingleLine being
        /// called, and the getter reports the field, not the view.
        /// </summary>
        private bool _multipleLines = true;
        private bool _textSelectable;
        /// <summary>
        /// Holds the size in sp as last set, while base.TextSize, which UpdateLineHeight reads,
        /// holds the same size in pixels.
        /// </summary>
        private float _textSize;
        private float _lineHeightScaleForTextSize = 1f;
        private float _kerning;
        private TextAlignment _textAlignment;
        private FontStyle _fontStyle;
        private System.Drawing.Color _textTintColor;
        private System.Drawing.Color _backgroundColor;

        protected BaseTextField(Context context) : base(context)
        {
            Initialize();
        }

        protected BaseTextField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
            Initialize();
        }

        protected BaseTextField(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            Initialize();
        }

        protected BaseTextField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
            Initialize();
        }

        public abstract void ApplyStyle();

        private void Initialize()
        {
            // Drops the extra top and bottom padding that TextView adds, so line spacing comes
            // only from the font and from UpdateLineHeight.
            SetIncludeFontPadding(false);
            // Runs inside the base constructor, before any subclass constructor body, so
            // ApplyStyle may rely only on static presets and these fields.
            ApplyStyle();
        }

        public bool IsHidden
        {
            // Only Gone counts as hidden. Invisible reads as not hidden, and setting false always
            // makes the view Visible.
            get => Visibility == ViewStates.Gone;
            set => Visibility = value ? ViewStates.Gone : ViewStates.Visible;
        }

        public bool MultipleLines
        {
            get => _multipleLines;
            set
            {
                _multipleLines = value;
                SetSingleLine(!value);
            }
        }

        public bool TextSelectable
        {
            get => _textSelectable;
            set
            {
                _textSelectable = value;
                SetTextIsSelectable(value);
            }
        }

        /// <summary>
        /// The text size in sp.
        /// </summary>
        public new float TextSize
        {
            get => _textSize;
            set
            {
                _textSize = value;
                // The size has to be applied first, because UpdateLineHeight reads the new pixel
                // size back from base.TextSize.
                SetTextSize(ComplexUnitType.Sp, value);
                UpdateLineHeight();
            }
        }

        public float LineHeightScaleForTextSize
        {
            get => _lineHeightScaleForTextSize;
            set
            {
                _lineHeightScaleForTextSize = value;
                UpdateLineHeight();
            }
        }

        /// <summary>
        /// The line height in pixels: the text size times the line height scale.
        /// </summary>
        public new float LineHeight => base.TextSize * _lineHeightScaleForTextSize;

        public float Kerning
        {
            get => _kerning;
            set
            {
                _kerning = value;
                // Android letter spacing is in ems, so a Kerning of 1.5 gives 0.05 em.
                LetterSpacing = value / 30;
            }
        }

        public new TextAlignment TextAlignment
        {
            get => _textAlignment;
            set
            {
                _textAlignment = value;
                switch (value)
                {
                    case TextAlignment.Center:
                        // Only the horizontal bits are replaced. For example, CenterVertical|Start
                        // set to End becomes CenterVertical|End, and the default branch handles
                        // Start and any other value.
                        Gravity = GravityFlags.CenterHorizontal | (Gravity & GravityFlags.VerticalGravityMask);
                        break;
                    case TextAlignment.End:
                        Gravity = GravityFlags.End | (Gravity & GravityFlags.VerticalGravityMask);
                        break;
                    default:
                        Gravity = GravityFlags.Start | (Gravity & GravityFlags.VerticalGravityMask);
                        break;
                }
            }
        }

        public FontStyle FontStyle
        {
            get => _fontStyle;
            set
            {
                _fontStyle = value;
                var typeface = ResourceUtils.FontForFontStyle(value);
                // If no typeface is found, the current one stays, although the getter still
                // returns the new style.
                if (typeface != null)
                {
                    SetTypeface(typeface, TypefaceStyle.Normal);
                }
            }
        }

        public System.Drawing.Color TextTintColor
        {
            get => _textTintColor;
            set
            {
                _textTintColor = value;
                SetTextColor(value.ToAndroidColor());
            }
        }

        public System.Drawing.Color BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                SetBackgroundColor(value.ToAndroidColor());
            }
        }

        public System.Drawing.Color HtmlLinkTextColor { get; set; }

        private void UpdateLineHeight()
        {
            // Adds textSize × (scale − 1) pixels to each line on top of the font's own height,
            // with a multiplier of 1. For example, 32 px text at scale 1.5 gets 16 px more, and
            // scale 1 adds nothing.
            SetLineSpacing(base.TextSize * (_lineHeightScaleForTextSize - 1f), 1f);
        }
    }
}
