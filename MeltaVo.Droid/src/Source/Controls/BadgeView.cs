/*
 * Draws a text view as a filled circular badge with its text centered inside. The constructor
 * creates one paint for the circle and one for the text. It then sets the colors and size through
 * property setters, which copy each value into those paints and trigger a redraw or relayout.
 * OnMeasure and Draw both size the badge from the text's measured width and a fixed sample height.
 * Draw does not call base.Draw, so the circle and text come only from these two paints.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using MeltaVo.Core.Utils;
using AndroidApp = Android;

using AndroidX.AppCompat.Widget;
using MvvmCross.Plugin.Color.Platforms.Android;
using Resource = MeltaVo.Droid.Resource;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Controls
{
    public class BadgeView : AppCompatTextView
    {
        private Color mBadgeColor;
        private Color mBadgeTextColor;

        private readonly Paint mBadgePaint;
        /// <summary>
        /// This paint is kept in step with TextSize, the construction-time Typeface and
        /// SetTextColor, because Draw renders the text only through it.
        /// </summary>
        private readonly Paint mTextPaint;

        /// <summary>
        /// A value of -1 marks an unset size; it matches the default given to GetDimensionPixelSize
        /// when the badgeSize attribute is absent.
        /// </summary>
        private int mBadgeSize = -1;
        private int mCanvasSize = 0;

        public BadgeView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        public BadgeView(Context context) : this(context, null) { }

        public BadgeView(Context context, IAttributeSet attributes) : this(context, attributes, Resource.Attribute.BadgeViewStyle) { }

        public BadgeView(Context context, IAttributeSet attributes, int defSyle) : base(context, attributes, defSyle)
        {
            // The paints have to exist before the property setters below run, since each setter
            // writes into one of them.
            mBadgePaint = new Paint();
            mBadgePaint.AntiAlias = true;

            mTextPaint = new Paint();
            mTextPaint.TextSize = TextSize;
            mTextPaint.SetTypeface(Typeface);

            var defaultTextColor = ThemeUtilities.ObtainThemeColor(base.Context, Resource.Attribute.tileLegendTextColor);
            var defaultBadgeColor = ThemeUtilities.ObtainThemeColor(base.Context, Resource.Attribute.colorAccent);

            var attributeValues = context.ObtainStyledAttributes(attributes, Resource.Styleable.BadgeView, defSyle, Resource.Style.Remington_BadgeView);

            BadgeColor = ((System.Drawing.Color)new MileFen.Core.Common.Models.OpcoOverrideColor(
                MileFen.Core.Resources.OpcoColors.SolneriaColors.BrandSenary,
                MileFen.Core.Resources.OpcoColors.RalrenorColors.BrandPrimary2Shade20,
                MileFen.Core.Resources.OpcoColors.PrinoraColors.BrandPrimary4Shade20)).ToNativeColor();

            BadgeSize = attributeValues.GetDimensionPixelSize(Resource.Styleable.BadgeView_badgeSize, -1);
            // When the badgeTextColor attribute is absent, the text color falls back to the
            // theme's colorAccent value.
            BadgeTextColor = attributeValues.GetColor(Resource.Styleable.BadgeView_badgeTextColor, (int)defaultBadgeColor);

            // Recycle releases the typed array, so every attribute read has to come before it.
            attributeValues.Recycle();
            this.AlignCenter();
        }

        public Color BadgeColor
        {
            get => mBadgeColor;
            set
            {
                mBadgeColor = value;
                mBadgePaint.Color = mBadgeColor;
                Invalidate();
            }
        }

        public Color BadgeTextColor
        {
            get => mBadgeTextColor;
            set
            {
                mBadgeTextColor = value;
                mTextPaint.Color = value;
                Invalidate();
            }
        }

        public override float TextSize
        {
            get { return base.TextSize; }
            set
            {
                // The size is copied into mTextPaint so that measuring and drawing use it, and
                // RequestLayout is needed because OnMeasure derives the badge side from the text
                // size.
                base.TextSize = value;
                mTextPaint.TextSize = value;
                RequestLayout();
            }
        }

        public int BadgeSize
        {
            get => mBadgeSize;
            set
            {
                mBadgeSize = value;
                RequestLayout();
                Invalidate();
            }
        }

        public override void SetTextColor(Color color)
        {
            base.SetTextColor(color);
            mTextPaint.Color = color;
            Invalidate();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The view is a square whose side is the larger of the text width and height, plus 10
            // dp; at density 2 with text 30 px wide and 20 px high, the side is 30 + 20 = 50.
            var mHeight = GetTextHeight();
            var mWidth = (int)mTextPaint.MeasureText(Text);
            var mOffset = (int)(Resources.DisplayMetrics.Density * 10);
            var mMinmum = (mWidth > mHeight ? mWidth : mHeight) + mOffset;
            SetMeasuredDimension(mMinmum, mMinmum);
        }

        private int GetTextHeight()
        {
            var mTextSpace = new TextPaint(PaintFlags.SubpixelText | PaintFlags.AntiAlias);
            mTextSpace.TextSize = TextSize;
            mTextSpace.SetTypeface(Typeface);

            int mLines = 0, mIndex = 0;

            while (mIndex < Text.Length - 1)
            {
                mIndex += mTextSpace.BreakText(Text, mIndex, Text.Length, true, 500, null);
                mLines++;
            }

            Rect bounds = new Rect();
            // The height comes from the bounds of the fixed sample "Py", which has both an
            // ascender and a descender, so it does not change with the actual characters.
            mTextSpace.GetTextBounds("Py", 0, 2, bounds);

            return bounds.Height();
        }

        public override void Draw(Canvas canvas)
        {
            // The circle's diameter is the larger of the canvas width and height, and its center
            // is at half that size on both axes.
            mCanvasSize = canvas.Width;
            if (mCanvasSize < canvas.Height)
            {
                mCanvasSize = canvas.Height;
            }

            var mMiddle = mCanvasSize / 2;
            canvas.DrawCircle(mMiddle, mMiddle, mCanvasSize / 2, mBadgePaint);

            var mHeight = GetTextHeight();
            var mWidth = (int)mTextPaint.MeasureText(Text);

            // The text is centered horizontally, and its baseline sits a third of the sample
            // height below the center; a 50 px canvas, 30 px text width and 21 px height give x =
            // 10 and y = 32.
            var mStartPointX = mMiddle - mWidth / 2;
            var mStartPointY = (mMiddle + (mHeight / 3));

            canvas.DrawText(Text, mStartPointX, mStartPointY, mTextPaint);
        }
    }
}
