/*
 * Button bottom sheet with a checked state and a toggle command. It names six images, one for each
 * pair of checked or unchecked with idle, pressed or disabled. Change notification comes from
 * INotifyPropertyChanged.
 */
using System.ComponentModel;
using MvvmCross.Commands;

namespace MileFen.Core.Definitions.Molecules.BottomSheets
{
    public interface ITextAndImageButtonBottomSheet : ITextButtonBottomSheet, INotifyPropertyChanged
    {
        bool IsChecked { get; set; }

        string ImageResourceCheckedIdle { get; set; }

        string ImageResourceUncheckedIdle { get; set; }

        string ImageResourceCheckedPressed { get; set; }

        string ImageResourceUncheckedPressed { get; set; }

        string ImageResourceCheckedDisabled { get; set; }

        string ImageResourceUncheckedDisabled { get; set; }

        IMvxAsyncCommand ToggleClickCommand { get; set; }
    }
}
