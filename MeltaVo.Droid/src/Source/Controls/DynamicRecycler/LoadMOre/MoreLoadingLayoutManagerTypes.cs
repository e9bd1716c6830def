/*
 * Enumerates the four layout manager kinds under the load-more namespace.
 */
namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.LoadMOre
{
    public enum MoreLoadingLayoutManagerTypes
    {
        Linear,
        Grid,
        StaggeredGrid,
        Puzzle
    }
}
