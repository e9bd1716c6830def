/*
 * Represents a settings category as a switch-type setting item that also carries its category kind
 * and a list of child items.
 */
using MvvmCross.Commands;
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Settings.Common.Models
{
    public class AppSettingCategory : AppSettingItem
    {
        public AppSettingCategoryType Category { get; private set; }

        public List<AppSettingItem> Items { get; private set; }

        public AppSettingCategory(AppSettingCategoryType category, string name, List<AppSettingItem> items = null,
            IMvxAsyncCommand<AppSettingItem> clickCommand = null, string info = null, bool enabled = true,
            bool on = true) : 
            base(name, info, clickCommand, enabled, on, AppSettingItemType.Switch)
        {
            Category = category;
            // A null items argument becomes an empty list, so Items is never null after
            // construction.
            Items = items ?? new List<AppSettingItem>();
        }
    }
}
