/*
 * Lays out its buttons side by side in a horizontal row, each with an equal share of the width.
 * Show wraps this view in a full-screen FrameLayout tagged with Depth, anchors it to the bottom,
 * adds the wrapper through ShowInMainActivity and schedules a height report in dp. Hide removes
 * the wrapper and detaches this view from it, so a later Show can wrap it again. IsShown makes
 * repeated Show or Hide calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.GrowingBottomSheets;
using MileFen.Core.Enums;
using MileFen.Core.Resources;
using MileFen.Core.Resources.Styles.GrowingBottomSheets;
using MileFen.Droid.Source.Common.Enums;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.GrowingBottomSheets
{
    /// <summary>
    /// A row of buttons that Show adds at the bottom of the current activity (reporting its
    /// height in dp to heightMeasured once laid out) and Hide removes again.
    /// </summary>
    public class GrowingBottomSheet : Container, IGrowingBottomSheet
    {
        private List<IButton> _buttons = new();
        private FrameLayout _wrapper;

        public GrowingBottomSheet(Context context) : base(context) { }
        protected GrowingBottomSheet(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public GrowingBottomSheet(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public int Depth => DepthResourceConstants.GrowingBottomSheet;

        public bool IsShown { get; private set; }

        public List<IButton> Buttons
        {
            get => _buttons;
            set
            {
                // Null becomes an empty list, so the getter never returns null and setting null
                // removes every button.
                _buttons = value ?? new List<IButton>();
                RemoveAllViews();
                foreach (var button in _buttons)
                {
                    // Buttons that are not Android views stay in the list but are not displayed.
                    if (button is View view)
                    {
                        view.RemoveViewFromParent();
                        // Zero width with weight 1 splits the row evenly; for example, three
                        // buttons each get a third of the width left after padding and spacing.
                        view.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);
                        AddView(view);
                    }
                }
            }
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            Spacing = GrowingBottomSheetStyles.GrowingbottomSheetStyle.Spacing;
            Padding = GrowingBottomSheetStyles.GrowingbottomSheetStyle.Padding;
            BackgroundColor = GrowingBottomSheetStyles.GrowingbottomSheetStyle.BackgroundColor;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Horizontal;
        }

        public void Show(Func<float, Task> heightMeasured = null)
        {
            if (IsShown) return;
            IsShown = true;
            _wrapper = new FrameLayout(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
                Tag = new DepthTag("GrowingBottomSheet", Depth)
            };
            // This view is detached from any earlier parent before the new wrapper takes it.
            this.RemoveViewFromParent();
            // WrapContent height with bottom gravity makes the sheet only as tall as its buttons,
            // sitting at the wrapper's bottom edge.
            _wrapper.AddView(this, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, GravityFlags.Bottom));
            _wrapper.ShowInMainActivity(Depth);
            if (heightMeasured != null)
            {
                // Deferred with Post so the height is read after this call returns, giving layout
                // a chance to run first. MeasuredHeight is in pixels and is converted to dp. The
                // returned Task is not awaited.
                Post(() => heightMeasured(Context.PixelsToDp(MeasuredHeight)));
            }
        }

        public void Hide(bool animated = true)
        {
            if (!IsShown) return;
            IsShown = false;
            // Null-conditional because the wrapper exists only between Show and Hide.
            _wrapper?.RemoveFromMainActivity();
            // Detaching this view from the old wrapper lets a later Show put it into a new one.
            _wrapper?.RemoveView(this);
            _wrapper = null;
        }
    }
}
