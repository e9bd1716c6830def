/*
 * Presents the inherited left button of the button sheet as its "first" button. FirstTextButton,
 * its command and its text all forward to the base's Left members, so both names read and write
 * the same state. The background, the padding and the divider insets come from the bottom-sheet
 * style tables. They are applied after the base's own setup so that they replace the base values.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.BottomSheets;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Resources.Styles.BottomSheets;

namespace MileFen.Droid.Source.Molecules.BottomSheets
{
    /// <summary>
    /// A bottom sheet with a divider and one primary button that runs FirstTextButtonCommand.
    /// </summary>
    public class SingleTextButtonBottomSheet : BaseButtonBottomSheet, ITextButtonBottomSheet
    {
        public SingleTextButtonBottomSheet(Context context) : base(context) { }
        protected SingleTextButtonBottomSheet(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public SingleTextButtonBottomSheet(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public SingleTextButtonBottomSheet(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public IDefaultButton FirstTextButton => LeftTextButton;

        /// <summary>
        /// Reads and writes LeftButtonCommand directly, so a command bound under either name is the
        /// one the button runs.
        /// </summary>
        public IMvxAsyncCommand FirstTextButtonCommand { get => LeftButtonCommand; set => LeftButtonCommand = value; }

        public string FirstTextButtonText { get => LeftButtonText; set => LeftButtonText = value; }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            // Runs after base.ApplyStyle, so this background and padding replace whatever the base
            // style set.
            BackgroundColor = BottomSheetStyles.SingleTextButtonBottomSheetStyle.BackgroundColor;
            Padding = BottomSheetStyles.SingleTextButtonBottomSheetStyle.Padding;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            // Set after base construction, using the divider insets from the shared base
            // button-sheet style.
            DividerPaddingLeft = BottomSheetStyles.BaseButtonBottomSheetStyle.DividerPaddingLeft;
            DividerPaddingRight = BottomSheetStyles.BaseButtonBottomSheetStyle.DividerPaddingRight;
        }
    }
}
