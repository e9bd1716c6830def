/*
 * Header type that binds IBaseHeader to plain IHeaderContent and adds an end background color.
 */
using System.Drawing;
using MileFen.Core.Definitions.Molecules.HeaderContents;

namespace MileFen.Core.Definitions.Molecules.Headers
{
    public interface IHeader : IBaseHeader<IHeaderContent>
    {
	    Color EndBackgroundColor { get; set; }
    }
}
