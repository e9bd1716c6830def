/*
 * Bindable row for one quit reason. Its position, title and shared click command are fixed at
 * construction. Only IsSelected changes afterwards, and each change raises PropertyChanged so the
 * row's view updates.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace MeltaVo.Core.Model.Go
{
    public class GoQuitReasonTableItem : MvxViewModel
    {
        private bool _isSelected;

        public GoQuitReasonTableItem(int index, string title, IMvxCommand controlClickedCommand, bool isSelected = false)
        {
            Index = index;
            TitleText = title;
            ControlClickedCommand = controlClickedCommand;
            IsSelected = isSelected;
        }

        public int Index { get; private set; }
        public string TitleText { get; private set; }

        public IMvxCommand ControlClickedCommand { get; private set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }
    }
}
