/*
 * Standard text button. Besides a settable Text it exposes its inner text field and has
 * alternative and disabled flags. It sets one shadow height for each of idle, pressed and
 * disabled, with background and text colors grouped into model objects.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Models.Molecules.Buttons;

namespace MileFen.Core.Definitions.Molecules.Buttons
{
    public interface IDefaultButton : IButton, IView
    {
        ITextField TextField { get; }

        bool IsAlternative { get; set; }

        bool IsDisabled { get; set; }

        string Text { get; set; }

        float ShadowHeightIdle { get; set; }
        float ShadowHeightPressed { get; set; }
        float ShadowHeightDisabled { get; set; }

        Color ShadowColor { get; set; }

        DefaultButtonBackground BackgroundProperties { get; set; }

        DefaultButtonTextColor TextColorProperties { get; set; }
    }
}
