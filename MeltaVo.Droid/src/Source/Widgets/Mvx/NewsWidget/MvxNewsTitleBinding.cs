/*
 * Binds a view-model string to NewsWidgetView.Title in both directions. Incoming strings set
 * Title, and the widget's ContentsChanged event reports NewTitle back. That event is shared with
 * the message and timestamp bindings, so every contents change also fires this one.
 */
using System;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Widgets.Mvx.NewsWidget
{
    public class MvxNewsTitleBinding : MvxAndroidTargetBinding
    {
        private readonly NewsWidgetView mNewsWidgetView;
        private string mCurrentTitle;

        public MvxNewsTitleBinding(NewsWidgetView newsWidget):base(newsWidget)
        {
            mNewsWidgetView = newsWidget;

            mCurrentTitle = newsWidget.Title;
            mNewsWidgetView.ContentsChanged += OnNewsContentsChanged;
        }

        private void OnNewsContentsChanged(object sender, NewsWidgetView.ContentsChangedEventArgs arguments)
        {
            mCurrentTitle = arguments.NewTitle;
            FireValueChanged(mCurrentTitle);
        }

        public override Type TargetValueType => typeof(NewsWidgetView);
       
        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            // Direct casts: null passes and is ignored by the check below, while a non-string
            // value or a target of another type throws InvalidCastException.
            var title = (string)value;
            var newsWidget = (NewsWidgetView)target;

            if (title != null && newsWidget != null)
            {
                mCurrentTitle = title;
                newsWidget.Title = title;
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
