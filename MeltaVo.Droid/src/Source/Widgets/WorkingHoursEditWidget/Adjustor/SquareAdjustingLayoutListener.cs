/*
 * Makes each direct child of a view group square once widths are known. On the first global layout
 * it unregisters itself and sets every child's layout height to that child's measured width.
 */
using System;
using Android.Views;
using Java.Lang;

namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.Adjustor
{
    public class SquareAdjustingLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private ViewGroup viewGroup;

        public SquareAdjustingLayoutListener(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public SquareAdjustingLayoutListener(ViewGroup viewGroup)
            : base()
        {
            this.viewGroup = viewGroup;
        }

        void ViewTreeObserver.IOnGlobalLayoutListener.OnGlobalLayout()
        {

            // Removing first keeps the relayout caused by the new heights from running this again.
            RemoveSelf();

            for (var i = 0; i < viewGroup.ChildCount; i++)
            {
                var view = viewGroup.GetChildAt(i);
                var layoutParams = view.LayoutParameters;
                // Example: a child measured 96 wide gets a height of 96, and assigning
                // LayoutParameters requests a new layout.
                layoutParams.Height = view.MeasuredWidth;
                view.LayoutParameters = layoutParams;
            }

        }

        private void RemoveSelf()
        {
            viewGroup.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
        }

    }




}
