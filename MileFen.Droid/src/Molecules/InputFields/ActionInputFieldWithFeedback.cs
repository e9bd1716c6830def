/*
 * Adds a feedback text field below the action input field's row. The base ConstructComponent runs
 * first, so the input row and its image button exist before the feedback field is created,
 * attached with Follow and appended as the last child.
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
    /// An input field with an image button and a feedback text below it.
    /// </summary>
    public class ActionInputFieldWithFeedback : ActionInputField, IIncludeFeedbackTextField
    {
        private FeedbackTextField _feedbackTextField;

        public ActionInputFieldWithFeedback(Context context) : base(context) { }
        protected ActionInputFieldWithFeedback(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ActionInputFieldWithFeedback(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public ActionInputFieldWithFeedback(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Exposed as the interface type; it is null until ConstructComponent has run.
        /// </summary>
        public IFeedbackTextField FeedbackTextField => _feedbackTextField;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            _feedbackTextField = new FeedbackTextField(Context);
            _feedbackTextField.Follow(this);
            AddView(_feedbackTextField);
        }
    }
}
