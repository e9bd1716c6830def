/*
 * Gives a list header one flag, whether it stays sticky.
 */
namespace MileFen.Core.Definitions.Molecules.ListView;

public interface IListHeader
{
    bool Sticky { get; set; }
}
