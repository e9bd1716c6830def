/*
 * Two-way MvvmCross target binding for a MenuBarItemView's title. Source values are written to
 * Title, and title changes reported through the item's OptionTitleChanged event are pushed back to
 * the source with FireValueChanged.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;
using MeltaVo.Droid.Source.Navigation.MenuBar;

namespace MeltaVo.Droid.Source.Navigation.Mvx.MenuBar
{
    public class MvxMenuBarItemTitleBinding : MvxAndroidTargetBinding
    {
        private string mOptionTitle;
        private readonly MenuBarItemView mMenuBarItem;

        public MvxMenuBarItemTitleBinding(MenuBarItemView menuBarItem) : base(menuBarItem)
        {
            mMenuBarItem = menuBarItem;
            // Caches the current title and subscribes at construction, so Dispose must run to
            // detach the handler.
            mOptionTitle = menuBarItem.Title;
            mMenuBarItem.OptionTitleChanged += OnTitleChanged;
        }

        void OnTitleChanged(object sender, ItemTitleChangedEventArgs args)
        {
            mOptionTitle = args.NewTitle;
            FireValueChanged(mOptionTitle);
        }

        public override Type TargetType => typeof(string);

	    public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

	    protected override void SetValueImpl(object target, object value)
	    {
	        var _target = target as MenuBarItemView;
	        var _value = value as string;
	        // Null or non-string values are ignored, leaving the current title in place.
	        if (_target != null && _value != null)
	        {
	            _target.Title = _value;
	        }
	    }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Detaches from the item so it stops calling into this binding after disposal.
                this.mMenuBarItem.OptionTitleChanged -= OnTitleChanged;
            }
            base.Dispose(isDisposing);
        }
    }
}
