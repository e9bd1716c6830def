/*
 * One-way binding that hands the view model's asynchronous command to the empty view's button.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Commands;

namespace MeltaVo.Droid.Source.Widgets.Mvx.EmptyViewWidget
{
    public class MvxEmptyWidgetViewButtonClickBinding : MvxEmptyViewWidgetBinding
    {
        public MvxEmptyWidgetViewButtonClickBinding(EmptyViewWidgetView widget) : base(widget)
        {
        }

        #region Bound Properties

        public override Type TargetValueType => typeof(IMvxAsyncCommand);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value) { DoSetValue(target as EmptyViewWidgetView, value); }

        private void DoSetValue(EmptyViewWidgetView widget, object value)
        {
            if (widget == null)
                return;

            // Only IMvxAsyncCommand instances are applied. A null value or a command of another
            // type keeps whatever command was set before.
            if (value is IMvxAsyncCommand command)
            {
                widget.ButtonCommand = command;
            }
        }

        #endregion
    }
}
