/*
 * Shows a bound list horizontally through a recycler view. Each non-empty item set it receives is
 * reported to an event and a command. Padding is converted from dp, and the view scrolls to a
 * requested index only when that index is within the adapter's range. Swiping is turned off by
 * refusing to intercept touches.
 */
using System;
using System.Collections;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MileFen.Core.Definitions.Molecules.Carousels;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Extentions;

namespace MileFen.Droid.Source.Molecules.Carousels
{
    /// <summary>
    /// A horizontal list of items shown through its adapter; CurrentIndex scrolls to an item.
    /// </summary>
    public class Carousel : MvxRecyclerView, ICarousel
    {
        private float _padding;
        private int _currentIndex;
        private IEnumerable _items;

        public Carousel(Context context) : this(context, null) { }

        /// <summary>
        /// Both public constructors end here. The adapter gets a binding context built from the
        /// layout inflater of the same context, and the layout manager lays items left to right,
        /// not reversed.
        /// </summary>
        public Carousel(Context context, IAttributeSet attributes) : base(context, attributes, 0, new CarouselAdapter(
            new MvxAndroidBindingContext(context, new MvxSimpleLayoutInflaterHolder(LayoutInflater.From(context)))))
        {
            SetLayoutManager(new LinearLayoutManager(context, LinearLayoutManager.Horizontal, false));
        }

        protected Carousel(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<IList> OnItemsViewed;
        public IMvxAsyncCommand<IList> ItemsViewedCommand { get; set; }

        public IEnumerable Items
        {
            get => _items;
            set
            {
                _items = value;
                ItemsSource = value;
                // The items are copied into one list so the event and the command get the same
                // snapshot. A null or empty set is still bound but is not reported.
                var viewed = value?.Cast<object>().ToList();
                if (viewed == null || viewed.Count == 0) return;
                OnItemsViewed?.Invoke(this, viewed);
                ItemsViewedCommand?.ExecuteAsync(viewed);
            }
        }

        public int ItemCount => Adapter?.ItemCount ?? 0;
        public float Spacing { get; set; }

        public float Padding
        {
            get => _padding;
            set
            {
                _padding = value;
                // Only left and right padding are set, and top and bottom become 0. The dp value
                // is truncated to whole pixels.
                var pixels = (int)Context.DpToPixels(value);
                SetPadding(pixels, 0, pixels, 0);
            }
        }

        public int CurrentIndex
        {
            get => _currentIndex;
            set
            {
                _currentIndex = value;
                // The index is stored even when it is out of range, so the getter can return an
                // index that was never scrolled to. With 3 items, an index of 3 is kept but causes
                // no scroll.
                if (value >= 0 && value < ItemCount) ScrollToPosition(value);
            }
        }

        public bool Swipeable { get; set; } = true;
        public CarouselItemAnimationStyle ItemAnimationStyle { get; set; }

        /// <summary>
        /// When Swipeable is false, the carousel never takes over a touch from its item views.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev) => Swipeable && base.OnInterceptTouchEvent(ev);
    }

    /// <summary>
    /// The adapter of a carousel: a list view adapter whose items the carousel shows side by side.
    /// </summary>
    public class CarouselAdapter : ListViews.ListViewAdapter
    {
        /// <summary>
        /// Adds nothing to the list view adapter; the horizontal layout comes from the carousel's
        /// layout manager.
        /// </summary>
        public CarouselAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }
    }
}
