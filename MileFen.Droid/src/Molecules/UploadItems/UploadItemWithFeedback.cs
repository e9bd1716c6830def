/*
 * Shows one upload as a vertical container: a horizontal row holds the file name, a percentage,
 * and cancel, retry and delete image buttons, with a feedback text field beneath. Setting State
 * drives the view. UpdateState shows the percentage and cancel button while uploading or
 * processing, retry only for ErrorRetry, and delete for Success or either error state. It also
 * switches the feedback field to its error state for either error. Taps on the name and on the
 * buttons go through Execute to the matching command. The command property is read at tap time,
 * and the call is skipped when the command is null or CanExecute is false.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.FeedbackTextFields;
using MileFen.Core.Definitions.Includes;
using MileFen.Core.Definitions.Molecules.UploadItems;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.UploadItems;
using MileFen.Droid.Source.Atoms.FeedbackTextFields;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;

namespace MileFen.Droid.Source.Molecules.UploadItems
{
    /// <summary>
    /// One uploaded file: its name, progress and state, a feedback text below, and buttons that
    /// show per state: cancel while uploading, retry after a failure, delete once done; a tap on
    /// the text runs PreviewCommand.
    /// </summary>
    public class UploadItemWithFeedback : Container, IUploadItem, IIncludeFeedbackTextField
    {
        private BodyMTextField _textField;
        private BodySTextField _progressTextField;
        private ImageButton _cancelButton;
        private ImageButton _retryButton;
        private ImageButton _deleteButton;
        private FeedbackTextField _feedbackTextField;
        private UploadItemState _state = UploadItemState.Idle;
        private float _currentProgress;

        public UploadItemWithFeedback(Context context) : base(context) { }
        protected UploadItemWithFeedback(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public UploadItemWithFeedback(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public event EventHandler<UploadItemStateChangedEventArgs> StateChanged;

        public IFeedbackTextField FeedbackTextField => _feedbackTextField;

        public IMvxCommand CancelCommand { get; set; }
        public IMvxCommand DeleteCommand { get; set; }
        public IMvxCommand RetryCommand { get; set; }
        public IMvxCommand PreviewCommand { get; set; }

        /// <summary>
        /// The class stores plain IMvxCommand values. Reading through IUploadItem gives null unless
        /// the stored command is also an IMvxAsyncCommand; writing through it stores the value as
        /// is.
        /// </summary>
        IMvxAsyncCommand IUploadItem.CancelCommand { get => CancelCommand as IMvxAsyncCommand; set => CancelCommand = value; }
        IMvxAsyncCommand IUploadItem.DeleteCommand { get => DeleteCommand as IMvxAsyncCommand; set => DeleteCommand = value; }
        IMvxAsyncCommand IUploadItem.RetryCommand { get => RetryCommand as IMvxAsyncCommand; set => RetryCommand = value; }
        IMvxAsyncCommand IUploadItem.PreviewCommand { get => PreviewCommand as IMvxAsyncCommand; set => PreviewCommand = value; }

        public bool EnableTransitionAnimations { get; set; }
        public float ContentHeight { get; set; }

        /// <summary>
        /// Text and CurrentProgress use the child fields directly, so they need ConstructComponent
        /// to have run first. Only UpdateState checks for that.
        /// </summary>
        public string Text { get => _textField.Text; set => _textField.Text = value; }

        public float CurrentProgress
        {
            get => _currentProgress;
            set
            {
                _currentProgress = value;
                // The value is a fraction and is not clamped. For example, 0.5 shows "50%" and 1.5
                // shows "150%". For 0.125, the product 12.5 becomes "12%", because Math.Round by
                // default rounds halves to the even number.
                _progressTextField.Text = $"{Math.Round(value * 100)}%";
            }
        }

        public UploadItemState State
        {
            get => _state;
            set
            {
                // Only a real change reruns UpdateState and raises StateChanged, which carries
                // both the old and the new state, for example Uploading and Success.
                if (_state == value) return;
                var oldState = _state;
                _state = value;
                UpdateState();
                StateChanged?.Invoke(this, new UploadItemStateChangedEventArgs { OldState = oldState, NewState = value });
            }
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Vertical;
            Padding = 0;
            Spacing = 5;
            var row = new Container(Context) { ViewOrientation = ViewOrientation.Horizontal, Padding = 10, Spacing = 10 };
            row.SetGravity(GravityFlags.CenterVertical);
            // A width of 0 with weight 1 lets the name take all leftover width in the row, which
            // pushes the percentage and the buttons to its end.
            _textField = new BodyMTextField(Context) { Clickable = true, LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1) };
            // The lambdas read the command properties when tapped, so commands assigned after
            // construction are still used.
            _textField.Click += (s, e) => Execute(PreviewCommand);
            _progressTextField = new BodySTextField(Context);
            _cancelButton = new ImageButton(Context) { ImageResource = UploadItemStyles.UploadItemStyle.CancelButtonResource, ImageTintIdle = UploadItemStyles.UploadItemStyle.CancelButtonColor };
            _retryButton = new ImageButton(Context) { ImageResource = UploadItemStyles.UploadItemStyle.RetryButtonResource, ImageTintIdle = UploadItemStyles.UploadItemStyle.RetryButtonColor };
            _deleteButton = new ImageButton(Context) { ImageResource = UploadItemStyles.UploadItemStyle.DeleteButtonResource, ImageTintIdle = UploadItemStyles.UploadItemStyle.DeleteButtonColor };
            _cancelButton.Click += (s, e) => Execute(CancelCommand);
            _retryButton.Click += (s, e) => Execute(RetryCommand);
            _deleteButton.Click += (s, e) => Execute(DeleteCommand);
            row.AddView(_textField);
            row.AddView(_progressTextField);
            row.AddView(_cancelButton);
            row.AddView(_retryButton);
            row.AddView(_deleteButton);
            _feedbackTextField = new FeedbackTextField(Context);
            AddView(row);
            AddView(_feedbackTextField);
            // The starting state, Idle, hides the percentage and all three buttons and leaves the
            // feedback field idle.
            UpdateState();
        }

        private void UpdateState()
        {
            // This guards calls from the State setter that arrive before ConstructComponent has
            // built the children.
            if (_textField == null) return;
            // Processing is treated like Uploading, so the percentage and the cancel button stay
            // visible through both states.
            var uploading = _state == UploadItemState.Uploading || _state == UploadItemState.Processing;
            _progressTextField.IsHidden = !uploading;
            _cancelButton.IsHidden = !uploading;
            _retryButton.IsHidden = _state != UploadItemState.ErrorRetry;
            // ErrorRetry shows both retry and delete, while ErrorNoRetry shows only delete.
            _deleteButton.IsHidden = _state != UploadItemState.Success && _state != UploadItemState.ErrorNoRetry && _state != UploadItemState.ErrorRetry;
            _feedbackTextField.State = _state == UploadItemState.ErrorRetry || _state == UploadItemState.ErrorNoRetry ? FeedbackTextFieldState.Error : FeedbackTextFieldState.Idle;
        }

        private static void Execute(IMvxCommand command)
        {
            // A null command, or one whose CanExecute returns false, is ignored without any signal
            // to the caller.
            if (command != null && command.CanExecute()) command.Execute();
        }
    }
}
