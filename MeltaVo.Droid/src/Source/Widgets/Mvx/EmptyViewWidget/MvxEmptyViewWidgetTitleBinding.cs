/*
 * One-way binding that copies a string from the view model into the empty view's title. Nothing is
 * reported back.
 */
using System;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Widgets.Mvx.EmptyViewWidget
{
    public class MvxEmptyViewWidgetTitleBinding : MvxEmptyViewWidgetBinding
    {
        public MvxEmptyViewWidgetTitleBinding(EmptyViewWidgetView widget) : base(widget)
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

            // A missing widget, a null value or a non-string value leaves the title unchanged.
            if (value is string newText)
            {
                widget.TitleText = newText;
            }
        }

        #endregion
    }
}
