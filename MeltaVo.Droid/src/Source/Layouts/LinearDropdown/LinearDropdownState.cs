/*
 * The four states of a linear dropdown, including the collapsing and expanding transitions.
 */
namespace MeltaVo.Droid.Source.Layouts.LinearDropdown
{
    public enum LinearDropdownState
    {
        Collapsing, Collapsed, Expanding, Expanded
    }
}
