/*
 * A text view that renders an HTML string and applies styling such as line height, letter spacing,
 * font, colours and selectability. Each constructor first calls the subclass's ApplyStyle for
 * default styling. When inflated from XML it then reads the layout attributes, so values set there
 * override those defaults. Setting Html rewrites list tags to custom names before parsing, so the
 * nested ListTagHandler draws bullets and numbers itself. Any "<a href=" in the text turns on link
 * clicking and a single link colour.
 */
using System.Diagnostics;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using MvvmCross.Plugin.Color.Platforms.Android;
using MileFen.Core.Definitions.Atoms.HtmlTextFields;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Utils;
using MileFen.Droid.Resources.Utils;
using Exception = System.Exception;
using String = System.String;

namespace MileFen.Droid.Source.Atoms.HtmlTextFields
{
    public abstract class BaseHtmlTextField : TextView, IHtmlTextField
    {
        #region Variables

        /// <summary>
        /// Holds the HTML after SetHtmlContent has renamed its list tags, so the getter returns the
        /// rewritten markup rather than the string that was assigned.
        /// </summary>
        private string _html;
        private float _lineHeight;
        private float _kerning;
        private FontStyle _fontStyle;
        private System.Drawing.Color _textColor;
        private bool _textSelectable;
        
        #endregion
        
        #region Abstract method

        public abstract void ApplyStyle();
        #endregion
        
        #region Properties
        
        public string Html
        {
            get => _html;
            set
            {
                _html = value;
                SetHtmlContent();
            }
        }
        
        /// <summary>
        /// Converts the sp value to pixels and adds the difference from TextSize as extra line
        /// spacing; for example, 20sp at 2x density gives 40px, and with TextSize 28px the extra
        /// spacing is 12px. Top and bottom padding are cleared first.
        /// </summary>
        public float LineHeight
        {
            get => _lineHeight;
            set
            {
                var textSize = TextSize;
                var valuePx = TypedValue.ApplyDimension(ComplexUnitType.Sp, value, Resources.DisplayMetrics);
                SetPadding(PaddingLeft, 0, PaddingRight, 0);
                var spacing = valuePx - textSize;
                SetLineSpacing(spacing, 1);
                _lineHeight = valuePx + spacing;
            }
        }
        
        /// <summary>
        /// Letter spacing is measured in ems and takes one thirtieth of the value, so a Kerning of
        /// 3 gives 0.1.
        /// </summary>
        public float Kerning
        {
            get => _kerning;
            set
            {
                _kerning = value;
                LetterSpacing = value / 30;
            }
        }
        
        public FontStyle FontStyle
        {
            get => _fontStyle;
            set
            {
                _fontStyle = value;
                
                var typeface = ResourceUtils.FontForFontStyle(value);
                
                // A null typeface from the lookup leaves the current typeface in place, but the
                // style is still stored.
                if(typeface != null)
                    SetTypeface(typeface, TypefaceStyle.Normal);
            }
        }
        
        public System.Drawing.Color TextColor
        {
            get => _textColor;
            set
            {
                _textColor = value;
                SetTextColor(value.ToNativeColor());
            }
        }
        
        public bool TextSelectable
        {
            get => _textSelectable;
            set
            {
                _textSelectable = value;
                SetTextIsSelectable(_textSelectable);
            }
        }

        /// <summary>
        /// Unlike the other properties, setting this does not restyle the view; the colour is
        /// applied only the next time SetHtmlContent runs with links present.
        /// </summary>
        public System.Drawing.Color LinkTextColor { get; set; }

        #endregion
        
        #region Constructor

        protected BaseHtmlTextField(Context context) : base(context)
        {
            Intialize();
        }

        protected BaseHtmlTextField(System.IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
            Intialize();
        }

        /// <summary>
        /// ApplyStyle runs before the XML attributes are read, so any attribute given in the layout
        /// overrides the default style.
        /// </summary>
        protected BaseHtmlTextField(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            Intialize();
            ReadAttributes(context, attributes);
        }

        protected BaseHtmlTextField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
            Intialize();
            ReadAttributes(context, attributes);
        }
        
        #endregion

        private void Intialize()
        {
            ApplyStyle();
        }

        /// <summary>
        /// Each attribute is applied only when it differs from its sentinel:
        /// ColorUtils.UndefinedColor for colours and -1 for the font style. Any exception is logged
        /// and swallowed, so attributes read before the failure stay applied.
        /// </summary>
        private void ReadAttributes(Context context, IAttributeSet attributes)
        {
            try
            {
                var typedArray = context.ObtainStyledAttributes(attributes, Resource.Styleable.BaseHtmlTextField);

                var textLANVEVEXColor = typedArray.GetColor(Resource.Styleable.BaseHtmlTextField_TextColor, ColorUtils.UndefinedColor.ToArgb());
                if (textLANVEVEXColor.ToArgb() != ColorUtils.UndefinedColor.ToArgb())
                    TextColor = System.Drawing.Color.FromArgb(textLANVEVEXColor.A, textLANVEVEXColor.R, textLANVEVEXColor.G, textLANVEVEXColor.B);

                var linkTextLANVEVEXColor = typedArray.GetColor(Resource.Styleable.BaseHtmlTextField_LinkTextColor, ColorUtils.UndefinedColor.ToArgb());
                if (linkTextLANVEVEXColor.ToArgb() != ColorUtils.UndefinedColor.ToArgb())
                {
                    LinkTextColor = System.Drawing.Color.FromArgb(linkTextLANVEVEXColor.A, linkTextLANVEVEXColor.R, linkTextLANVEVEXColor.G, linkTextLANVEVEXColor.B);
                    // The LinkTextColor setter does not re-render, so the content is rebuilt here
                    // to pick up the new link colour.
                    SetHtmlContent();
                }
                
                var fontStyle = typedArray.GetInt(Resource.Styleable.BaseHtmlTextField_FontStyle, -1);
                if (fontStyle != -1)
                    FontStyle = (FontStyle) fontStyle;
                
                // When the attribute is absent, this falls back to the value ApplyStyle already
                // set.
                TextSelectable = typedArray.GetBoolean(Resource.Styleable.BaseHtmlTextField_TextSelectable, _textSelectable);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
            }
        }

        #region Html Content Setup

        /// <summary>
        /// An empty or null Html returns early and leaves whatever text the view already shows.
        /// </summary>
        private void SetHtmlContent()
        {
            if (string.IsNullOrEmpty(_html))
                return;

            // Html.FromHtml passes only tags it does not recognise to the tag handler, so renaming
            // the list tags routes them to ListTagHandler.
            _html = _html.Replace("</ul>", "</customUl>");
            _html = _html.Replace("<ul>", "<customUl>");
            _html = _html.Replace("</ol>", "</customOl>");
            _html = _html.Replace("<ol>", "<customOl>");
            _html = _html.Replace("<li>", "<customLi>");
            _html = _html.Replace("</li>", "</customLi>");
            
            // The overload that takes flags exists from API 24 onward. Older versions use the
            // overload without flags.
            if ((int)Build.VERSION.SdkInt >= 24)
                TextFormatted = global::Android.Text.Html.FromHtml(_html, FromHtmlOptions.ModeLegacy, null, new  ListTagHandler());
            else
                TextFormatted = global::Android.Text.Html.FromHtml(_html, null, new ListTagHandler());
            
            // This is a plain substring check, so other spellings of an anchor tag do not enable
            // link clicking or the link colour.
            if (_html.Contains("<a href="))
            {
                var textColor = LinkTextColor.ToNativeColor();
                MovementMethod = LinkMovementMethod.Instance;
                // All three state sets map to the same colour, so links do not change colour when
                // pressed or focused. A negative attribute means that state must be absent.
                SetLinkTextColor(new
                    ColorStateList(new [] { new[] { -global::Android.Resource.Attribute.StateFocused, -global::Android.Resource.Attribute.StatePressed, global::Android.Resource.Attribute.StateEnabled }, new [] { global::Android.Resource.Attribute.StatePressed }, new [] { global::Android.Resource.Attribute.StateFocused } },
                        new [] {  (int) textColor, (int) textColor, (int) textColor }));
            }
        }

        /// <summary>
        /// A new instance is created for each parse, so the list flags and counter start fresh for
        /// each Html value. The two flags show whether list items get a bullet, a number or
        /// nothing.
        /// </summary>
        private class ListTagHandler : Object, Html.ITagHandler
        {
            private const string CustomUlTag = "customUl";
            private const string CustomOlTag = "customOl";
            private const string CustomLiTag = "customLi";

            private bool _isInCustomUl                      = false;
            private bool _isInCustomOl                      = false;
            private int  _oLIndex                           = 1;

            public void HandleTag(bool opening, string tag, IEditable output, Org.Xml.Sax.IXMLReader xmlReader)
            {
                if (String.IsNullOrEmpty(tag))
                    return;

                // The tag is compared ignoring case because the parser may report the tag name in
                // a different case than it was written.
                if (tag.Equals(CustomUlTag, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    if (opening)
                    {
                        _isInCustomUl = true;
                        _isInCustomOl = false;
                    }
                    else
                    {
                        _isInCustomUl = false;
                        _isInCustomOl = false;
                        //Newline after ul
                        output.Append("\n");
                    }
                }

                // Unlike the bullet list, a newline is added on both opening and closing. For
                // example, "<customOl><customLi>A</customLi><customLi>B</customLi></customOl>"
                // produces "\n1 A\n2 B\n\n".
                if (tag.Equals(CustomOlTag, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    if (opening)
                    {
                        // Each new ordered list restarts numbering at 1.
                        _oLIndex = 1;
                        _isInCustomUl = false;
                        _isInCustomOl = true;
                    }
                    else
                    {
                        _isInCustomUl = false;
                        _isInCustomOl = false;
                    }
                    
                    //Newline after ol
                    output.Append("\n");
                }

                // An item outside either list type gets no prefix but still ends with a newline.
                if (tag.Equals(CustomLiTag, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    if (opening)
                    {
                        if (_isInCustomUl)
                        {
                            //Append Bullet character
                            output.Append("• ");
                        }
                        
                        if (_isInCustomOl)
                        {
                            //Append list item index
                            output.Append(_oLIndex + " ");
                            //Increment by 1 for the next one
                            _oLIndex++;
                        }
                    }
                    else
                    {
                        //Newline after li
                        output.Append("\n");
                    }
                }
            }
        }
        #endregion
    }
}
