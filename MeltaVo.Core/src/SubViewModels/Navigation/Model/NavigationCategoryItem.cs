/*
 * A navigation entry that groups simple child items under a category. The shorter constructors
 * chain into the full one, which defaults to enabled and a new empty child list.
 */
using System.Collections.Generic;
using MvvmCross.Commands;

namespace MeltaVo.Core.SubViewModels.Navigation.Model
{
    public class NavigationCategoryItem : NavigationItem
    {
        public NavigationCategoryItem(NavigationCategory category, string name, IMvxCommand clickCommand) : this(category, name, clickCommand, true, new List<NavigationSimpleItem>())
        {

        }

        public NavigationCategoryItem(NavigationCategory category, string name, IMvxCommand clickCommand, bool enabled) : this(category, name, clickCommand, enabled, new List<NavigationSimpleItem>())
        {

        }

        public NavigationCategoryItem(NavigationCategory category, string name, IMvxCommand clickCommand, bool enabled, List<NavigationSimpleItem> items) : base(name, clickCommand, enabled)
        {
            Category = category;
            // The caller's list is stored by reference, so later changes the caller makes to it
            // show through Items.
            Items = items;
        }

        public NavigationCategory Category { get; private set; }
        public List<NavigationSimpleItem> Items { get; private set; }
    }
}
