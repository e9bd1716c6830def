/*
 * Shows a horizontal row of grey placeholder blocks whose number follows ItemCount, and shows or
 * hides the whole row through IsLoading. Each block is a SkeletonLoader created already loading,
 * so its own visibility stays on and only the row's Visibility decides what is seen.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.SkeletonLoaders;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.SkeletonLoaders.ListSkeletonLoaders
{
    /// <summary>
    /// ItemCount placeholder blocks in a row, visible only while IsLoading.
    /// </summary>
    public class ListSkeletonLoader : Container, IListSkeletonLoader
    {
        private bool _isLoading;
        private int _itemCount;

        public ListSkeletonLoader(Context context) : base(context) { }
        protected ListSkeletonLoader(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ListSkeletonLoader(Context context, IAttributeSet attributes) : base(context, attributes) { }

        /// <summary>
        /// The binding context of the list whose items this loader stands in for.
        /// </summary>
        public IMvxAndroidBindingContext BindingContext { get; set; }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                // Gone rather than Invisible, so a hidden row takes no room in its parent's
                // layout.
                Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public int ItemCount
        {
            get => _itemCount;
            set
            {
                _itemCount = value;
                // Every assignment rebuilds the blocks, even with the same count; zero or a
                // negative count leaves the row empty.
                RemoveAllViews();
                for (var i = 0; i < value; i++)
                {
                    // A width of 0 with weight 1 makes all blocks split the row's width equally;
                    // with 4 blocks each gets the same quarter of the space left over.
                    AddView(new SkeletonLoader(Context) { IsLoading = true, LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1) });
                }
            }
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Horizontal;
            Spacing = 10;
            // The row starts hidden until IsLoading is set to true.
            IsLoading = false;
        }
    }
}
