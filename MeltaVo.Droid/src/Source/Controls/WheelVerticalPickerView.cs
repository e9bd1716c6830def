/*
 * A vertical picker wheel built on PickerWheel.WheelView. It stacks items in a vertical
 * LinearLayout, measures its own size from them, and draws them scrolled so the current item sits
 * centered between two selection divider lines. Drawing composes two bitmaps from the base class:
 * one holds the shifted items with the selector paint over them, and one holds the dividers with
 * the separator paint. Both are then copied to the view canvas. SetSelectorPaintCoeff rebuilds the
 * selector paint's vertical alpha gradient from a blend value and invalidates to redraw.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MeltaVo.Droid.Source.Controls.PickerWheel.Implementations.Vertical;
using MeltaVo.Droid.Source.Controls.PickerWheel.WheelScrolling;
using MeltaVo.Core.Utils;
using Math = System.Math;

namespace MeltaVo.Droid.Source.Controls
{
    public class WheelVerticalPickerView : PickerWheel.WheelView
    {
        #region Constructors
        public WheelVerticalPickerView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public WheelVerticalPickerView(Context context) : this(context, null)
        {
        }

        public WheelVerticalPickerView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.wheelViewStyle)
        {
        }

        public WheelVerticalPickerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Cached row height; zero means it is not yet known.
        /// </summary>
        private int mItemHeight = 0;
        /// <summary>
        /// Written unchecked because the opaque black ARGB value does not fit a signed int literal.
        /// </summary>
        private const int OpaqueBlack = unchecked((int)0xFF000000);

        public int SelectionDividerHeight { get; protected set; }
        #endregion

        #region Base Wheel View

        protected override void LoadAttributes(IAttributeSet attributes, int defStyle, int defaultStyleResource)
        {
            base.LoadAttributes(attributes, defStyle, defaultStyleResource);

            var a = Context.ObtainStyledAttributes(attributes, Resource.Styleable.VerticalWheelView, defStyle,
                defaultStyleResource);
            // Divider thickness in pixels, 2 when the style sets none.
            SelectionDividerHeight = a.GetDimensionPixelSize(Resource.Styleable.VerticalWheelView_selectionDividerHeight, 2);
            a.Recycle();
        }

        protected override int BaseDimension => Height;

        protected override int ItemDimension
        {
            get
            {
                // Once a row has been measured, its height is kept and reused by later calls.
                // Before that, with no measured child, the height is an even share of the view:
                // for example, 300 px and VisibileItemCount 5 give 60.
                if (mItemHeight != 0)
                {
                    return mItemHeight;
                }

                if (ItemsLayout != null && ItemsLayout.GetChildAt(0) != null)
                {
                    mItemHeight = ItemsLayout.GetChildAt(0).MeasuredHeight;
                    return mItemHeight;
                }

                return BaseDimension / VisibileItemCount;
            }
        }

        protected override void MeasureLayout()
        {
            ItemsLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // Children are measured at the inner width, which is the view width minus ItemPadding
            // on each side, with unbounded height.
            ItemsLayout.Measure(MeasureSpec.MakeMeasureSpec(Width - (2 * ItemPadding), MeasureSpecMode.Exactly),
                MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var widthMode = MeasureSpec.GetMode(widthMeasureSpec);
            var heightMode = MeasureSpec.GetMode(heightMeasureSpec);
            var widthSize = MeasureSpec.GetSize(widthMeasureSpec);
            var heightSize = MeasureSpec.GetSize(heightMeasureSpec);

            // rebuild items
            RebuildItems();

            // calculate size
            var width = CalculateLayoutWidth(widthSize, widthMode);

            int height;
            if (heightMode == MeasureSpecMode.Exactly)
            {
                height = heightSize;
            }
            else
            {
                // Without an exact height, the natural height is the row height times the visible
                // count less ItemOffsetPercentage / 100 rows. It is raised to the minimum and,
                // under AtMost, capped to the given size.
                height = Math.Max(ItemDimension * (VisibileItemCount - (ItemOffsetPercentage / 100)), SuggestedMinimumHeight);

                if (heightMode == MeasureSpecMode.AtMost)
                {
                    height = Math.Min(height, heightSize);
                }
            }

            SetMeasuredDimension(width, height);
        }

        /// <summary>
        /// Measures the items unconstrained to find their natural width, adds ItemPadding on both
        /// sides, and applies the minimum and any AtMost cap. It then measures the items again at
        /// the final inner width so their layout matches. Example: natural 200, padding 10 and
        /// AtMost 180 give 220, capped to 180, and the items are remeasured at 160. An exact spec
        /// replaces all of this with its own size.
        /// </summary>
        private int CalculateLayoutWidth(int widthSize, MeasureSpecMode mode)
        {
            if (ItemsLayout == null)
            {
                return widthSize;
            }

            ItemsLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            ItemsLayout.Measure(MeasureSpec.MakeMeasureSpec(widthSize, MeasureSpecMode.Unspecified),
                MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
            var width = ItemsLayout.MeasuredWidth;

            if (mode == MeasureSpecMode.Exactly)
            {
                width = widthSize;
            }
            else
            {
                width += 2 * ItemPadding;

                // Check against our minimum width
                width = Math.Max(width, SuggestedMinimumWidth);

                if (mode == MeasureSpecMode.AtMost && widthSize < width)
                {
                    width = widthSize;
                }
            }

            ItemsLayout.Measure(MeasureSpec.MakeMeasureSpec(width - 2 * ItemPadding, MeasureSpecMode.Exactly),
                MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
            return width;
        }

        protected override BaseWheelScroller CreateWheelScroller(IWheelScrollingListener scrollingListener)
        {
            return new VerticalWheelScroller(Context, scrollingListener);
        }

        /// <summary>
        /// The wheel is vertical, so only the y coordinate drives scrolling.
        /// </summary>
        protected override float GetMotionEventPosition(MotionEvent motion)
        {
            return motion.GetY();
        }

        protected override void CreateItemsLayout()
        {
            // Created only once; later calls keep the existing layout and its items.
            if (ItemsLayout == null)
            {
                ItemsLayout = new LinearLayout(Context)
                {
                    Orientation = Orientation.Vertical
                };
            }
        }

        protected override void DoLayoutItems()
        {
            // The width matches the measured width minus both paddings, as in MeasureLayout.
            ItemsLayout?.Layout(0, 0, MeasuredWidth - 2 * ItemPadding, MeasuredHeight);
        }

        protected override void DrawItems(Canvas canvas)
        {
            canvas.Save();
            var w = MeasuredWidth;
            var h = MeasuredHeight;
            var itemHeight = ItemDimension;

            // Items layout
            SpinBitmap.EraseColor(0);
            // Both canvases draw into SpinBitmap: spinCanvas places the items, and selectorCanvas
            // then paints the selector gradient over them.
            var spinCanvas = new Canvas(SpinBitmap);
            var selectorCanvas = new Canvas(SpinBitmap);

            // Offset that brings the current item to the vertical center. Example: Height 300,
            // rows of 60, and the current item three rows below the first give 180 + (60 - 300) /
            // 2 = 60. After translating by -60 the item spans 120 to 180, centered, and
            // mScrollingOffset shifts it while scrolling.
            var top = ((CurrentItemIndex - FirstItemIndex) * itemHeight) + (itemHeight - Height) / 2;

            spinCanvas.Translate(ItemPadding, -top + mScrollingOffset);
            ItemsLayout.Draw(spinCanvas);

            // Selection divider
            SeperatorBitmap.EraseColor(0);
            var dividerCanvas = new Canvas(SeperatorBitmap);

            if (SelectionDivider != null)
            {
                //  top line bounds

                var dividerOffsetTop = (Height - itemHeight - SelectionDividerHeight) / 2;
                var topOfDividerTop = dividerOffsetTop;
                var topOfDividerBottom = topOfDividerTop + SelectionDividerHeight;
                SelectionDivider.SetBounds(0, topOfDividerTop, w, topOfDividerBottom);
                SelectionDivider.Draw(dividerCanvas);

                // bottom line bounds
                var dividerOffsetBottom = dividerOffsetTop + itemHeight;
                var bottomOfDividerBottom = topOfDividerBottom + itemHeight;
                SelectionDivider.SetBounds(0, dividerOffsetBottom, w, bottomOfDividerBottom);
                SelectionDivider.Draw(dividerCanvas);
            }


            // Draw background
            selectorCanvas.DrawRect(0, 0, w, h, SelectorWheelPaint);

            // Draw lateral
            dividerCanvas.DrawRect(0, 0, w, h, SeperatorsWheelPaint);

            // Draw canvas
            canvas.DrawBitmap(SpinBitmap, 0, 0, null);
            canvas.DrawBitmap(SeperatorBitmap, 0, 0, null);
            canvas.Restore();
        }
        #endregion

        #region Selector Paint
        /// <summary>
        /// Builds a vertical gradient of black with varying alpha that SelectorWheelPaint paints
        /// over the items. edge and center are the fractions where the center row starts and ends:
        /// with height 300 and row 60 they are 0.4 and 0.6, and that band is fully opaque. As coeff
        /// goes from 0 to 1, topAlpha falls from DimmedItemAlpha to 0 and whiteAlpha moves from
        /// DimmedItemAlpha to 255.
        /// </summary>
        public override void SetSelectorPaintCoeff(float value)
        {
            var coeff = value;

            LinearGradient shadowsGradient;

            var height = MeasuredHeight;
            var itemHeight = ItemDimension;

            var edge = (1.0f - (float)itemHeight / height) / 2f;
            var center = (1.0f + (float)itemHeight / height) / 2f;

            var topAlpha = DimmedItemAlpha * (1 - coeff);
            var whiteAlpha = topAlpha + 255f * coeff;

            if (VisibileItemCount == 2)
            {
                // Shifting an alpha into the top byte gives black at that alpha. Repeated stops
                // make hard steps, so the center band is solid and each side fades from bAlpha at
                // the end to wAlpha at the band.
                var wAlpha = (int)Math.Round(whiteAlpha) << 24;
                var bAlpha = (int)Math.Round(topAlpha) << 24;

                var test = new int[]
                {
                    bAlpha, wAlpha, OpaqueBlack, OpaqueBlack, wAlpha, bAlpha
                };

                var stops = new float[]
                {
                    0,
                    edge,
                    edge,
                    center,
                    center,
                    1f
                };

                shadowsGradient = new LinearGradient(0, 0, 0, height, test, stops, Shader.TileMode.Clamp);
            }
            else
            {
                // Here the three middle rows form a second band: with height 300 and row 60 it
                // runs from 0.2 to 0.8. alphaEdge scales 255 by 0.2 / 0.4, giving 127.5, and coeff
                // sets how much of it is added outside and inside that band.
                var topLeftPadding = (1 - (float)(3 * itemHeight) / height) / 2f;
                var bottomRightPadding = (1.0f + (float)(3 * itemHeight) / height) / 2f;

                var alphaEdge = 0xFF * topLeftPadding / edge;
                var alphaMiddle = alphaEdge * coeff;
                var anInt = topAlpha + alphaMiddle;

                var mr = (int)Math.Round(whiteAlpha) << 24;
                var tr = (int)Math.Round(anInt) << 24;
                var midr = (int)Math.Round(alphaMiddle) << 24;

                var colors = new int[]
                {
                    0,
                    midr,
                    tr,
                    mr,
                    OpaqueBlack,
                    OpaqueBlack,
                    mr,
                    tr,
                    midr,
                    0
                };

                var stops = new float[]
                {
                    0f,
                    topLeftPadding,
                    topLeftPadding,
                    edge,
                    edge,
                    center,
                    center,
                    bottomRightPadding,
                    bottomRightPadding,
                    1f
                };

                shadowsGradient = new LinearGradient(0, 0, 0, height, colors, stops, Shader.TileMode.Clamp);
            }

            // A failure setting the shader is logged, and Invalidate still runs afterwards.
            try
            {
                SelectorWheelPaint?.SetShader(shadowsGradient);
            }
            catch (Exception e)
            {
                LogTrace.TaggedTrace(nameof(WheelVerticalPickerView), "SelectorWheelPaint.SetShader error", e);
            }

            Invalidate();
        }

        #endregion
    }
}
