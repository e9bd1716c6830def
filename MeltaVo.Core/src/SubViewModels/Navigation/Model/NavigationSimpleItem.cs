/*
 * A leaf navigation entry that adds an icon name and an alternate-background flag to the base item
 * data.
 */
using MvvmCross.Commands;

namespace MeltaVo.Core.SubViewModels.Navigation.Model
{
    public class NavigationSimpleItem : NavigationItem
    {
        /// <summary>
        /// Forwards to the next overload with enabled set to true.
        /// </summary>
        public NavigationSimpleItem(string name, IMvxCommand clickCommand, string iconName, bool isDifferentBackground = false) : this(name, clickCommand, true, iconName, isDifferentBackground)
        {
        }

        public NavigationSimpleItem(string name, IMvxCommand clickCommand, bool enabled, string iconName, bool isDifferentBackground = false) : base(name, clickCommand, enabled)
        {
            IconName = iconName;
            IsDifferentBackground = isDifferentBackground;
        }

        /// <summary>
        /// Passes extraParam to the base as InfoParam; the other constructors leave InfoParam
        /// unset.
        /// </summary>
        public NavigationSimpleItem(string name, IMvxCommand clickCommand, bool enabled, string iconName, string extraParam, bool isDifferentBackground = false) : base(name, clickCommand, enabled, extraParam)
        {
            IconName = iconName;
            IsDifferentBackground = isDifferentBackground;
        }

        public string IconName { get; private set; }
        public bool IsDifferentBackground { get; private set; }
    }
}
