/*
 * Skeleton loader contract with a single loading flag.
 */
namespace MileFen.Core.Definitions.Molecules.SkeletonLoaders;

public interface ISkeletonLoader
{
    bool IsLoading { get; set; }
}
