/*
 * Applies the single-text-button bottom sheet look by writing five values from
 * BottomSheetSingleTextButtonStyle onto the inherited layout properties after the base class has
 * applied its own style.
 */
using Android.Content;
using Android.Runtime;
using System;
using Android.Util;
using MileFen.Core.Resources.Styles.BottomSheets;
using MileFen.Droid.Source.Atoms.Buttons.TextButtons;

namespace MileFen.Droid.Source.Molecules.BottomSheets.SingleTextButtonBottomSheets
{
    public class BottomSheetSingleTextButton : BaseSingleTextButtonBottomSheet
    {
        public BottomSheetSingleTextButton(Context context) : base(context) { }

        public BottomSheetSingleTextButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        public BottomSheetSingleTextButton(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public BottomSheetSingleTextButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public override void ApplyStyle()
        {
            // The base call comes first, so for any of these five properties the base also sets,
            // the BottomSheetSingleTextButtonStyle value is the one that remains. Moving the call
            // below the assignments would let the base values win.
            base.ApplyStyle();

            BackgroundColor = BottomSheetStyles.BottomSheetSingleTextButtonStyle.BackgroundColor;
            DividerPaddingLeft = BottomSheetStyles.BottomSheetSingleTextButtonStyle.DividerPaddingLeft;
            DividerPaddingRight = BottomSheetStyles.BottomSheetSingleTextButtonStyle.DividerPaddingRight;
            Padding = BottomSheetStyles.BottomSheetSingleTextButtonStyle.Padding;
            Spacing = BottomSheetStyles.BottomSheetSingleTextButtonStyle.Spacing;
        }
    }
}
