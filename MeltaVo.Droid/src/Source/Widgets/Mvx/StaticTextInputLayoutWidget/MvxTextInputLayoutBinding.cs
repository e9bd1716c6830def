/*
 * Two-way MvvmCross binding for the Text of an input layout widget. The widget's TextChanged event
 * sends the new text to the view model through FireValueChanged, and values from the view model
 * are written to the widget's Text. The constructor subscribes to the event and dereferences the
 * widget, so a null widget throws. Dispose removes the subscription again.
 */
using System;

using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

using MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets;

namespace MeltaVo.Droid.Source.Widgets.Mvx.StaticTextInputLayoutWidget
{
    public class MvxTextInputLayoutBinding : MvxAndroidTargetBinding
    {
        private readonly AbstractTextInputLayoutWidgetView mTextInputWidget;

        public MvxTextInputLayoutBinding(AbstractTextInputLayoutWidgetView textInputWidget)
            : base(textInputWidget)
        {
            mTextInputWidget = textInputWidget;
            mTextInputWidget.TextChanged += OnTextChanged;
        }

        private void OnTextChanged(object sender, InputTextChangedEventArgs e)
        {
            FireValueChanged(e.Text);
        }

        public override Type TargetValueType => typeof(AbstractTextInputLayoutWidgetView);
        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            var text = (string)value;
            var control = (AbstractTextInputLayoutWidgetView)target;
            // A null text leaves the widget unchanged, and a value that is not a string makes the
            // cast above throw.
            if (text != null && control != null)
            {
                control.Text = text;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                mTextInputWidget.TextChanged -= OnTextChanged;
            }
            base.Dispose(isDisposing);
        }
    }
}
