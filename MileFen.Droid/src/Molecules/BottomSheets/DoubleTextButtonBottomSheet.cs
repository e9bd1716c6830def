/*
 * Adds a secondary large button to the inherited single-button sheet, in the same button row as
 * the primary button and ahead of it. The base construction has to run first, because the new
 * button is added to the inherited _textButtonContainer. The second button is exposed read-only
 * through SecondTextButton.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MileFen.Core.Definitions.Molecules.BottomSheets;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;

namespace MileFen.Droid.Source.Molecules.BottomSheets
{
    /// <summary>
    /// A bottom sheet with two buttons side by side: a secondary one and the primary one.
    /// </summary>
    public class DoubleTextButtonBottomSheet : SingleTextButtonBottomSheet, IDoubleTextButtonBottomSheet
    {
        private SecondaryLargeDefaultButton _secondTextButton;

        public DoubleTextButtonBottomSheet(Context context) : base(context) { }
        protected DoubleTextButtonBottomSheet(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public DoubleTextButtonBottomSheet(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public DoubleTextButtonBottomSheet(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public IDefaultButton SecondTextButton => _secondTextButton;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            // A weight of 1 lets this button share the row's spare space with the other weighted
            // buttons in it.
            _secondTextButton = new SecondaryLargeDefaultButton(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent, 1f)
            };
            // Index 0 inserts it before every view already in the row, so it comes ahead of the
            // primary button.
            _textButtonContainer.AddView(_secondTextButton, 0);
        }
    }
}
