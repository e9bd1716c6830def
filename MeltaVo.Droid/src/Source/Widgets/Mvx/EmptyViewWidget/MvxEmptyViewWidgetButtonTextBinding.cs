/*
 * One-way binding that copies a string from the view model into the empty view's button text.
 * Nothing is reported back to the view model.
 */
using System;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Widgets.Mvx.EmptyViewWidget
{
    public class MvxEmptyViewWidgetButtonTextBinding : MvxEmptyViewWidgetBinding
    {
        public MvxEmptyViewWidgetButtonTextBinding(EmptyViewWidgetView widget) : base(widget)
        {
        }

        #region Bound Properties

        public override Type TargetValueType => typeof(string);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value) { DoSetValue(target as EmptyViewWidgetView, value); }
        private void DoSetValue(EmptyViewWidgetView widget, object value)
        {
            if (widget == null)
                return;

            // A missing widget, a null value or a non-string value leaves the button text
            // unchanged.
            if (value is string newText)
            {
                widget.ButtonText = newText;
            }
        }

        #endregion
    }
}
