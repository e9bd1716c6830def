/*
 * A settings row model that takes all its display text, icon name, commands and type at
 * construction and exposes them as read-only. Only the on/off state stays writable, and it
 * notifies bound views when set. Optional arguments that are left out stay null, so a row may have
 * no commands, no icon or no type.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace MeltaVo.Core.Model.AppSettings
{
    public class AllAppSettingItem : MvxNotifyPropertyChanged
    {
        public AllAppSettingItem(
            string name,
            bool enabled,
            bool onStatus,
            IMvxCommand navigateCommand = null,
            IMvxCommand controlClickedCommand = null,
            string leftIconName = null,
            string subtitleText = null,
            string explanationText = null, 
            AppSettingItemType? type = null)
        {
            TitleText = name;
            SubTitleText = subtitleText;
            ExplanationText = explanationText;
            LeftIconName = leftIconName;

            NavigateCommand = navigateCommand;

            ControlClickedCommand = controlClickedCommand;

            ItemEnabled = enabled;
            Type = type;
            // ItemOn is set through its property, so building an item already raises one change
            // notification for it. It is assigned last, after every other field is in place.
            ItemOn = onStatus;
        }

        public string TitleText { get; private set; }
        public AppSettingItemType? Type { get; private set; }

        public string SubTitleText { get; private set; }

        public string ExplanationText { get; private set; }

        public string LeftIconName { get; private set; }

        public IMvxCommand NavigateCommand { get; private set; }

        public IMvxCommand ControlClickedCommand { get; private set; }

        public bool ItemEnabled { get; private set; }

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
    }
}
