/*
 * A growing bottom sheet variant that takes its background colour from the single-text-button
 * bottom sheet style and its spacing and padding from the growing bottom sheet style.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.BottomSheets;
using MileFen.Core.Resources.Styles.GrowingBottomSheets;

namespace MileFen.Droid.Source.Molecules.GrowingBottomSheets.ImageTextButtonsGrowingBottomSheet
{
    public class GrowingBottomSheetImageTextButtons : BaseImageTextButtonsGrowingBottomSheet
    {
        public GrowingBottomSheetImageTextButtons(Context context) : base(context) { }

        public GrowingBottomSheetImageTextButtons(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        public GrowingBottomSheetImageTextButtons(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public GrowingBottomSheetImageTextButtons(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public override void ApplyStyle()
        {
            // The base runs first, so these values take precedence. Whenever ApplyStyle runs, they
            // also replace the zero Padding and Spacing that the base class set in its
            // constructor.
            base.ApplyStyle();

            BackgroundColor = BottomSheetStyles.BottomSheetSingleTextButtonStyle.BackgroundColor;
            Spacing = GrowingBottomSheetStyles.GrowingbottomSheetStyle.Spacing;
            Padding = GrowingBottomSheetStyles.GrowingbottomSheetStyle.Padding;
        }
    }    
}
