/*
 * An observable settings row. Its name, enabled state, on state and info parameter raise a change
 * notification on every set, even when the value is unchanged, so bound views refresh. The click
 * command and item type are fixed once the item is built. First and ShowInfo can still be changed
 * but notify no one.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace MeltaVo.Core.Model.AppSettings
{
    public class AppSettingItem : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// first and showInfo default to false when they are omitted; the param argument is kept as
        /// InfoParam.
        /// </summary>
        public AppSettingItem(string name, string param, IMvxCommand clickCommand, bool enabled, bool onStatus, AppSettingItemType appSettingItemType, bool first = false, bool showInfo = false)
        {
            // Name, ItemEnabled, InfoParam and ItemOn are assigned through their properties, so
            // construction already raises four change notifications.
            Name = name;
            
            ClickCommand = clickCommand;

            ItemEnabled = enabled;
            InfoParam = param;
            ItemOn = onStatus;
            AppSettingItemType = appSettingItemType;
            First = first;
            ShowInfo = showInfo;
        }

        private string mName;
        public string Name
        {
            get { return mName; }
            set
            {
                mName = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public IMvxCommand ClickCommand { get; private set; }

        private bool mItemEnabled;
        public bool ItemEnabled
        {
            get { return mItemEnabled; }
            set
            {
                mItemEnabled = value;
                RaisePropertyChanged(() => ItemEnabled);
            }
        }

        private bool mItemOn;
        public bool ItemOn
        {
            get { return mItemOn; }
            set
            {
                mItemOn = value;
                RaisePropertyChanged(() => ItemOn);
            }
        }

        public bool First { get; set; }

        private string mInfoParam;
        public string InfoParam
        {
            get { return mInfoParam; }
            set
            {
                mInfoParam = value;
                RaisePropertyChanged(() => InfoParam);
            }
        }

        public AppSettingItemType AppSettingItemType { get; private set; }

        public bool ShowInfo { get; set; }
    }
}
