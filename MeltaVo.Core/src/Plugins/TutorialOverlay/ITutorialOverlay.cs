/*
 * Shows a tutorial overlay with a button title and text at given coordinates and height, taking an
 * onClosed callback, and hides it.
 */
using System;

namespace MeltaVo.Core.Plugins.TutorialOverlay
{
    public interface ITutorialOverlay
    {
        void Show(string buttonTitle, string text, int x, int y, int height, Action onClosed);

        void Hide();
    }
}
