/*
 * A plain editable input row. The label and the TextInputLayout are added straight into the
 * vertical layout, and the edit text's focus changes switch between focused and normal colors.
 * When focus is lost, the soft keyboard is hidden unless HideKeyboardOnFocusLost is turned off.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets
{
    public class StaticTextInputLayoutWidgetView : AbstractTextInputLayoutWidgetView
    {
        /*
         * Variables
         */

        public bool HideKeyboardOnFocusLost { get; set; } = true;

        #region Lifetime

        public StaticTextInputLayoutWidgetView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public StaticTextInputLayoutWidgetView(Context context) : this(context, null) { }
        public StaticTextInputLayoutWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.materialDesignInputStyle) { }
        public StaticTextInputLayoutWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            BuildView();
        }

        private void BuildView()
        {
            // The label goes first so it sits above the input in the vertical layout.
            AddView(LabelTextView);
            AddView(TextInputLayout);
            // Added alongside the base handler that attaches OnUserChangedText; both run on every
            // focus change.
            EditText.FocusChange += OnEditTextFocusChanged;
        }

        private void OnEditTextFocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            SetFocusedStyle(e.HasFocus);

            // HideKeyboardOnFocusLost defaults to true, so leaving the field hides the keyboard
            // unless a caller opts out.
            if (e.HasFocus == false && HideKeyboardOnFocusLost)
            {
                KeyboardUtilities.HideKeyboard(this, Context);
            }
        }

        #endregion
    }
}
