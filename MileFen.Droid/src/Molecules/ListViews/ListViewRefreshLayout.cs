using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.SwipeRefreshLayout.Widget;

namespace MileFen.Droid.Source.Molecules.ListViews
{
    /// <summary>
    /// The pull-to-refresh layout around a list view; the list view it is given to starts its
    /// RefreshCommand on a refresh.
    /// </summary>
    public class ListViewRefreshLayout : SwipeRefreshLayout
    {
        public ListViewRefreshLayout(Context context) : base(context) { }
        public ListViewRefreshLayout(Context context, IAttributeSet attributes) : base(context, attributes) { }
        protected ListViewRefreshLayout(IntPtr intpr, JniHandleOwnership handle) : base(null) { }
    }
}
