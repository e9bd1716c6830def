/*
 * Draws the wheel through two view-sized offscreen bitmaps and two masking paints, and ties the
 * dimming to scrolling: scroll start sets the selector coefficient to 1 and scroll finish sets it
 * to 0. OnDraw rebuilds and measures the items when needed and lays them out. It hands drawing to
 * the subclass only once both bitmaps exist. Resizing recreates the bitmaps and resets the
 * coefficient to rest.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace MeltaVo.Droid.Source.Controls.PickerWheel
{
    /// <summary>
    /// Drawing part of the picker wheels: items are drawn into SpinBitmap, the dividers into
    /// SeperatorBitmap, and SelectorWheelPaint dims the items away from the selection. Subclasses
    /// lay out and draw along their own axis.
    /// </summary>
    public abstract class WheelView : BaseWheel
    {
        protected WheelView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected WheelView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public int ItemPadding { get; protected set; } = WheelViewDefaults.ItemPadding;

        public int ItemOffsetPercentage { get; protected set; } = WheelViewDefaults.ItemOffsetPercentage;

        /// <summary>Alpha (0-255) of the items away from the selection while the wheel rests.</summary>
        public int DimmedItemAlpha { get; protected set; } = WheelViewDefaults.ItemAlphaWhenDimmed;

        public Drawable SelectionDivider { get; set; }

        protected Bitmap SpinBitmap { get; private set; }

        protected Bitmap SeperatorBitmap { get; private set; }

        protected Paint SelectorWheelPaint { get; private set; }

        protected Paint SeperatorsWheelPaint { get; private set; }

        protected override void InitiateData(Context context)
        {
            base.InitiateData(context);
            SelectorWheelPaint = new Paint();
            // DstIn keeps the pixels already in the target and scales their alpha by the alpha of
            // what this paint draws. Painting a gradient with it therefore fades the items below
            // rather than covering them.
            SelectorWheelPaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.DstIn));
            SeperatorsWheelPaint = new Paint();
            SeperatorsWheelPaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.DstIn));
        }

        protected override void RecreateAssets(int measuredWidth, int measuredHeight)
        {
            // A zero-sized measure keeps the previous bitmaps, or none before the first real size.
            // OnDraw then skips DrawItems.
            if (measuredWidth <= 0 || measuredHeight <= 0)
            {
                return;
            }
            SpinBitmap = Bitmap.CreateBitmap(measuredWidth, measuredHeight, Bitmap.Config.Argb8888);
            SeperatorBitmap = Bitmap.CreateBitmap(measuredWidth, measuredHeight, Bitmap.Config.Argb8888);
            // New bitmaps start in the resting, dimmed state.
            SetSelectorPaintCoeff(0);
        }

        protected abstract void MeasureLayout();

        protected abstract void DrawItems(Canvas canvas);

        /// <summary>0 = resting (items away from the selection dimmed), 1 = scrolling (all items shown).</summary>
        public abstract void SetSelectorPaintCoeff(float value);

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            // With no adapter or no items, nothing past the base drawing is done, so no item
            // layout happens.
            if (Adapter == null || Adapter.ItemCount <= 0)
            {
                return;
            }
            // MeasureLayout runs only when RebuildItems returns true, while DoLayoutItems runs on
            // every draw.
            if (RebuildItems())
            {
                MeasureLayout();
            }
            DoLayoutItems();
            if (SpinBitmap != null && SeperatorBitmap != null)
            {
                DrawItems(canvas);
            }
        }

        protected override void DoOnWheelScrollStarted()
        {
            base.DoOnWheelScrollStarted();
            SetSelectorPaintCoeff(1);
        }

        protected override void DoOnWheelScrollFinished()
        {
            base.DoOnWheelScrollFinished();
            SetSelectorPaintCoeff(0);
        }
    }
}
