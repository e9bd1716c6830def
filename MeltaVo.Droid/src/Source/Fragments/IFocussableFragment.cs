/*
 * Contract for a fragment that applies its initial focus on request.
 */
namespace MeltaVo.Droid.Source.Fragments
{
    public interface IFocussableFragment
    {
        void ApplyInitialFocus();
    }
}
