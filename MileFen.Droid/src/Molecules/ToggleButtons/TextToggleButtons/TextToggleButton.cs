/*
 * A horizontal container holding a text field and a count badge that acts as one tab. A click sets
 * IsChecked to true and then starts ClickCommand. Nothing here unchecks it; only setting IsChecked
 * to false does. All visual state goes through the virtual UpdateState, which every state, text
 * and colour setter calls and which subclasses extend. It does nothing until ConstructComponent
 * has created the text field, so values stored earlier show when construction ends.
 * ConstructComponent also installs the default text colours and background from the shared text
 * toggle style. Width and Height go to layout parameters through UpdateSize instead of
 * UpdateState.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.Badges;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.ToggleButtons;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Badges;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.ToggleButtons.TextToggleButtons
{
    /// <summary>
    /// A tab-like button showing TextChecked or TextUnchecked; a click checks it (a checked one
    /// stays checked) and runs ClickCommand.
    /// </summary>
    public class TextToggleButton : Container, ITextToggleButton
    {
        private bool _isChecked;
        private bool _isDisabled;
        private string _textChecked;
        private string _textUnchecked;
        private TextToggleButtonTextColor _buttonTextColor;
        private TextToggleButtonBackground _buttonBackground;
        private float _width;
        private float _height;

        public TextToggleButton(Context context) : base(context) { }
        protected TextToggleButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public TextToggleButton(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public event EventHandler<bool> CheckedStateChanged;

        protected BodyMTextField TextField { get; private set; }

        public ICountBadge CountBadge { get; private set; }

        public IMvxAsyncCommand ClickCommand { get; set; }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // Assigning the current value does nothing, so CheckedStateChanged and the
                // property notification fire only on a real change. UpdateState runs first, so the
                // view already shows the new state when handlers run.
                if (_isChecked == value) return;
                _isChecked = value;
                UpdateState();
                CheckedStateChanged?.Invoke(this, value);
                NotifyPropertyChanged(nameof(IsChecked));
            }
        }

        public bool IsDisabled
        {
            get => _isDisabled;
            set
            {
                // There is no equality check here: every assignment reruns UpdateState.
                _isDisabled = value;
                UpdateState();
            }
        }

        public string TextChecked { get => _textChecked; set { _textChecked = value; UpdateState(); } }
        public string TextUnchecked { get => _textUnchecked; set { _textUnchecked = value; UpdateState(); } }

        public TextToggleButtonTextColor ButtonTextColor { get => _buttonTextColor; set { _buttonTextColor = value; UpdateState(); } }
        public TextToggleButtonBackground ButtonBackground { get => _buttonBackground; set { _buttonBackground = value; UpdateState(); } }

        /// <summary>
        /// These hide the base Width and Height with new, so code that holds this view as its base
        /// type reaches the base members instead. The value is in dp and reaches the view only as
        /// layout parameters.
        /// </summary>
        public new float Width { get => _width; set { _width = value; UpdateSize(); } }
        public new float Height { get => _height; set { _height = value; UpdateSize(); } }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Horizontal;
            SetGravity(GravityFlags.Center);
            Spacing = 5;
            Clickable = true;
            PaddingTop = TextToggleButtonStyles.TextToggleButtonStyle.PaddingTop;
            PaddingBottom = TextToggleButtonStyles.TextToggleButtonStyle.PaddingBottom;
            PaddingLeft = TextToggleButtonStyles.TextToggleButtonStyle.PaddingLeft;
            PaddingRight = TextToggleButtonStyles.TextToggleButtonStyle.PaddingRight;
            TextField = new BodyMTextField(Context)
            {
                TextSize = TextToggleButtonStyles.TextToggleButtonStyle.TextSize,
                FontStyle = TextToggleButtonStyles.TextToggleButtonStyle.FontStyle,
                MultipleLines = false,
                TextAlignment = MileFen.Core.Enums.TextAlignment.Center
            };
            AddView(TextField);
            var countBadge = new CountBadge(Context);
            CountBadge = countBadge;
            AddView(countBadge);
            _buttonTextColor = new TextToggleButtonTextColor
            {
                TextColorChecked = TextToggleButtonStyles.TextToggleButtonStyle.TextColorChecked,
                TextColorUnchecked = TextToggleButtonStyles.TextToggleButtonStyle.TextColorUnchecked,
                TextColorDisabled = TextToggleButtonStyles.TextToggleButtonStyle.TextColorDisabled
            };
            _buttonBackground = new TextToggleButtonBackground
            {
                BorderHeightBottomChecked = TextToggleButtonStyles.TextToggleButtonStyle.BorderHeightBottomChecked,
                BorderHeightBottomUnchecked = TextToggleButtonStyles.TextToggleButtonStyle.BorderHeightBottomUnchecked,
                BorderTintChecked = TextToggleButtonStyles.TextToggleButtonStyle.BorderTintChecked,
                BorderTintUnchecked = TextToggleButtonStyles.TextToggleButtonStyle.BorderTintUnchecked,
                BorderTintDisabled = TextToggleButtonStyles.TextToggleButtonStyle.BorderTintDisabled,
                BackgroundColorChecked = TextToggleButtonStyles.TextToggleButtonStyle.BackgroundColorChecked,
                BackgroundColorUnchecked = TextToggleButtonStyles.TextToggleButtonStyle.BackgroundColorUnchecked,
                BackgroundColorDisabled = TextToggleButtonStyles.TextToggleButtonStyle.BackgroundColorDisabled
            };
            // The handler is subscribed once, during construction. UpdateState runs last so that
            // the defaults assigned just above are shown.
            Click += OnButtonClicked;
            UpdateState();
        }

        protected virtual void UpdateState()
        {
            if (TextField == null) return;
            // Each text falls back on the other when null. For example, a checked button with only
            // TextUnchecked set shows TextUnchecked; with both null, the field gets null.
            TextField.Text = _isChecked ? _textChecked ?? _textUnchecked : _textUnchecked ?? _textChecked;
            if (_buttonTextColor != null)
            {
                // Disabled takes precedence over checked, here and for the background below. A
                // disabled, checked button therefore shows TextColorDisabled.
                TextField.TextTintColor = _isDisabled ? _buttonTextColor.TextColorDisabled : _isChecked ? _buttonTextColor.TextColorChecked : _buttonTextColor.TextColorUnchecked;
            }
            if (_buttonBackground != null)
            {
                BackgroundColor = _isDisabled ? _buttonBackground.BackgroundColorDisabled : _isChecked ? _buttonBackground.BackgroundColorChecked : _buttonBackground.BackgroundColorUnchecked;
            }
            // Enabled follows IsDisabled so the Android view itself also reports disabled.
            Enabled = !_isDisabled;
        }

        private void UpdateSize()
        {
            // Existing layout parameters are reused, so whatever a parent assigned is kept. Only a
            // positive size is written: Width 120 with Height 0 changes just the width, converted
            // from dp, and leaves the height as it was or as wrap-content.
            var layoutParameters = LayoutParameters ?? new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            if (_width > 0) layoutParameters.Width = (int)Context.DpToPixels(_width);
            if (_height > 0) layoutParameters.Height = (int)Context.DpToPixels(_height);
            LayoutParameters = layoutParameters;
        }

        private void OnButtonClicked(object sender, EventArgs e)
        {
            // A click on a button that is already checked still gets past this check and runs
            // ClickCommand. In that case IsChecked = true changes nothing and raises no event.
            if (_isDisabled) return;
            IsChecked = true;
            // The command is started and not awaited, so the click handler returns at once.
            ClickCommand?.ExecuteAsync();
        }
    }
}
