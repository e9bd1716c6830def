/*
 * Holds a swipeable row's views and paints its moving part by selection state. IsSelected and
 * BackgroundColor each store their value and repaint through UpdateBackground, so they can be set
 * in either order with the same result. While the row is selected, the selection colour takes
 * precedence over the stored background.
 */
using System;
using System.Drawing;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.ListViews.SwipeableListView
{
    /// <summary>
    /// View holder of a swipeable list row: RootLayout is the row, ContentContainer the part that
    /// moves when swiped; a selected row shows the selection colour.
    /// </summary>
    public class SwipeableListViewViewHolder : ListViewViewHolder
    {
        private bool _isSelected;
        private Color _backgroundColor;

        public SwipeableListViewViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
        }

        protected SwipeableListViewViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public FrameLayout RootLayout { get; set; }

        public Container ContentContainer { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                UpdateBackground();
            }
        }

        public Color BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                UpdateBackground();
            }
        }

        private void UpdateBackground()
        {
            // Until ContentContainer is assigned nothing is painted, and assigning it does not
            // repaint. The stored values only take effect on the next IsSelected or
            // BackgroundColor set.
            if (ContentContainer == null) return;
            ContentContainer.BackgroundColor = _isSelected ? MileFen.Core.Resources.OpcoColors.SolneriaColors.UIPrimaryTint7 : _backgroundColor;
        }
    }
}
