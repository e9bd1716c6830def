/*
 * Extends the base pin entry with sizes and a colour read from the NewPincodeEntryView styleable,
 * and with helpers that focus the hidden input and show or hide the soft keyboard. Unless it is
 * built with startEditingOnAttach false, it focuses and opens the keyboard each time it is
 * attached to a window. The entered pin is written into a custom saved state and set back on
 * restore, so it survives recreation through the instance-state path.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MeltaVo.Droid.Source.Controls.NewPincodeEntry;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Pin entry styled by the NewPincodeEntryView attributes (digit count, size, padding), with
    /// keyboard control. With startEditingOnAttach the keyboard opens as soon as it is shown.
    /// </summary>
    public class NewPincodeEntryView : PincodeEntryView
    {
        private readonly bool _startEditingOnAttach;

        public NewPincodeEntryView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public NewPincodeEntryView(Context context) : this(context, null) { }

        /// <summary>
        /// The default style attribute lets a theme style every such view; the four-argument call
        /// then sets startEditingOnAttach to true.
        /// </summary>
        public NewPincodeEntryView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.newPincodeEntryViewStyle) { }

        public NewPincodeEntryView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs, defStyle, true) { }

        public NewPincodeEntryView(Context context, IAttributeSet attrs, int defStyle, bool startEditingOnAttach) : base(context, attrs, defStyle)
        {
            _startEditingOnAttach = startEditingOnAttach;
            // Values are looked up in the XML attrs, then in the theme style named by defStyle,
            // then in the PincodeEntryView style.
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.NewPincodeEntryView, defStyle, Resource.Style.PincodeEntryView);
            try
            {
                // 4 digits when no attribute is set; the three sizes fall back to 0 px.
                DigitCount = a.GetInt(Resource.Styleable.NewPincodeEntryView_digitCount, 4);
                DigitPadding = a.GetDimensionPixelSize(Resource.Styleable.NewPincodeEntryView_digitPadding, 0);
                DigitWidth = a.GetDimensionPixelSize(Resource.Styleable.NewPincodeEntryView_digitWidth, 0);
                DigitHeight = a.GetDimensionPixelSize(Resource.Styleable.NewPincodeEntryView_digitHeight, 0);
                EmptyDotColor = new Color(a.GetColor(Resource.Styleable.NewPincodeEntryView_digitSecondaryEmptyDotColor, -1));
            }
            finally
            {
                // Recycle sits in finally so the TypedArray is released even if a read throws.
                a.Recycle();
            }
        }

        public int DigitPadding { get; private set; }

        public int DigitWidth { get; private set; }

        public int DigitHeight { get; private set; }

        public Color EmptyDotColor { get; private set; }

        /// <summary>
        /// Focuses the hidden input; with showKeyboard the soft keyboard is opened as well.
        /// </summary>
        public void RequestEditStart(bool showKeyboard = false)
        {
            // A disabled view neither takes focus nor opens the keyboard.
            if (!Enabled) return;
            Input.RequestFocus();
            if (showKeyboard)
                (Context.GetSystemService(Context.InputMethodService) as InputMethodManager)?.ShowSoftInput(Input, ShowFlags.Implicit);
        }

        public void CloseKeyboard()
        {
            (Context.GetSystemService(Context.InputMethodService) as InputMethodManager)?.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Runs on every attach, for example when the view is added again, not only the first
            // time.
            if (_startEditingOnAttach)
                RequestEditStart(true);
        }

        protected override IParcelable OnSaveInstanceState()
        {
            // The pin is wrapped around the base state so the base view can still restore its own
            // part.
            return new NewPincodeEntryViewSavedState(base.OnSaveInstanceState()) { Pincode = Pin };
        }

        protected override void OnRestoreInstanceState(IParcelable state)
        {
            // The base is given its own SuperState, not the wrapper; any other state type goes to
            // the base unchanged.
            if (state is NewPincodeEntryViewSavedState savedState)
            {
                base.OnRestoreInstanceState(savedState.SuperState);
                Pin = savedState.Pincode;
            }
            else
            {
                base.OnRestoreInstanceState(state);
            }
        }
    }
}
