/*
 * Wraps content in a LinearLayout whose background is a new GradientDrawable each time the corner
 * radius or colour changes, while padding and elevation go straight onto the view itself. The
 * constructor builds the first background with radius 0 and a white fill, and later property sets
 * only replace it.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Rounded bubble around chat content: a vertical or horizontal layout whose background is a
    /// rounded rectangle in BubbleBackgroundColor, with BubblePadding inside and ShadowHeight as
    /// elevation.
    /// </summary>
    public class ChatBubble : LinearLayout
    {
        private int _cornerRadius;
        private int _shadowHeight;
        private int _bubblePadding;
        private Color _bubbleBackgroundColor = Color.White;

        public ChatBubble(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ChatBubble(Context context) : this(context, null) { }

        public ChatBubble(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // The Java-reference constructor does not run this, so a bubble made that way gets no
            // drawable background until CornerRadius or BubbleBackgroundColor is set.
            UpdateBackground();
        }

        public int CornerRadius { get => _cornerRadius; set { _cornerRadius = value; UpdateBackground(); } }

        /// <summary>
        /// The same integer goes to Elevation, so the shadow depth is in pixels, not dp.
        /// </summary>
        public int ShadowHeight { get => _shadowHeight; set { _shadowHeight = value; Elevation = value; } }

        /// <summary>
        /// Puts the one value on all four sides, replacing any padding set earlier, including
        /// padding from XML.
        /// </summary>
        public int BubblePadding { get => _bubblePadding; set { _bubblePadding = value; SetPadding(value, value, value, value); } }

        public Color BubbleBackgroundColor { get => _bubbleBackgroundColor; set { _bubbleBackgroundColor = value; UpdateBackground(); } }

        private void UpdateBackground()
        {
            // A fresh drawable on each call means the previous background is dropped, not changed;
            // the radius is passed in pixels.
            var background = new GradientDrawable();
            background.SetColor(_bubbleBackgroundColor);
            background.SetCornerRadius(_cornerRadius);
            Background = background;
        }
    }
}
