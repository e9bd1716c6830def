/*
 * Skeleton loader for lists, adding an item count to the loading flag.
 */
namespace MileFen.Core.Definitions.Molecules.SkeletonLoaders;

public interface IListSkeletonLoader: ISkeletonLoader
{
    int ItemCount { get; set; }
}
