/*
 * A settings category is itself a switch-type settings item that also carries its category kind
 * and a list of child items. The shorter constructors chain down to the two constructors that call
 * the base and fill in defaults. Info becomes "" when it is not given, enabled and on become true,
 * and Items becomes a new empty list.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using MeltaVo.Core.Model.AppSettings;

namespace MeltaVo.Core.Model.AppSettings
{
    public class AppSettingCategory : AppSettingItem
    {
        /// <summary>
        /// Example: (category, name, cmd) passes true, true and a new list to the six-argument
        /// form. That form adds info "" and reaches the full seven-argument constructor.
        /// </summary>
        public AppSettingCategory(AppSettingCategoryType category, string name, IMvxAsyncCommand clickCommand) : this(category, name, clickCommand, true, true, new List<AppSettingItem>()) { }
        
        public AppSettingCategory(AppSettingCategoryType category, string name, string info, IMvxAsyncCommand clickCommand) : this(category, name, info, clickCommand, true, true, new List<AppSettingItem>()) { }

        public AppSettingCategory(AppSettingCategoryType category, string name, IMvxAsyncCommand clickCommand, bool enabled, bool on) 
            : this(category, name, "", clickCommand, enabled, on, new List<AppSettingItem>()) { }
        
        public AppSettingCategory(AppSettingCategoryType category, string name, IMvxAsyncCommand clickCommand, bool enabled, bool on, List<AppSettingItem> items) 
        : this(category, name, "", clickCommand, enabled, on, items) { }
        
        /// <summary>
        /// The only constructor that forwards showInfo; it fixes enabled and on to true and first
        /// to false.
        /// </summary>
        public AppSettingCategory(AppSettingCategoryType category, string name, string info, bool showInfo, IMvxAsyncCommand clickCommand) 
            : base(name, info, clickCommand, true, true, AppSettingItemType.Switch, false, showInfo)
        {
            Category = category;
            Items = new List<AppSettingItem>();
        }
        
        public AppSettingCategory(AppSettingCategoryType category, string name, string info, IMvxAsyncCommand clickCommand, bool enabled, bool on, List<AppSettingItem> items) 
            : base(name, info, clickCommand, enabled, on, AppSettingItemType.Switch)
        {
            Category = category;
            // Items keeps the caller's list itself, not a copy, so later changes made by either
            // side are shared.
            Items = items;
        }

        public AppSettingCategoryType Category { get; private set; }

        public List<AppSettingItem> Items { get; private set; }
    }
}
