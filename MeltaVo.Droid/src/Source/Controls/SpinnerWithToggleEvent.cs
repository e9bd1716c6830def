using Android.Content;
using AndroidX.AppCompat.Widget;
using Android.Util;
using System;
using MeltaVo.Droid;


namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Implementation for a spinner which triggers an event on toggle
    /// </summary>
    public class SpinnerWithToggleEvent : AppCompatSpinner
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="javaReference">The java reference pointer</param>
        /// <param name="handler">the Java.Interop handler</param>
	    public SpinnerWithToggleEvent(IntPtr javaReference, Android.Runtime.JniHandleOwnership handler) : base(javaReference, handler) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The Android Context of the application</param>
	    public SpinnerWithToggleEvent(Context context) : this(context, Android.Widget.SpinnerMode.Dropdown) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The Android Context of the application</param>
        /// <param name="mode">The spinner mode</param>
	    public SpinnerWithToggleEvent(Context context, Android.Widget.SpinnerMode mode) : base (context, (int)mode) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The Android Context of the application</param>
        /// <param name="attrs">The attribute set of the spinner</param>
	    public SpinnerWithToggleEvent(Context context, IAttributeSet attrs) : base (context, attrs) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The Android Context of the application</param>
        /// <param name="attrs">The attribute set of the spinner</param>
        /// <param name="defStyleAttr"></param>
	    public SpinnerWithToggleEvent(Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The Android Context of the application</param>
        /// <param name="attrs">The attribute set of the spinner</param>
        /// <param name="defStyleAttr"></param>
        /// <param name="mode">The spinner mode</param>
        /// <param name="popupTheme">The popup theme</param>
	    public SpinnerWithToggleEvent(Context context, IAttributeSet attrs, int defStyleAttr, int mode, Android.Content.Res.Resources.Theme popupTheme) : base (context, attrs, defStyleAttr, mode, popupTheme) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The Android Context of the application</param>
        /// <param name="attrs">The attribute set of the spinner</param>
        /// <param name="defStyleAttr"></param>
        /// <param name="mode">The spinner mode</param>
	    public SpinnerWithToggleEvent(Context context, IAttributeSet attrs, int defStyleAttr, int mode) : base (context, attrs, defStyleAttr, mode) { }

        /// <summary>
        /// Perform the click event
        /// </summary>
        /// <returns></returns>
        public override bool PerformClick()
        {
            // Toggled is raised before the base click opens the popup, so handlers run before the
            // list is shown, on every PerformClick.
            RaiseOnToggled();
            return base.PerformClick();
        }

        private void RaiseOnToggled()
        {
            // EventArgs.Empty is shared, so handlers receive no data.
            Toggled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Toggled event
        /// </summary>
        public event EventHandler Toggled;
    }
}
