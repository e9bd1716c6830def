/*
 * Contract for a fragment that exposes its scroll view, a rendered event and a scroll listener
 * reset.
 */
using System;
using Android.Views;

namespace MeltaVo.Droid.Source.Fragments
{
    public interface IScrollableFragment
    {
        View ScrollView { get; }

        event EventHandler ScrollViewRendered;

        void ResetScrollListener();
    }
}
