/*
 * Contract for a fragment that reports whether its contents are visible enough.
 */
namespace MeltaVo.Droid.Source.Fragments
{
    public interface ISoftKeyboardEditableFragment
    {
        bool ContentsVisibleEnough { get; }
    }
}
