/*
 * Flyout menu section header holding only its title text.
 */
namespace MileFen.Core.Models.Molecules.FlyoutMenus
{
    public class NavigationCategory
    {
        public string Title { get; set; } = null!;
    }
}
