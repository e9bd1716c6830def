/*
 * Draws a round dot in the brand primary colour. One Diameter value in dp drives its size, its
 * corner rounding and its layout box, and IsVisible decides whether it takes part in layout. Badge
 * starts hidden with an 8 dp diameter. CountBadge adds a centred white text field and enlarges the
 * dot to 20 dp. It ties visibility to a number, so setting Count both writes the text and shows or
 * hides the dot.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Badges;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.Badges
{
    /// <summary>
    /// A small round dot that is shown while IsVisible.
    /// </summary>
    public class Badge : Container, IBadge
    {
        /// <summary>
        /// Diameter in dp. The default 8 reaches the layout only when ConstructComponent feeds it
        /// back through the Diameter setter.
        /// </summary>
        private float _diameter = 8;
        private bool _isVisible;

        public Badge(Context context) : base(context) { }
        protected Badge(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public Badge(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public bool AnimateTransitions { get; set; }

        public float Diameter
        {
            get => _diameter;
            set
            {
                _diameter = value;
                // Half the diameter turns the rounded box into a circle. For example, a Diameter
                // of 8 gives a CornerRadius of 4.
                CornerRadius = value / 2;
                var size = (int)Context.DpToPixels(value);
                // Existing layout parameters are reused, so margins a parent already set are kept.
                // A new square MarginLayoutParams is created only when there are none.
                var layoutParameters = LayoutParameters ?? new ViewGroup.MarginLayoutParams(size, size);
                layoutParameters.Width = size;
                layoutParameters.Height = size;
                LayoutParameters = layoutParameters;
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                // Gone rather than Invisible, so a hidden badge takes up no space in its parent.
                Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            Padding = 0;
            Spacing = 0;
            BackgroundColor = MileFen.Core.Resources.OpcoColors.SolneriaColors.BrandPrimary;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            // Re-assigns the stored diameter so the default size reaches CornerRadius and
            // LayoutParameters. After this the badge starts hidden.
            Diameter = _diameter;
            IsVisible = false;
        }
    }

    /// <summary>
    /// A badge showing a number; hidden while the count is 0.
    /// </summary>
    public class CountBadge : Badge, ICountBadge
    {
        private BodySTextField _textField;
        private int _count;

        public CountBadge(Context context) : base(context) { }
        protected CountBadge(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public CountBadge(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public ITextField TextFieldCount => _textField;

        public int Count
        {
            get => _count;
            set
            {
                // The text is written even when the badge is then hidden. For example, Count 3
                // shows "3" and makes the badge visible, while Count 0 or any negative value
                // writes its digits but hides the badge.
                _count = value;
                _textField.Text = value.ToString();
                IsVisible = value > 0;
            }
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            // Centred white text on the brand-coloured dot.
            _textField = new BodySTextField(Context)
            {
                TextAlignment = MileFen.Core.Enums.TextAlignment.Center,
                TextTintColor = MileFen.Core.Resources.OpcoColors.SolneriaColors.UIWhite
            };
            AddView(_textField);
            // Replaces the 8 dp set during the base construction. A Diameter of 20 gives a
            // CornerRadius of 10 and a square box 20 dp on each side.
            Diameter = 20;
        }
    }
}
