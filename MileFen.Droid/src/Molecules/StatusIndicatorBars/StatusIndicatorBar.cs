/*
 * A padded bar holding one centred text line that appears only while ShouldAppear is true. Its
 * text and text colour pass straight through to TextField, and the bar starts hidden.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.StatusIndicatorBars;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.StatusIndicatorBars
{
    /// <summary>
    /// A bar with one line of text that is shown only while ShouldAppear is set.
    /// </summary>
    public class StatusIndicatorBar : Container, IStatusIndicatorBar
    {
        private bool _shouldAppear;

        public StatusIndicatorBar(Context context) : base(context) { }
        protected StatusIndicatorBar(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public StatusIndicatorBar(Context context, IAttributeSet attributes) : base(context, attributes) { }

        /// <summary>
        /// Replacing it moves where the text and colour go, but the new field is not added to the
        /// bar's views.
        /// </summary>
        public ITextField TextField { get; set; }

        public string StatusIndicatorBarText
        {
            // Returns null when there is no TextField; setting the text is then ignored.
            get => TextField?.Text;
            set { if (TextField != null) TextField.Text = value; }
        }

        public bool ShouldAppear
        {
            get => _shouldAppear;
            set
            {
                _shouldAppear = value;
                // Visibility goes through the container's IsHidden, the inverse of this flag.
                IsHidden = !value;
            }
        }

        public Color StatusBarTextColor
        {
            // With no TextField this reads as Color.Empty, and setting it does nothing.
            get => TextField?.TextTintColor ?? Color.Empty;
            set { if (TextField != null) TextField.TextTintColor = value; }
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            Padding = 5;
            var textField = new BodySTextField(Context) { TextAlignment = Core.Enums.TextAlignment.Center };
            TextField = textField;
            AddView(textField);
            // Hidden from the start, so the bar appears only after ShouldAppear is set to true.
            IsHidden = true;
        }
    }
}
