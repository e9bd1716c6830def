/*
 * Adapts an AndroidX back-press callback to a plain Action: when the callback is enabled and back
 * is pressed, the stored action runs if one was given.
 */
using AndroidX.Activity;
using System;

namespace MeltaVo.Droid.Code.Common
{
    public class BackPressedCallback : OnBackPressedCallback
    {
        private Action _onBackPressed;

        public BackPressedCallback(bool enabled, Action onBackPressed) : base(enabled)
        {
            _onBackPressed = onBackPressed;
        }

        public override void HandleOnBackPressed()
        {
            _onBackPressed?.Invoke();
        }
    }
}
