/*
 * Base loading overlay manager whose show and hide calls do nothing unless a subclass overrides
 * them.
 */
namespace MeltaVo.Core.Plugins.Loading
{
    public class LoadingManager : ILoadingManager
    {
        public virtual void ShowOverlayLoader(string loadingtext)
        {
        }

        public virtual void HideOverlayLoader()
        {
        }
    }
}
