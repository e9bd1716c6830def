/*
 * Overlay sheet that holds a settable list of buttons and shows or hides them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Common;

namespace MileFen.Core.Definitions.Molecules.GrowingBottomSheets
{
    public interface IGrowingBottomSheet : IDepthOverlay
    {
        List<IButton> Buttons { get; set; }
        /// <summary>
        /// The optional callback takes the measured float height and returns a Task; it is null
        /// when the caller omits it.
        /// </summary>
        void Show(Func<float, Task> heightMeasured = null);
        /// <summary>
        /// animate defaults to true; pass false to hide without animation.
        /// </summary>
        void Hide(bool animate = true);
    }
}
