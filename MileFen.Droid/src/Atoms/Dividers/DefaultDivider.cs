/*
 * Shows a full-width view whose height comes from a dp value and whose background colour comes
 * from a System.Drawing colour, both defaulting to the divider style. The LayoutParameters
 * override converts the dp height to pixels on every assignment, and the Height setter re-assigns
 * the current parameters so that conversion runs again.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MileFen.Core.Definitions.Atoms.Dividers;
using MileFen.Core.Resources.Styles.Dividers;
using MileFen.Droid.Source.Extentions;

namespace MileFen.Droid.Source.Atoms.Dividers
{
    /// <summary>
    /// A plain view of the divider height (dp) and colour.
    /// </summary>
    public class DefaultDivider : View, IDivider
    {
        private System.Drawing.Color _backgroundColor;
        private float _height;

        public DefaultDivider(Context context) : base(context) { Initialize(); }
        protected DefaultDivider(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { Initialize(); }
        public DefaultDivider(Context context, IAttributeSet attributes) : base(context, attributes) { Initialize(); }
        public DefaultDivider(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { Initialize(); }

        /// <summary>
        /// Order matters: the parameters are set while _height is still 0, which gives 1 px, and
        /// setting Height afterwards re-applies them with the style's height.
        /// </summary>
        private void Initialize()
        {
            LayoutParameters = new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.MatchParent, 0);
            Height = DividerStyles.DividerStyle.Height;
            BackgroundColor = DividerStyles.DividerStyle.BackgroundColor;
        }

        public bool IsHidden
        {
            get => Visibility == ViewStates.Gone;
            set => Visibility = value ? ViewStates.Gone : ViewStates.Visible;
        }

        public System.Drawing.Color BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                SetBackgroundColor(value.ToAndroidColor());
            }
        }

        /// <summary>
        /// The height in dp; it is kept when new layout parameters are set.
        /// </summary>
        public new float Height
        {
            get => _height;
            set
            {
                _height = value;
                var layoutParameters = LayoutParameters;
                if (layoutParameters != null)
                {
                    // Assigning the same object again runs the override below, which recomputes
                    // the pixel height.
                    LayoutParameters = layoutParameters;
                }
            }
        }

        public override ViewGroup.LayoutParams LayoutParameters
        {
            get => base.LayoutParameters;
            set
            {
                if (value != null)
                {
                    // The height is at least 1 px; for example, if DpToPixels yields 0.6, the cast
                    // gives 0 and the result is raised to 1.
                    value.Height = Math.Max(1, (int)Context.DpToPixels(_height));
                }
                base.LayoutParameters = value;
            }
        }
    }
}
