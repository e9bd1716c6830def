/*
 * Base input field plus a read-only image view.
 */
using MileFen.Core.Definitions.Atoms.ImageViews;

namespace MileFen.Core.Definitions.Molecules.InputFields
{
    public interface IInputField : IBaseInputField
    {
        IImageView ImageView { get; }
    }
}
