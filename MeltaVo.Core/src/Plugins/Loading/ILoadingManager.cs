/*
 * Shows an overlay loader, with optional text, and hides it again.
 */
namespace MeltaVo.Core.Plugins.Loading
{
    public interface ILoadingManager
    {
        void ShowOverlayLoader(string loadingtext = null);
        void HideOverlayLoader();
    }
}
