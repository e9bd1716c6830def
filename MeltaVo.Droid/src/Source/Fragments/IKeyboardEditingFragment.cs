/*
 * Contract for a fragment that raises an event when its edit focus changes.
 */
using System;

namespace MeltaVo.Droid.Source.Fragments
{
    public interface IKeyboardEditingFragment
    {
        event EventHandler<KeyboardFocusEventArgs> EditFocusChanged;
    }
}
