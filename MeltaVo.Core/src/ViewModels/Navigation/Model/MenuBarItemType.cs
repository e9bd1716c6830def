namespace MeltaVo.Core.ViewModels.Navigation.Model
{
    // Type of shortcut button, used for detecting correct navigation action
    public enum MenuBarItemType
    {
        /// <summary>
        /// Members have implicit values in declaration order, so reordering changes the value each
        /// shortcut button maps to.
        /// </summary>
        Menu,
        Home,
        Inbox,
        Fav
    }
}
