/*
 * Unlike the other selectors, this one gives null for both image resources and sets no checked or
 * unchecked colors; it applies only the disabled tint, title color and text position from the
 * style.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.Selectors;

namespace MileFen.Droid.Source.Molecules.Selectors
{
    /// <summary>
    /// Selector with the switch style.
    /// </summary>
    public class SwitchSelector : BaseImageToggleButtonSelector
    {
        public SwitchSelector(Context context) : base(context) { }
        protected SwitchSelector(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public SwitchSelector(Context context, IAttributeSet attributes) : base(context, attributes) { }

        /// <summary>
        /// The base passes these nulls into the toggle's checked and unchecked idle images.
        /// </summary>
        protected override string ImageResourceChecked => null;
        protected override string ImageResourceUnchecked => null;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ColorDisabled = SelectorStyles.SwitchSelectorStyle.ColorDisabled;
            TitleTextField.TextTintColor = SelectorStyles.SwitchSelectorStyle.TextColor;
            // Applied after base construction so the title is moved and the orientation set.
            SelectorTextPosition = SelectorStyles.SwitchSelectorStyle.SelectorTextPosition;
        }
    }
}
