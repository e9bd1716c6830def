/*
 * Shows a title text field inside a Container and keeps a header-content state without animating
 * anything. The text colour can be set before the field exists: it is held in a field, applied
 * when ConstructComponent creates the text field, and pushed straight to the field after that.
 * TextTintColor is another name for TextColor, and both Animate overloads only store the requested
 * state in ContentState.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.HeaderContents;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.HeaderContents
{
    /// <summary>
    /// The content under a header's navigation bar: a large title text field. Animate only
    /// records the state it is asked for.
    /// </summary>
    public abstract class BaseHeaderContent : Container, ITextFieldHeaderContent
    {
        private TitleMTextField _textField;
        private bool _isAlternative;
        private Color _textColor;

        protected BaseHeaderContent(Context context) : base(context) { }
        protected BaseHeaderContent(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        protected BaseHeaderContent(Context context, IAttributeSet attributes) : base(context, attributes) { }
        protected BaseHeaderContent(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public ITextField TextField => _textField;

        public bool IsAlternative
        {
            get => _isAlternative;
            set
            {
                // Setting the same value returns before ApplyStyle, so restyling runs only on a
                // real change.
                if (_isAlternative == value) return;
                _isAlternative = value;
                ApplyStyle();
            }
        }

        public Color TextColor
        {
            get => _textColor;
            set
            {
                _textColor = value;
                // The field is null until ConstructComponent has run; the stored colour is applied
                // then.
                if (_textField != null) _textField.TextTintColor = value;
            }
        }

        public Color TextTintColor { get => TextColor; set => TextColor = value; }

        public HeaderContentState ContentState { get; private set; }

        public void Animate(HeaderContentState newState) => ContentState = newState;

        /// <summary>
        /// The percentage is not used; the state is stored as in the one-argument overload.
        /// </summary>
        public void Animate(HeaderContentState newState, int percentage) => ContentState = newState;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            _textField = new TitleMTextField(Context) { TextTintColor = _textColor };
            AddView(_textField);
        }
    }
}
