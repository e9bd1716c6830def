/*
 * Binds a view-model string to NewsWidgetView.TimeStamp in both directions. Incoming strings set
 * TimeStamp, and the widget's ContentsChanged event reports NewTimestamp back. That event is
 * shared with the message and title bindings, so every contents change also fires this one.
 */
using System;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Widgets.Mvx.NewsWidget
{
    public class MvxNewsTimestampBinding : MvxAndroidTargetBinding
    {
        private readonly NewsWidgetView mNewsWidgetView;
        private string mCurrentTimeStamp;

        public MvxNewsTimestampBinding(NewsWidgetView newsWidget) : base(newsWidget)
        {
            mNewsWidgetView = newsWidget;

            mCurrentTimeStamp = newsWidget.TimeStamp;
            mNewsWidgetView.ContentsChanged += OnNewsContentsChanged;
        }

        private void OnNewsContentsChanged(object sender, NewsWidgetView.ContentsChangedEventArgs arguments)
        {
            mCurrentTimeStamp = arguments.NewTimestamp;
            FireValueChanged(mCurrentTimeStamp);
        }

        public override Type TargetValueType => typeof(NewsWidgetView);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            // Direct casts: null passes and is ignored by the check below, while a non-string
            // value or a target of another type throws InvalidCastException.
            var timestamp = (string)value;
            var newsWidget = (NewsWidgetView)target;

            if (timestamp != null && newsWidget != null)
            {
                mCurrentTimeStamp = timestamp;
                newsWidget.TimeStamp = timestamp;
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
