/*
 * Declares the shared request-number property that Go fragments expose.
 */
namespace MeltaVo.Droid.Source.Fragments.Go
{
    public interface IGoFragment
    {
        string RequestNumber { get; set; }
    }
}
