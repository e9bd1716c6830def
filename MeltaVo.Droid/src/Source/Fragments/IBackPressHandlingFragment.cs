/*
 * Contract for a fragment that takes a back press and returns a bool.
 */
namespace MeltaVo.Droid.Source.Fragments
{
    public interface IBackPressHandlingFragment
    {
        bool HandleBackPress();
    }
}
