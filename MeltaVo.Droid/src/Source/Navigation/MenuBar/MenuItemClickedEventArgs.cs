/*
 * Event data carrying the view that was clicked, passed along by menu bar click events.
 */
using Android.Views;

namespace MeltaVo.Droid.Source.Navigation.MenuBar
{
    public class MenuItemClickedEventArgs
    {
        public MenuItemClickedEventArgs(View clickedItem)
        {
            ClickedItem = clickedItem;
        }

        public View ClickedItem { get; set; }
    }
}
