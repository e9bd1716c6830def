/*
 * Event data carrying a single flag, GainedFocus, set once by the constructor.
 */
using System;

namespace MeltaVo.Droid.Source.Fragments
{
	public class KeyboardFocusEventArgs : EventArgs
	{
		public KeyboardFocusEventArgs(bool gainedFocus)
		{
			GainedFocus = gainedFocus;
		}

		public bool GainedFocus { get; private set; }
	}
}
