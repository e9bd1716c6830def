/*
 * Contract with a settable overlay-loader-shown flag and a back-press-handled query.
 */
namespace MeltaVo.Droid.Source.Views
{
    public interface IOverlayLoaderBackPressHandlingView
    {
        bool OverlayLoaderShown { get; set; }

        bool IsBackPressHandled();
    }
}
