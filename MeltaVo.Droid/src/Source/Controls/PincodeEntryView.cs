/*
 * Keeps the pin in a hidden one-pixel numeric password field that is always the first child,
 * followed by one dot view per digit. Every change, whether typed or set through Pin, goes through
 * SetPin. SetPin caps the length, drops repeats, redraws the dots and raises the events. The field
 * is created lazily on first use of Input.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Pin entry: the digits are typed into a hidden numeric field and shown as one dot per digit
    /// (filled once typed). PinChanged follows every change, PinCompleted fires when all digits
    /// are there.
    /// </summary>
    public class PincodeEntryView : LinearLayout
    {
        private EditText _input;
        private string _pin = string.Empty;

        public event EventHandler<PinChangedEventArgs> PinChanged;
        public event EventHandler<PinChangedEventArgs> PinCompleted;

        public PincodeEntryView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public PincodeEntryView(Context context) : this(context, null) { }

        public PincodeEntryView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public PincodeEntryView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Orientation = Android.Widget.Orientation.Horizontal;
            SetGravity(GravityFlags.Center);
        }

        public int DigitCount { get; protected set; } = 4;

        /// <summary>
        /// Created on first access. CreateInput adds the field before any dot, so it stays at child
        /// index 0, which UpdateDigits relies on.
        /// </summary>
        protected EditText Input => _input ??= CreateInput();

        public string Pin
        {
            get => _pin;
            set
            {
                var pin = value ?? string.Empty;
                if (pin.Length > DigitCount) pin = pin.Substring(0, DigitCount);
                // Assigning a different text fires TextChanged, which calls SetPin. When the text
                // already matches, no event would fire, so SetPin is called here instead. Example:
                // with DigitCount 4, Pin = "123456" sets the field to "1234".
                if (Input.Text != pin) Input.Text = pin;
                else SetPin(pin);
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            UpdateDigits(Input.Text ?? string.Empty);
        }

        public void ClearPin()
        {
            Pin = string.Empty;
        }

        private EditText CreateInput()
        {
            var input = new EditText(Context)
            {
                InputType = InputTypes.ClassNumber | InputTypes.NumberVariationPassword,
                Visibility = ViewStates.Invisible
            };
            input.TextChanged += (sender, e) => SetPin(input.Text ?? string.Empty);
            AddView(input, new LayoutParams(1, 1));
            UpdateDigits(string.Empty);
            return input;
        }

        private void SetPin(string pin)
        {
            // Too long text is cut back in the field. That assignment fires TextChanged again with
            // the cut text, so the events are raised once, for the cut value.
            if (pin.Length > DigitCount)
            {
                Input.Text = pin.Substring(0, DigitCount);
                return;
            }
            if (pin == _pin) return;
            _pin = pin;
            UpdateDigits(pin);
            PinChanged?.Invoke(this, new PinChangedEventArgs(pin));
            // PinCompleted follows PinChanged for the same value. Typing the fourth of 4 digits
            // raises both, while deleting one raises only PinChanged.
            if (pin.Length == DigitCount)
                PinCompleted?.Invoke(this, new PinChangedEventArgs(pin));
        }

        /// <summary>
        /// One dot per digit after the input field; a typed digit shows a filled dot.
        /// </summary>
        protected virtual void UpdateDigits(string pin)
        {
            while (ChildCount > 1) RemoveViewAt(ChildCount - 1);
            // All dots are rebuilt on each update. For example, pin "12" with DigitCount 4 gives
            // two filled dots and then two hollow ones.
            for (int i = 0; i < DigitCount; i++)
            {
                AddView(new TextView(Context) { Text = i < pin.Length ? "\u25CF" : "\u25CB" });
            }
        }

        public class PinChangedEventArgs : EventArgs
        {
            public PinChangedEventArgs(string pin)
            {
                Pin = pin;
            }

            public string Pin { get; }
        }
    }
}
