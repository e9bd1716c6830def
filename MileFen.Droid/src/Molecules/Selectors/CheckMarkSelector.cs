/*
 * Gives the base selector the check-mark images from the style, then applies the style's colors,
 * title color and text position after the base has built the row.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.Selectors;

namespace MileFen.Droid.Source.Molecules.Selectors
{
    /// <summary>
    /// Selector with the checkmark style.
    /// </summary>
    public class CheckMarkSelector : BaseImageToggleButtonSelector
    {
        public CheckMarkSelector(Context context) : base(context) { }
        protected CheckMarkSelector(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public CheckMarkSelector(Context context, IAttributeSet attributes) : base(context, attributes) { }

        /// <summary>
        /// The base reads these while creating the toggle, ahead of this class's ConstructComponent
        /// body.
        /// </summary>
        protected override string ImageResourceChecked => SelectorStyles.CheckMarkSelectorStyle.ImageResourceChecked;
        protected override string ImageResourceUnchecked => SelectorStyles.CheckMarkSelectorStyle.ImageResourceUnchecked;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ColorChecked = SelectorStyles.CheckMarkSelectorStyle.ColorChecked;
            ColorUnChecked = SelectorStyles.CheckMarkSelectorStyle.ColorUnChecked;
            ColorDisabled = SelectorStyles.CheckMarkSelectorStyle.ColorDisabled;
            TitleTextField.TextTintColor = SelectorStyles.CheckMarkSelectorStyle.TextColor;
            // This goes through the base setter, which now finds the title and moves it and sets
            // the orientation.
            SelectorTextPosition = SelectorStyles.CheckMarkSelectorStyle.SelectorTextPosition;
        }
    }
}
