/*
 * Binds a view-model string to the header widget's Title in both directions. Incoming strings set
 * Title, and the widget's TitleChanged event pushes the new title back through FireValueChanged.
 * The constructor subscribes to that event, and Dispose removes the subscription.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace MeltaVo.Droid.Source.Widgets.Mvx.AutoSizingHeaderWidget
{
    public class MvxHeaderTitleBinding : MvxAndroidTargetBinding
    {
        private readonly AutoSizingHeaderWidgetView mHeaderView;
        private string mCurrentTitle = string.Empty;
        
        public MvxHeaderTitleBinding(AutoSizingHeaderWidgetView headerWidgetView):base(headerWidgetView)
        {
            mHeaderView = headerWidgetView;
            mCurrentTitle = headerWidgetView.Title;
            mHeaderView.TitleChanged += OnTitleChanged;
        }

        private void OnTitleChanged(object sender, AutoSizingHeaderWidgetView.ContentsChangedEventArgs args)
        {
            // Uses the title carried in the event arguments rather than reading it again from the
            // widget.
            mCurrentTitle = args.NewTitle;
            FireValueChanged(mCurrentTitle);
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;
        public override Type TargetValueType => typeof(AutoSizingHeaderWidgetView);

        protected override void SetValueImpl(object target, object value)
        {
            // A null value fails the string pattern, so it never clears the title.
            if (value is string title && target is AutoSizingHeaderWidgetView widget)
            {
                mCurrentTitle = title;
                widget.Title = title;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                mHeaderView.TitleChanged -= OnTitleChanged;
            }
            
            base.Dispose(isDisposing);
        }
    }
}
