/*
 * Binds a view-model drawable to the header widget's Icon in both directions. Values from the view
 * model are written to the widget, and the widget's IconChanged event reports its current Icon
 * back through FireValueChanged. The constructor subscribes to that event and Dispose
 * unsubscribes, so the binding must be disposed to release the widget's hold on it.
 */
using System;
using Android.Graphics.Drawables;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace MeltaVo.Droid.Source.Widgets.Mvx.AutoSizingHeaderWidget
{
    public class MvxHeaderIconBinding : MvxAndroidTargetBinding
    {
        private readonly AutoSizingHeaderWidgetView mHeaderView;
        private Drawable mCurrentIcon = null;

        public MvxHeaderIconBinding(AutoSizingHeaderWidgetView headerWidgetView) : base(headerWidgetView)
        {
            mHeaderView = headerWidgetView;
            mCurrentIcon = headerWidgetView.Icon;
            mHeaderView.IconChanged += OnIconChanged;
        }

        private void OnIconChanged(object sender, System.EventArgs args)
        {
            // The event arguments carry no value, so the icon is read from the sending widget.
            mCurrentIcon = ((AutoSizingHeaderWidgetView)sender).Icon;
            FireValueChanged(mCurrentIcon);
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;
        public override Type TargetValueType => typeof(AutoSizingHeaderWidgetView);

        protected override void SetValueImpl(object target, object value)
        {
            // Only a Drawable on an AutoSizingHeaderWidgetView is applied. Null or any other type
            // leaves the current icon unchanged.
            if (value is Drawable icon && target is AutoSizingHeaderWidgetView widget)
            {
                mCurrentIcon = icon;
                widget.Icon = icon;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                mHeaderView.IconChanged -= OnIconChanged;
            }

            base.Dispose(isDisposing);
        }
    }
}
