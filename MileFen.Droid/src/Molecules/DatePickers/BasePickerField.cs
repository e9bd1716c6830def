/*
 * Builds a picker field from three stacked parts: a bordered row with the value text and an image
 * button, a feedback text field, and a hidden panel with the subclass's platform picker plus close
 * and confirm buttons. A tap on the row, or on the button when it cannot clear, calls
 * FocusRequested and shows the panel. Confirm asks the subclass to take the picker's value and
 * hides the panel, while close only hides it. Subclasses supply the value text, the picker and the
 * confirm and clear steps, and call UpdateField when their value changes.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.FeedbackTextFields;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;

namespace MileFen.Droid.Source.Molecules.DatePickers
{
    /// <summary>
    /// Base of the date and time pickers: a field showing the selected value (or the hint) with
    /// a select/clear button; a tap opens a panel with the platform picker and close/confirm
    /// buttons. Confirm takes the picker's value, the clear button empties it.
    /// </summary>
    public abstract class BasePickerField : Container
    {
        private BodyMTextField _valueTextField;
        private ImageButton _imageButton;
        private FeedbackTextField _feedbackTextField;
        private Container _panel;
        private PrimarySmallDefaultButton _buttonConfirm;
        private TertiarySmallDefaultButton _buttonClose;
        private string _hintText;
        private Color _hintTextColor;
        private string _imageResourceClearValue;
        private string _imageResourceSelectValue;

        protected BasePickerField(Context context) : base(context) { }
        protected BasePickerField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        protected BasePickerField(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public IDefaultButton ButtonConfirm => _buttonConfirm;
        public IDefaultButton ButtonClose => _buttonClose;

        public Action FocusRequested { get; set; }
        public bool HasClearOption { get; set; } = true;
        public bool IsPanelShown => !_panel.IsHidden;

        public string HintText { get => _hintText; set { _hintText = value; UpdateField(); } }
        public Color HintTextColor { get => _hintTextColor; set { _hintTextColor = value; UpdateField(); } }
        public Color ImageButtonTintColor { get => _imageButton.ImageTintIdle; set => _imageButton.ImageTintIdle = value; }
        public string ImageResourceClearValue { get => _imageResourceClearValue; set { _imageResourceClearValue = value; UpdateField(); } }
        public string ImageResourceSelectValue { get => _imageResourceSelectValue; set { _imageResourceSelectValue = value; UpdateField(); } }
        public string TextError { get => _feedbackTextField.TextError; set => _feedbackTextField.TextError = value; }
        public string TextSuccess { get => _feedbackTextField.TextSuccess; set => _feedbackTextField.TextSuccess = value; }

        protected FeedbackTextField FeedbackTextField => _feedbackTextField;

        /// <summary>
        /// The text of the selected value, or null when nothing is selected.
        /// </summary>
        protected abstract string ValueText { get; }

        /// <summary>
        /// Called once, from ConstructComponent during the base constructor. A subclass therefore
        /// stores its picker in this call rather than in its own constructor.
        /// </summary>
        protected abstract View CreatePlatformPicker();

        /// <summary>
        /// Takes the platform picker's value as the selected value.
        /// </summary>
        protected abstract void ConfirmPickerValue();

        protected abstract void ClearValue();

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Vertical;
            Padding = 0;
            Spacing = 5;
            // The row is clickable so a tap anywhere on it opens the panel, while the image button
            // handles its own taps.
            var row = new Container(Context) { ViewOrientation = ViewOrientation.Horizontal, Padding = 10, Spacing = 10, Clickable = true, BorderWidth = 1, BorderColor = MileFen.Core.Resources.OpcoColors.SolneriaColors.UIGrey20, CornerRadius = 4 };
            row.SetGravity(GravityFlags.CenterVertical);
            // Zero width with weight 1 lets the text take the space the button leaves.
            _valueTextField = new BodyMTextField(Context) { LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1) };
            _imageButton = new ImageButton(Context);
            row.AddView(_valueTextField);
            row.AddView(_imageButton);
            row.Click += (s, e) => OpenPanel();
            _imageButton.Click += OnImageButtonClicked;
            _feedbackTextField = new FeedbackTextField(Context);
            _panel = new Container(Context) { Padding = 0, Spacing = 10, IsHidden = true };
            _panel.AddView(CreatePlatformPicker());
            var buttons = new Container(Context) { ViewOrientation = ViewOrientation.Horizontal, Padding = 0, Spacing = 10 };
            buttons.SetGravity(GravityFlags.End);
            _buttonClose = new TertiarySmallDefaultButton(Context);
            _buttonConfirm = new PrimarySmallDefaultButton(Context);
            // Close hides the panel without touching the value.
            _buttonClose.Click += (s, e) => _panel.IsHidden = true;
            _buttonConfirm.Click += (s, e) =>
            {
                ConfirmPickerValue();
                _panel.IsHidden = true;
            };
            buttons.AddView(_buttonClose);
            buttons.AddView(_buttonConfirm);
            _panel.AddView(buttons);
            // The row, feedback and panel stack vertically with the 5 dp spacing set above.
            AddView(row);
            AddView(_feedbackTextField);
            AddView(_panel);
            // Set on the field directly, after which UpdateField runs once now that every child
            // exists.
            _hintTextColor = MileFen.Core.Resources.OpcoColors.SolneriaColors.UISecondaryTint60;
            UpdateField();
        }

        protected void UpdateField()
        {
            // Setters can run before the children exist, such as from ApplyStyle during
            // Initialize. The update therefore waits until ConstructComponent calls it.
            if (_valueTextField == null) return;
            var value = ValueText;
            // With no value, the hint shows in the hint color; a value shows in the brand color.
            _valueTextField.Text = value ?? _hintText;
            _valueTextField.TextTintColor = value == null ? _hintTextColor : MileFen.Core.Resources.OpcoColors.SolneriaColors.BrandSecondary;
            // The clear icon shows only when there is a value and clearing is allowed.
            // HasClearOption has no setter logic, so changing it takes effect at the next update.
            _imageButton.ImageResource = value != null && HasClearOption ? _imageResourceClearValue : _imageResourceSelectValue;
        }

        private void OpenPanel()
        {
            // The callback runs before the panel shows, and opening an already open panel just
            // calls it again.
            FocusRequested?.Invoke();
            _panel.IsHidden = false;
        }

        private void OnImageButtonClicked(object sender, EventArgs e)
        {
            // With HasClearOption off, the button opens the panel even when a value is set.
            if (ValueText != null && HasClearOption) ClearValue();
            else OpenPanel();
        }
    }
}
