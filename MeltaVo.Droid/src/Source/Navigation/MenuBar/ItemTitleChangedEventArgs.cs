/*
 * Event data naming which menu bar item's title changed, along with its previous and new title
 * text.
 */
using System;
using MeltaVo.Core.ViewModels.Navigation.Model;

namespace MeltaVo.Droid.Source.Navigation.MenuBar
{
    public class ItemTitleChangedEventArgs : EventArgs
    {
        public ItemTitleChangedEventArgs(MenuBarItemType option, string previous, string newTitle)
        {
            Option = option;
            PreviousTitle = previous;
            NewTitle = newTitle;
        }

        public MenuBarItemType Option { get; set; }
        public string PreviousTitle { get; set; }
        public string NewTitle { get; set; }
    }
}
