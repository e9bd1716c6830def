/*
 * A LinearLayout subclass that adds no behavior of its own. Its constructors only forward to the
 * base, so the view can be built from code, inflated from XML, or wrapped around an existing
 * native handle.
 */
using MeltaVo.Core.Base;
using MeltaVo.Core.Utils;
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Services;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Fragments;
using MeltaVo.Droid.Source.Views;

namespace MeltaVo.Droid.Source.Navigation
{
    public class NavigationLayout : LinearLayout
    {
        public NavigationLayout(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
            // No implementation
        }

        /// <summary>
        /// Chains to the attrs overload with null, so instances created in code get the same
        /// default style as inflated ones.
        /// </summary>
        public NavigationLayout(Context context) : this(context, null)
        {
            // No implementation
        }

        /// <summary>
        /// The constructor used by XML inflation passes a fixed resource id as the default style
        /// attribute, so inflated instances use that style unless attrs override it.
        /// </summary>
        public NavigationLayout(Context context, IAttributeSet attrs) : base(context, attrs, 2130969518)
        {
            // No implementation
        }

        public NavigationLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            // No implementation
        }
    }
}
