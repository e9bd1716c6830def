/*
 * Models one bindable settings entry: a name, an info parameter, enabled and on flags, a
 * last-in-list flag and a click command that receives the item itself. The name, the flags and the
 * info parameter raise property-changed notifications, so views follow later updates. The command
 * and the item type are fixed at construction. AppSettingCategory builds on this type.
 */
using System.Drawing;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Settings.Common.Models
{
    public class AppSettingItem : MvxNotifyPropertyChanged
    {
        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        private bool _itemEnabled;

        public bool ItemEnabled
        {
            get => _itemEnabled;
            set
            {
                _itemEnabled = value;
                RaisePropertyChanged(() => ItemEnabled);
            }
        }

        private bool _itemOn;

        public bool ItemOn
        {
            get => _itemOn;
            set
            {
                _itemOn = value;
                RaisePropertyChanged(() => ItemOn);
            }
        }

        private string _infoParam;

        public string InfoParam
        {
            get => _infoParam;
            set
            {
                _infoParam = value;
                RaisePropertyChanged(() => InfoParam);
            }
        }

        /// <summary>
        /// The command's parameter type is AppSettingItem, so a handler can receive the clicked
        /// item.
        /// </summary>
        public IMvxAsyncCommand<AppSettingItem> ClickCommand { get; private set; }

        private bool _isLast;

        public bool IsLast
        {
            get => _isLast;
            set
            {
                _isLast = value;
                RaisePropertyChanged(() => IsLast);
            }
        }

        public AppSettingItemType AppSettingItemType { get; private set; }
        /// <summary>
        /// Unlike the other settable properties, ShowInfo raises no change notification, so a
        /// change after binding does not reach the view on its own.
        /// </summary>
        public bool ShowInfo { get; set; }

        /// <summary>
        /// A new OpcoOverrideColor is built on every read and converted to a Color.
        /// </summary>
        public Color CategoryTextColor =>
            new OpcoOverrideColor(ColorSets.BrandColor, ColorSets.BrandColor, PrinoraColors.Grey80);

        public AppSettingItem(string name, string infoParams, IMvxAsyncCommand<AppSettingItem> clickCommand,
            bool enabled, bool onStatus, AppSettingItemType appSettingItemType, bool isLast = false,
            bool showInfo = false)
        {
            Name = name;
            ClickCommand = clickCommand;
            ItemEnabled = enabled;
            InfoParam = infoParams;
            ItemOn = onStatus;
            AppSettingItemType = appSettingItemType;
            IsLast = isLast;
            ShowInfo = showInfo;
        }
    }
}
