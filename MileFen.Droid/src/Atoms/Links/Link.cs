/*
 * Shows body text in which the two clickable parts are coloured as links. ApplyStyle sets the
 * BodyM style and colours and then makes the whole view react to a click. Every tap goes through
 * OnLinkClicked, which raises one event and runs the matching command for either the first or the
 * second clickable text. The position of the tap is not considered.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.Links;
using MileFen.Core.Resources.Styles.TextFields;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Extentions;

namespace MileFen.Droid.Source.Atoms.Links
{
    /// <summary>
    /// A text with one or two clickable parts; a tap on the link raises ClickableTextOneClicked
    /// and runs ClickableTextOneClick (the second part only when it is the one set).
    /// </summary>
    public class Link : BaseTextField, ILink
    {
        private Color _textColor;
        private Color _clickableTextColor;

        public Link(Context context) : base(context) { }
        protected Link(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public Link(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public event EventHandler ClickableTextOneClicked;
        public event EventHandler ClickableTextTwoClicked;

        public string ClickableTextOne { get; set; }
        public string ClickableTextTwo { get; set; }
        public IMvxAsyncCommand ClickableTextOneClick { get; set; }
        public IMvxAsyncCommand ClickableTextTwoClick { get; set; }

        /// <summary>
        /// The text colour is applied through the base TextTintColor.
        /// </summary>
        public Color TextColor { get => _textColor; set { _textColor = value; TextTintColor = value; } }
        /// <summary>
        /// SetLinkTextColor colours the link spans of the text, not the plain text.
        /// </summary>
        public Color ClickableTextColor { get => _clickableTextColor; set { _clickableTextColor = value; SetLinkTextColor(value.ToAndroidColor()); } }

        public override void ApplyStyle()
        {
            FontStyle = TextFieldStyles.BodyMTextFieldStyle.FontStyle;
            TextSize = TextFieldStyles.BodyMTextFieldStyle.TextSize;
            LineHeightScaleForTextSize = TextFieldStyles.BodyMTextFieldStyle.LineHeightScaleForTextSize;
            TextColor = TextFieldStyles.BodyMTextFieldStyle.TextColor;
            ClickableTextColor = TextFieldStyles.BodyMTextFieldStyle.HtmlLinkTextColor;
            // Makes the whole view clickable, so a tap anywhere counts as a tap on a link.
            Clickable = true;
            Click += OnLinkClicked;
        }

        private void OnLinkClicked(object sender, EventArgs e)
        {
            // The second handlers run only when the first text is empty and the second is not;
            // with both empty, or both set, the first runs, for example "Terms" and "Privacy"
            // always give the first.
            if (string.IsNullOrEmpty(ClickableTextOne) && !string.IsNullOrEmpty(ClickableTextTwo))
            {
                ClickableTextTwoClicked?.Invoke(this, EventArgs.Empty);
                ClickableTextTwoClick?.ExecuteAsync();
                return;
            }
            ClickableTextOneClicked?.Invoke(this, EventArgs.Empty);
            // The command is started without being awaited.
            ClickableTextOneClick?.ExecuteAsync();
        }
    }
}
