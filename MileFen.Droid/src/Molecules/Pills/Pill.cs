/*
 * Wraps a single-line body text field in a rounded container with extra side padding; Text and
 * TextColor forward to that field, so they need ConstructComponent to have run first.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Pills;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.Pills
{
    /// <summary>
    /// A small rounded label.
    /// </summary>
    public class Pill : Container, IPill
    {
        private BodySTextField _textField;

        public Pill(Context context) : base(context) { }
        protected Pill(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public Pill(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public ITextField TextField => _textField;
        public Color TextColor { get => _textField.TextTintColor; set => _textField.TextTintColor = value; }
        public string Text { get => _textField.Text; set => _textField.Text = value; }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            Padding = 5;
            // These are set after the uniform Padding so the sides end at 10 while top and bottom
            // keep 5.
            PaddingLeft = 10;
            PaddingRight = 10;
            CornerRadius = 12;
            // MultipleLines false keeps the label on one line.
            _textField = new BodySTextField(Context) { MultipleLines = false };
            AddView(_textField);
        }
    }
}
