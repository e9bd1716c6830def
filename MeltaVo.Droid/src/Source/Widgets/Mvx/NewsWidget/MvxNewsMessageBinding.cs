/*
 * Binds a view-model string to NewsWidgetView.Message in both directions. Incoming strings set
 * Message, and the widget's ContentsChanged event reports NewMessage back. The title and timestamp
 * bindings listen to the same event, so one contents change fires all three, each with its own
 * field.
 */
using System;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Widgets.Mvx.NewsWidget
{
    public class MvxNewsMessageBinding : MvxAndroidTargetBinding
    {
        private readonly NewsWidgetView mNewsWidgetView;
        private string mCurrentMessage;

        public MvxNewsMessageBinding(NewsWidgetView newsWidget) : base(newsWidget)
        {
            mNewsWidgetView = newsWidget;

            mCurrentMessage = newsWidget.Message;
            mNewsWidgetView.ContentsChanged += OnNewsContentsChanged;
        }

        private void OnNewsContentsChanged(object sender, NewsWidgetView.ContentsChangedEventArgs arguments)
        {
            mCurrentMessage = arguments.NewMessage;
            FireValueChanged(mCurrentMessage);
        }

        public override Type TargetValueType => typeof(NewsWidgetView);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            // Direct casts: null passes and is ignored by the check below, while a non-string
            // value or a target of another type throws InvalidCastException.
            var message = (string)value;
            var newsWidget = (NewsWidgetView)target;

            if (message != null && newsWidget != null)
            {
                mCurrentMessage = message;
                newsWidget.Message = message;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Removing the handler drops the widget's reference to this binding.
                mNewsWidgetView.ContentsChanged -= OnNewsContentsChanged;
            }

            base.Dispose(isDisposing);
        }
    }
}
