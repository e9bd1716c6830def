/*
 * Adds a feedback text view to a single-line input field. After the whole input field has been
 * built, the feedback view is created, linked to this field through Follow, and appended as this
 * view's last child.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Definitions.Atoms.FeedbackTextFields;
using MileFen.Core.Definitions.Includes;
using MileFen.Droid.Source.Atoms.FeedbackTextFields;

namespace MileFen.Droid.Source.Molecules.InputFields
{
    /// <summary>
    /// An input field with a feedback text below it.
    /// </summary>
    public class InputFieldWithFeedback : InputField, IIncludeFeedbackTextField
    {
        private FeedbackTextField _feedbackTextField;

        public InputFieldWithFeedback(Context context) : base(context) { }
        protected InputFieldWithFeedback(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public InputFieldWithFeedback(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public InputFieldWithFeedback(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public IFeedbackTextField FeedbackTextField => _feedbackTextField;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            _feedbackTextField = new FeedbackTextField(Context);
            // The feedback view is linked to this field before it is added, so it is already tied
            // to the field when it first appears.
            _feedbackTextField.Follow(this);
            // It is added after base construction, so it comes after every child that the input
            // field created.
            AddView(_feedbackTextField);
        }
    }
}
