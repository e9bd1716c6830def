/*
 * Enumerates five animation kinds for the dynamic recycler adapter.
 */
namespace MeltaVo.Droid.Source.Controls.DynamicRecycler
{
    public enum DynamicRecyclerAdapterAnimationType
    {
        AlphaIn,
        SlideInBottom,
        ScaleIn,
        SlideInLeft,
        SlideInRight
    }
}
