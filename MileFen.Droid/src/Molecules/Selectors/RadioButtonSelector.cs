/*
 * Gives the base selector the radio-button images from the style, then applies the style's colors,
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
    /// Selector with the radiobutton style.
    /// </summary>
    public class RadioButtonSelector : BaseImageToggleButtonSelector
    {
        public RadioButtonSelector(Context context) : base(context) { }
        protected RadioButtonSelector(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public RadioButtonSelector(Context context, IAttributeSet attributes) : base(context, attributes) { }

        /// <summary>
        /// The base ConstructComponent reads these when it creates the toggle, before the
        /// assignments below run.
        /// </summary>
        protected override string ImageResourceChecked => SelectorStyles.RadioButtonSelectorStyle.ImageResourceChecked;
        protected override string ImageResourceUnchecked => SelectorStyles.RadioButtonSelectorStyle.ImageResourceUnchecked;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ColorChecked = SelectorStyles.RadioButtonSelectorStyle.ColorChecked;
            ColorUnChecked = SelectorStyles.RadioButtonSelectorStyle.ColorUnChecked;
            ColorDisabled = SelectorStyles.RadioButtonSelectorStyle.ColorDisabled;
            TitleTextField.TextTintColor = SelectorStyles.RadioButtonSelectorStyle.TextColor;
            // Assigned after base construction so the base setter can reposition the existing
            // title and set the orientation.
            SelectorTextPosition = SelectorStyles.RadioButtonSelectorStyle.SelectorTextPosition;
        }
    }
}
