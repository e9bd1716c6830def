/*
 * SwipeRefreshLayout whose pull-to-refresh gesture runs a bindable IMvxCommand. For a registered
 * ListView it decides itself whether the content is scrolled away from the top; otherwise it falls
 * back to the base check.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MvvmCross.Commands;

namespace MeltaVo.Droid.Source.Layouts
{
    public class MvxSwipeRefreshLayout : SwipeRefreshLayout
    {
        private View mView;

        /// <summary>
        /// Creates a new Instance of the <see cref="MvxSwipeRefreshLayout"/>
        /// </summary>
        /// <param name="intpr">Intpr.</param>
        /// <param name="handle">Handle.</param>
        public MvxSwipeRefreshLayout(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        /// <summary>
        /// Chains to the attribute constructor, so the Refresh handler is attached; the
        /// runtime-handle constructor attaches none.
        /// </summary>
        public MvxSwipeRefreshLayout(Context context) : this(context,null) { }

        public MvxSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) {
            Init();
        }

        private void Init()
        {
            Refresh += (sender, e) =>
            {
                var command = RefreshCommand;

                // A missing command, or CanExecute returning false, ends the gesture without
                // running anything.
                if (command == null || !((System.Windows.Input.ICommand)command).CanExecute(null)) return;

                command.Execute(null);
            };
        }

        public void SetScrollingView(View view)
        {
            mView = view;
        }

        public override bool CanChildScrollUp()
        {
            if(ScrollableView != null)
            {
                Type type = ScrollableView.GetType();

                if (typeof(ListView).IsAssignableFrom(type))
                {
                    ListView listView = (ListView)ScrollableView;
                    // An empty list returns false, so refresh is allowed. Otherwise the list
                    // counts as scrolled when a later row is first visible or the first row is
                    // partly above the top.
                    return listView.Count > 0 && (listView.FirstVisiblePosition > 0 || listView.GetChildAt(0).Top < 0);
                }
            }

            return base.CanChildScrollUp();
        }

        public IMvxCommand RefreshCommand { get; set; }

        public View ScrollableView { get => mView; private set => mView = value; }
    }
}
