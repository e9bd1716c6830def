/*
 * Holds the display data for one settings row: a title, an optional subtitle, an explanation, an
 * icon name, two optional async commands, an enabled flag, an optional type and an on/off state.
 * Every value comes from the constructor. Only the on/off state can change afterwards and notify
 * bound views.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace MeltaVo.Core.Code.Settings.Common.Models
{
    public class AllAppSettingItem : MvxNotifyPropertyChanged
    {
        public string TitleText { get; private set; }
        public AppSettingItemType? Type { get; private set; }
        public string SubTitleText { get; private set; }
        public string ExplanationText { get; private set; }
        public string LeftIconName { get; private set; }
        public IMvxAsyncCommand NavigateCommand { get; private set; }
        public IMvxAsyncCommand ControlClickedCommand { get; private set; }
        public bool ItemEnabled { get; private set; }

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

        /// <summary>
        /// Only name, enabled and onStatus are required; omitted commands, texts and type stay
        /// null.
        /// </summary>
        public AllAppSettingItem(string name, bool enabled, bool onStatus, IMvxAsyncCommand navigateCommand = null, 
            IMvxAsyncCommand controlClickedCommand = null, string leftIconName = null, string subtitleText = null, 
            string explanationText = null, AppSettingItemType? type = null)
        {
            TitleText = name;
            SubTitleText = subtitleText;
            ExplanationText = explanationText;
            LeftIconName = leftIconName;
            NavigateCommand = navigateCommand;
            ControlClickedCommand = controlClickedCommand;
            ItemEnabled = enabled;
            Type = type;
            // Assigned through the property setter, so construction already raises a change
            // notification for ItemOn.
            ItemOn = onStatus;
        }
    }
}
