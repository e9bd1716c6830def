/*
 * A horizontal picker wheel: items sit in a horizontal LinearLayout, touches are read by X and
 * scrolling goes through a HorizontalWheelScroller. Measuring rebuilds items first, then sizes the
 * view from item height plus padding and from item width times the visible count.
 * SetSelectorPaintCoeff builds an alpha gradient shader on SelectorWheelPaint that dims items
 * outside the selected one. DrawItems renders items into SpinBitmap shifted by the scroll offset,
 * paints the selector shader over them, draws two dividers into SeperatorBitmap, then composites
 * both bitmaps.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeltaVo.Droid.Source.Controls.PickerWheel;
using MeltaVo.Droid.Source.Controls.PickerWheel.Implementations.Horizontal;
using MeltaVo.Droid.Source.Controls.PickerWheel.WheelScrolling;
using Resource = MeltaVo.Droid.Resource;

namespace MeltaVo.Droid.Source.Controls
{
    public class WheelHorizontalPickerView : WheelView
    {
        #region Constants
        /// <summary>
        /// Equal to -1, which as an ARGB colour is 0xFFFFFFFF (fully opaque).
        /// </summary>
        private const int OpaqueWhite = -1;
        #endregion

        #region Properties
        /// <summary>
        /// Pixel width of each of the two divider strips; defaults to 2 px.
        /// </summary>
        public int SelectionDividerWidth { get; protected set; }

        #endregion

        #region Fields
        /// <summary>
        /// Caches the first child's measured width; 0 means not yet known, and once set it is not
        /// recomputed here.
        /// </summary>
        private int mItemWidth = 0;
        #endregion

        #region Constructors
        public WheelHorizontalPickerView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public WheelHorizontalPickerView(Context context)
            : this(context, null)
        {
        }

        public WheelHorizontalPickerView(Context context, IAttributeSet attrs)
            : this(context, attrs, Resource.Attribute.horizontalPickerStyle)
        {
        }

        public WheelHorizontalPickerView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {

        }
        #endregion

        #region Override methods

        /// <summary>
        /// Base attributes are read first, then the HorizontalWheelView styleable under the same
        /// style arguments.
        /// </summary>
        protected override void LoadAttributes(IAttributeSet attributes, int defStyle,
            int defaultStyleResource)
        {
            base.LoadAttributes(attributes, defStyle, defaultStyleResource);

            var a = Context.ObtainStyledAttributes(attributes, Resource.Styleable.HorizontalWheelView,
                defStyle, defaultStyleResource);
            
            SelectionDividerWidth = a.GetDimensionPixelSize(
                Resource.Styleable.HorizontalWheelView_selectionDividerWidth, 2);

            a.Recycle();
        }

        protected override BaseWheelScroller CreateWheelScroller(IWheelScrollingListener scrollingListener)
        {
            return new HorizontalWheelScroller(Context, scrollingListener);
        }

        /// <summary>
        /// A horizontal wheel scrolls by X, so only that coordinate is reported.
        /// </summary>
        protected override float GetMotionEventPosition(MotionEvent motion)
        {
            return motion.GetX();
        }

        /// <summary>
        /// The layout is created once and kept; later calls keep the existing one and its children.
        /// </summary>
        protected override void CreateItemsLayout()
        {
            if (ItemsLayout == null)
            {
                ItemsLayout = new LinearLayout(Context);
                ItemsLayout.Orientation = Orientation.Horizontal;
            }
        }

        /// <summary>
        /// Items are laid out at the origin at full width, with height reduced by padding above and
        /// below: height 120 and padding 10 give 100.
        /// </summary>
        protected override void DoLayoutItems()
        {
            ItemsLayout.Layout(0, 0, MeasuredWidth, MeasuredHeight - ItemPadding * 2);
        }

        /// <summary>
        /// The width hint is one item wider than the view, in Unspecified mode, so the row may
        /// measure wider than the view; height may not exceed Height.
        /// </summary>
        protected override void MeasureLayout()
        {
            if (ItemsLayout == null)
                return;

            ItemsLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            ItemsLayout.Measure(MeasureSpec.MakeMeasureSpec(Width + ItemDimension, MeasureSpecMode.Unspecified),
                    MeasureSpec.MakeMeasureSpec(Height, MeasureSpecMode.AtMost));
        }

        /// <summary>
        /// Items are rebuilt before measuring so height and item width reflect current children. If
        /// width is not Exactly it is ItemDimension × (VisibileItemCount −
        /// ItemOffsetPercentage/100), using integer division: item 80, count 5, percentage 50 gives
        /// 80 × 5 = 400, at least SuggestedMinimumWidth, then capped at 300 under AtMost 300.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var widthMode = MeasureSpec.GetMode(widthMeasureSpec);
            var heightMode = MeasureSpec.GetMode(heightMeasureSpec);

            var widthSize = MeasureSpec.GetSize(widthMeasureSpec);
            var heightSize = MeasureSpec.GetSize(heightMeasureSpec);

            RebuildItems();

            var height = CalculateLayoutHeight(heightSize, heightMode);
            int width;

            if (widthMode == MeasureSpecMode.Exactly)
            {
                width = widthSize;
            }
            else
            {
                width = Math.Max(ItemDimension * (VisibileItemCount - ItemOffsetPercentage / 100),
                    SuggestedMinimumWidth);

                if (widthMode == MeasureSpecMode.AtMost)
                {
                    width = Math.Min(width, widthSize);
                }
            }

            SetMeasuredDimension(width, height);
        }

        /// <summary>
        /// Measures items unconstrained for their natural height; Exactly uses the given size,
        /// otherwise natural height plus two paddings, raised to SuggestedMinimumWidth and capped
        /// under AtMost. Natural 60, padding 10 gives 80, AtMost 70 gives 70, and items are
        /// remeasured at exactly 400 px wide and 70 − 20 = 50 high.
        /// </summary>
        private int CalculateLayoutHeight(int heightSize, MeasureSpecMode measureSpecMode)
        {
            ItemsLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            ItemsLayout.Measure(MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified),
                    MeasureSpec.MakeMeasureSpec(heightSize, MeasureSpecMode.Unspecified));

            var height = ItemsLayout.MeasuredHeight;

            if (measureSpecMode == MeasureSpecMode.Exactly) {
                height = heightSize;
            } else {
                height += ItemPadding * 2;
                height = Math.Max(height, SuggestedMinimumWidth);

                if (measureSpecMode == MeasureSpecMode.AtMost && heightSize < height)
                {
                    height = heightSize;
                }
            }

            ItemsLayout.Measure(MeasureSpec.MakeMeasureSpec(400, MeasureSpecMode.Exactly),
                    MeasureSpec.MakeMeasureSpec(height - ItemPadding * 2, MeasureSpecMode.Exactly));

            return height;
        }

        /// <summary>
        /// Width is 0 until the view has been laid out.
        /// </summary>
        protected override int BaseDimension { get { return Width; } }
        /// <summary>
        /// Uses the cached width, else the first child's measured width (cached), else the view
        /// width split evenly: width 500 and 5 visible items give 100. A first child measuring 0
        /// wide leaves the cache at 0, so the lookup repeats next time.
        /// </summary>
        protected override int ItemDimension
        {
            get
            {
                if (mItemWidth != 0) return mItemWidth;

                if (ItemsLayout != null && ItemsLayout.GetChildAt(0) != null)
                {
                    mItemWidth = ItemsLayout.GetChildAt(0).MeasuredWidth;
                    return mItemWidth;
                }
                
                return BaseDimension / VisibileItemCount;
            }
        }

        /// <summary>
        /// Mixes dim and full alpha by value: dim = DimmedItemAlpha × (1 − value), highlight = dim
        /// + 255 × value, so DimmedItemAlpha 80 and value 0.5 give 40 and 167.5. Returns early when
        /// DimmedItemAlpha is 100 or more. Alpha shifted into the top byte over RGB 0 gives
        /// alpha-only colours.
        /// </summary>
        public override void SetSelectorPaintCoeff(float value)
        {
            if (DimmedItemAlpha >= 100) return;
            int width = MeasuredWidth;
            int spinItemSize = ItemDimension;
            //we should to support sized of view less than one item. we should start to dim just when
            //the border of the view begin to intersect with the selected item.
            //in this case smallCloseX will not be in [0,1] interval after adding ((1 - itemSize / (float)width) / 2) to it.
            //(smallCloseX = 0.25, largerCloseX = 0.75):
            float largerCloseX = ((1f + spinItemSize / (float)width) / 2f);
            float smallCloseX = ((1f - spinItemSize / (float)width) / 2f);

            float dim = DimmedItemAlpha * (1 - value);
            float highlight = dim + 255f * value;
            LinearGradient linearGradient;

            // With two visible items the outer spans ramp alpha from dim at the edges to highlight
            // at the selected item's borders.
            if (VisibileItemCount == 2)
            {
                var highlightInt = (int)Math.Round(highlight) << 24;
                var dimInt = (int)Math.Round(dim) << 24;
                var colorsLevel4 = new int[] { dimInt, highlightInt, OpaqueWhite, OpaqueWhite, highlightInt, dimInt };
                // Repeated stops give hard edges: the selected item's span between smallCloseX and
                // largerCloseX takes the opaque white colour.
                var positionsLevel4 = new[] { 0, smallCloseX, smallCloseX, largerCloseX, largerCloseX, 1.0f };
                linearGradient = new LinearGradient(0, 0, width, 0, colorsLevel4, positionsLevel4, Shader.TileMode.Clamp);
            }
            else
            {
                // startHighlightX and endHighlightX bound three items around the centre: width
                // 600, item 100 gives 0.25 and 0.75, with smallCloseX ≈ 0.4167. Then 255 × 0.25 /
                // 0.4167 = 153; at value 0.5 that adds 76.5 to dim 40, so every non-selected span
                // gets a flat alpha of 117 and the selected span stays opaque.
                float startHighlightX = ((1f - (spinItemSize * 3) / (float)width) / 2f);
                float endHighlightX = ((1f + (spinItemSize * 3) / (float)width) / 2f);
                float dimmedTrainsitionIntervalLength = 255f * (startHighlightX) / smallCloseX;
                float dimHighlightIntervalLength = dimmedTrainsitionIntervalLength * (value);
                float dimHighlight = dim + dimHighlightIntervalLength;
                var dimHighlightInt = (int)Math.Round(dimHighlight) << 24;
                var colorsLevel5 = new int[] { dimHighlightInt, dimHighlightInt, dimHighlightInt, dimHighlightInt, OpaqueWhite, OpaqueWhite, dimHighlightInt, dimHighlightInt, dimHighlightInt, dimHighlightInt };
                var positionsLevel5 = new[] { 0f, startHighlightX, startHighlightX, smallCloseX, smallCloseX, largerCloseX, largerCloseX, endHighlightX, endHighlightX, 1.0f };
                linearGradient = new LinearGradient(0, 0, width, 0, colorsLevel5, positionsLevel5, Shader.TileMode.Clamp);
            }

            // The shader is only stored here; it takes effect when DrawItems paints the selector
            // rectangle.
            SelectorWheelPaint.SetShader(linearGradient);
            Invalidate();
        }

        /// <summary>
        /// centerX shifts the current item to the middle: current 5, first 2, item 100, Width 500
        /// give 3 × 100 + (100 − 500)/2 = 100, so the item laid out at 300 to 400 lands at 200 to
        /// 300, plus the scroll offset. left holds the measured width and right the measured
        /// height, and the rectangles below use them as extents.
        /// </summary>
        protected override void DrawItems(Canvas canvas)
        {
            canvas.Save();

            var left = MeasuredWidth;
            var right = MeasuredHeight;
            var spinItemSize = ItemDimension;
            var centerX = (CurrentItemIndex - FirstItemIndex) * spinItemSize + (spinItemSize - Width) / 2;

            SpinBitmap.EraseColor(0);
            var spinBitmapCanvas = new Canvas(SpinBitmap);

            // This canvas also targets SpinBitmap, so the selector rectangle drawn later applies
            // SelectorWheelPaint over the item pixels already there.
            var selectorBitmapCanvas = new Canvas(SpinBitmap);
            spinBitmapCanvas.Translate(-centerX + mScrollingOffset, ItemPadding);

            ItemsLayout.Draw(spinBitmapCanvas);

            SeperatorBitmap.EraseColor(0);
            var seperatorBitmapCanvas = new Canvas(SeperatorBitmap);
            if (SelectionDivider != null)
            {
                // Width 500, item 100, divider 2 give strips 199 to 201 and 299 to 301, straddling
                // the selected item's edges at 200 and 300; this uses the cached mItemWidth rather
                // than ItemDimension.
                int left1 = (Width - mItemWidth - SelectionDividerWidth) / 2;
                int right1 = left1 + SelectionDividerWidth;
                seperatorBitmapCanvas.Save();
                seperatorBitmapCanvas.ClipRect(left1, 0, right1, right);
                SelectionDivider.SetBounds(left1, 0, right1, right);
                SelectionDivider.Draw(seperatorBitmapCanvas);
                seperatorBitmapCanvas.Restore();

                seperatorBitmapCanvas.Save();
                int left2 = left1 + spinItemSize;
                int right2 = right1 + spinItemSize;
                seperatorBitmapCanvas.ClipRect(left2, 0, right2, right);
                SelectionDivider.SetBounds(left2, 0, right2, right);
                SelectionDivider.Draw(seperatorBitmapCanvas);
                seperatorBitmapCanvas.Restore();
            }

            selectorBitmapCanvas.DrawRect(0, 0, (float)left, (float)right, SelectorWheelPaint);
            seperatorBitmapCanvas.DrawRect(0, 0, (float)left, (float)right, SeperatorsWheelPaint);

            // Items with the selector applied go down first and the dividers on top; Restore pairs
            // with the Save at the start.
            canvas.DrawBitmap(SpinBitmap, 0, 0, null);
            canvas.DrawBitmap(SeperatorBitmap, 0, 0, null);
            canvas.Restore();
        }

        #endregion
    }
}
