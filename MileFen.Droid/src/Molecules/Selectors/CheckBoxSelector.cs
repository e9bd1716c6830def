/*
 * Gives the base selector the checkbox images from the style, then applies the style's colors,
 * title color and text position once the base has built the row.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.Selectors;

namespace MileFen.Droid.Source.Molecules.Selectors
{
    /// <summary>
    /// Selector with the checkbox style.
    /// </summary>
    public class CheckBoxSelector : BaseImageToggleButtonSelector
    {
        public CheckBoxSelector(Context context) : base(context) { }
        protected CheckBoxSelector(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public CheckBoxSelector(Context context, IAttributeSet attributes) : base(context, attributes) { }

        /// <summary>
        /// These are read by the base ConstructComponent while it creates the toggle, before the
        /// code below runs.
        /// </summary>
        protected override string ImageResourceChecked => SelectorStyles.CheckBoxSelectorStyle.ImageResourceChecked;
        protected override string ImageResourceUnchecked => SelectorStyles.CheckBoxSelectorStyle.ImageResourceUnchecked;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ColorChecked = SelectorStyles.CheckBoxSelectorStyle.ColorChecked;
            ColorUnChecked = SelectorStyles.CheckBoxSelectorStyle.ColorUnChecked;
            ColorDisabled = SelectorStyles.CheckBoxSelectorStyle.ColorDisabled;
            TitleTextField.TextTintColor = SelectorStyles.CheckBoxSelectorStyle.TextColor;
            // Set last, through the base setter, so the title is moved and the orientation set now
            // that the title exists.
            SelectorTextPosition = SelectorStyles.CheckBoxSelectorStyle.SelectorTextPosition;
        }
    }
}
