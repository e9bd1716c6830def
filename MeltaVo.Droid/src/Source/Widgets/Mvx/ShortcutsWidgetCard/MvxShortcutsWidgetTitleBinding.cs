/*
 * One-way MvvmCross target bindings that push a title string and a list of ShortcutNavigation
 * items into a ShortcutsWidgetCardView. Both share a base class that exposes the bound target as
 * the card view. Each routes SetValueImpl and SetValue into one DoSetValue. That method skips a
 * null widget and replaces a missing or mistyped value with an empty default before assigning it.
 */
using System;
using System.Collections.Generic;

using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

using MeltaVo.Core.Model.Messages;

namespace MeltaVo.Droid.Source.Widgets.Mvx.ShortcutsWidgetCard
{
    public abstract class MvxShortcutsWidgetCardBinding : MvxAndroidTargetBinding
    {
        protected MvxShortcutsWidgetCardBinding(ShortcutsWidgetCardView widget) : base(widget)
        {
        }

        /// <summary>
        /// Target is cast back to the card type. Casting null succeeds, so View can be null, and
        /// callers check for that.
        /// </summary>
        protected ShortcutsWidgetCardView View => (ShortcutsWidgetCardView)Target;
    }
    public class MvxShortcutsWidgetPresentedShortcutsBinding : MvxShortcutsWidgetCardBinding
    {
        private List<ShortcutNavigation> mShortcuts;

        public MvxShortcutsWidgetPresentedShortcutsBinding(ShortcutsWidgetCardView widget)
            : base(widget)
        {
            // Starts from the list the widget already holds, or from an empty list when no widget
            // is given.
            mShortcuts = widget != null ? widget.ShortcutNavigations : new List<ShortcutNavigation>();
        }

        public override Type TargetValueType => typeof(List<ShortcutNavigation>);
        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value)
        {
            DoSetValue(target as ShortcutsWidgetCardView, value);
        }
        public override void SetValue(object value)
        {
            // SetValue writes to View directly rather than going through SetValueImpl, but both
            // end in the same DoSetValue.
            DoSetValue(View, value);
        }

        private void DoSetValue(ShortcutsWidgetCardView widget, object value)
        {
            if (widget == null) return;

            var shortcuts = value as List<ShortcutNavigation>;
            // A value of another type, such as an array of ShortcutNavigation, fails the as-cast
            // and clears the card to an empty list, just as null does.
            mShortcuts = shortcuts ?? new List<ShortcutNavigation>();
            widget.ShortcutNavigations = mShortcuts;
        }
    }

    public class MvxShortcutsWidgetTitleBinding : MvxShortcutsWidgetCardBinding
    {
        private string mTitle = string.Empty;

        public MvxShortcutsWidgetTitleBinding(ShortcutsWidgetCardView widget)
            : base(widget)
        {
            // Reads the card's current title at construction. View is the cast Target, so a null
            // widget keeps the empty default.
            mTitle = View == null ? string.Empty : View.Title;
        }

        protected override void SetValueImpl(object target, object value)
        {
            DoSetValue(target as ShortcutsWidgetCardView, value);
        }
        public override void SetValue(object value)
        {
            DoSetValue(View, value);
        }

        private void DoSetValue(ShortcutsWidgetCardView widget, object value)
        {
            if (widget == null) return;

            var title = value as string;
            mTitle = title ?? string.Empty;
            widget.Title = mTitle;
        }
        public override Type TargetValueType => typeof(string);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
    }
}
