/*
 * Holds one selectable reason row: its index, its title text and a command that takes an int.
 * Setting the selection flag always raises a change notification, even when the value is
 * unchanged.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Resources.ColorSets;

namespace MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop
{
    public class GoStopReasonItem : MvxNotifyPropertyChanged
    {
        bool _isSelected;

        public GoStopReasonItem(int index, string title, IMvxAsyncCommand<int> controlClickedCommand, bool isSelected = false)
        {
            Index = index;
            TitleText = title;
            ControlClickedCommand = controlClickedCommand;
            // Assigned through the property, so construction also raises the IsSelected
            // notification.
            IsSelected = isSelected;
        }

        public int Index { get; private set; }
        public string TitleText { get; private set; }
        public IMvxAsyncCommand<int> ControlClickedCommand { get; private set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// Expression-bodied, so the shared color set is read again on each access.
        /// </summary>
        public Color PageBackgroundColor => ColorSets.Background;
    }
}
