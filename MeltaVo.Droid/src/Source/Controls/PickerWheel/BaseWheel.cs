/*
 * An abstract Android view that picks one item from an IWheelViewAdapter by scrolling a wheel.
 * Touch events go to a WheelScroller made by the subclass, which calls back through a
 * SimpleWheelScrollListener. The callbacks add to mScrollingOffset, turn whole item steps into a
 * new CurrentItemIndex (wrapping when cyclic, clamping otherwise) and settle on an item when
 * scrolling ends. RebuildItems fills ItemsLayout with recycled item views for the range around the
 * current item. Selection, click and scroll notices go first to the registered listener lists and
 * then to the matching C# events.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using Java.Interop;

using MeltaVo.Droid.Source.Controls.PickerWheel.Adapter;
using MeltaVo.Droid.Source.Controls.PickerWheel.Listeners;
using MeltaVo.Droid.Source.Controls.PickerWheel.WheelEvents;
using MeltaVo.Droid.Source.Controls.PickerWheel.WheelScrolling;
using MeltaVo.Droid.Source.Controls.PickerWheel.ParcelableState;
using MeltaVo.Droid.Source.Controls.PickerWheel.Recycling;

namespace MeltaVo.Droid.Source.Controls.PickerWheel
{
	public abstract class BaseWheel : View
	{
		#region Fields

		/// <summary>
		/// Registered with the adapter in SetAdapter and unregistered when the adapter is replaced,
		/// so adapter changes reach OnDataSetChanged or OnDataSetInvalidated.
		/// </summary>
		DataSetObserver mDataSetObserver;
		IWheelScrollingListener mWheelScrollListener;
		/// <summary>
		/// Pixel distance the wheel has moved from the current item's rest position; a positive
		/// offset moves the selection toward lower indices. OnWheelScrolled limits it to plus or
		/// minus BaseDimension, and it returns to zero when a scroll finishes.
		/// </summary>
		protected int mScrollingOffset = 0;
		readonly List<IWheelItemClickListener> mClickListeners = new List<IWheelItemClickListener>();
		readonly List<IWheelSelectionChangListener> mChangeListeners = new List<IWheelSelectionChangListener>();
		readonly List<IWheelScrollListener> mScrollListeners = new List<IWheelScrollListener>();
		WheelItemViewRecycler mRecycler;
		/// <summary>
		/// True between scroll start and finish; while set, a touch-up is not treated as a tap or
		/// an item click.
		/// </summary>
		bool mIsScrollingPerformed = false;

		#endregion

		#region Constructors

		protected BaseWheel(
			IntPtr javaReference,
			JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
		
		protected BaseWheel (Context context) : base(context)
		{
			Initiate (null, 0, 0);
		}

		protected BaseWheel (Context context, IAttributeSet attrs)
			 : base(context, attrs)
		{
			Initiate (attrs, 0, 0);
		}

		protected BaseWheel (Context context, IAttributeSet attrs, int defStyle)
			 : base(context, attrs, defStyle)
		{
			Initiate (attrs, defStyle, 0);
		}

		#endregion

		#region Methods

		/// <summary>
		/// The recycler is created before anything else, and InitiateData must run before
		/// CurrentItemIndex is set because it creates the WheelScroller.
		/// </summary>
		private void Initiate (IAttributeSet attributes, int defStyle, int fallbackStyleResource)
		{
			mRecycler = new WheelItemViewRecycler (this);

			if (attributes != null)
			{
				LoadAttributes (attributes, defStyle, fallbackStyleResource);
			}

			InitiateData (Context);

			CurrentItemIndex = 0;
		}

		protected virtual void LoadAttributes (
			IAttributeSet attributes, 
			int defStyle, 
			int defaultStyleResource)
		{
			// Attributes are read by position in the BaseWheel styleable; the defaults are four
			// visible items, not cyclic and not all visible. The TypedArray is recycled once read.
			TypedArray a = Context.ObtainStyledAttributes (
				attributes, 
				Resource.Styleable.BaseWheel, defStyle, 
				defaultStyleResource);

			VisibileItemCount = a.GetInt (2, 4);
			IsCyclic = a.GetBoolean (1, false);
			IsAllVisible = a.GetBoolean (0, false);

			a.Recycle ();
		}

		protected virtual void InitiateData (Context context)
		{
			// Adapter notices become OnDataSetChanged and OnDataSetInvalidated, and each scroller
			// callback is routed to the matching private handler below.
			mDataSetObserver = new WheelDataSetObserver (OnDataSetChanged, OnDataSetInvalidated);
			mWheelScrollListener = new SimpleWheelScrollListener (
				OnWheelScrolled, 
				OnWheelTouched, 
				OnWheelTouchedUp,
				OnWheelScrollStarted, 
				OnWheelScrollFinished,
				OnWheelJustified);
			WheelScroller = CreateWheelScroller (mWheelScrollListener);
		}


		protected abstract BaseWheelScroller CreateWheelScroller (IWheelScrollingListener scrollingListener);

		protected abstract int BaseDimension { get; }

		protected abstract int ItemDimension { get; }

		protected abstract float GetMotionEventPosition (MotionEvent motion);

		/// <summary>
		/// A plain change keeps cached views; an invalidation clears caches and resets the scroll
		/// offset.
		/// </summary>
		void OnDataSetChanged ()
		{
			InvalidateItemsLayout (false);
		}

		void OnDataSetInvalidated ()
		{
			InvalidateItemsLayout (true);
		}

		void OnWheelScrollStarted ()
		{
			mIsScrollingPerformed = true;
			NotifyScrollListenersAboutStart ();
			DoOnWheelScrollStarted ();
		}

		void OnWheelTouched ()
		{
			DoOnWheelTouched ();
		}

		/// <summary>
		/// The touch-up hook runs only when no scroll was started, that is, for a tap.
		/// </summary>
		void OnWheelTouchedUp ()
		{
			if (!mIsScrollingPerformed)
			{
				DoOnWheelTouchedUp ();
			}
		}

		/// <summary>
		/// After the distance is applied, the offset is capped at one BaseDimension either way and
		/// the scroller is stopped, so a fling cannot carry the wheel past that bound.
		/// </summary>
		void OnWheelScrolled (int distance)
		{
			DoScrollWheel (distance);

			int dimension = BaseDimension;

			if (mScrollingOffset > dimension)
			{
				mScrollingOffset = dimension;
				WheelScroller.StopScrolling ();
			}
			else if (mScrollingOffset < -dimension)
			{
				mScrollingOffset = -dimension;
				WheelScroller.StopScrolling ();
			}
		}

		/// <summary>
		/// Listeners hear of the finish only if they heard of the start; the offset is reset and
		/// the view redrawn in either case.
		/// </summary>
		void OnWheelScrollFinished ()
		{
			if (mIsScrollingPerformed)
			{
				NotifyScrollListenersAboutFinish ();
				mIsScrollingPerformed = false;
				DoOnWheelScrollFinished ();
			}

			mScrollingOffset = 0;
			Invalidate ();
		}

		/// <summary>
		/// Asks the scroller to move by the leftover offset over 200 ms so the wheel settles on an
		/// item; offsets of -1 to 1 pixel are left as they are.
		/// </summary>
		void OnWheelJustified ()
		{
			if (Math.Abs (mScrollingOffset) > 1)
			{
				WheelScroller.Scroll (mScrollingOffset, 200);
			}
		}

		/// <summary>
		/// Example with ItemDimension 50, CurrentItemIndex 5, offset 0 and delta 130, not cyclic:
		/// offset 130, count 2, index 3 and remainder 30. Because 30 is more than 25, index becomes
		/// 2 and count 3. SetCurrentItem(2) runs and the offset ends at 130 - 150 = -20.
		/// </summary>
		void DoScrollWheel (int delta)
		{
			mScrollingOffset += delta;
			int dimension = ItemDimension;

			int count = mScrollingOffset / dimension;

			int index = CurrentItemIndex - count;
			int itemCount = Adapter.ItemCount;

			int delay = mScrollingOffset % dimension;
			// A remainder of up to half an item counts as zero, so the selection moves on only
			// past the midpoint.
			if (Math.Abs (delay) <= (dimension / 2))
			{
				delay = 0;
			}

			if (IsCyclic && itemCount > 0)
			{
				if (delay > 0)
				{
					index--;
					count++;
				}
				else if (delay < 0)
				{
					index++;
					count--;
				}

				// Wraps into range, for example index -3 with 10 items becomes 7.
				while (index < 0)
				{
					index += itemCount;
				}

				index %= itemCount;
			}
			else
			{
				// Past either end, count is set to the number of items actually stepped over, so
				// the later subtraction keeps the overscroll in the offset.
				if (index < 0)
				{
					count = CurrentItemIndex;
					index = 0;
				}
				else if (index >= itemCount)
				{
					count = CurrentItemIndex - itemCount + 1;
					index = itemCount - 1;
				}
				else if (index > 0 && delay > 0)
				{
					index--;
					count++;
				}
				else if (index < itemCount - 1 && delay < 0)
				{
					index++;
					count--;
				}
			}

			// The offset is saved first because SetCurrentItem resets mScrollingOffset to zero.
			int previous = mScrollingOffset;

			if (index != CurrentItemIndex)
			{
				SetCurrentItem (index, false);
			}
			else
			{
				Invalidate ();
			}

			int itemsHeight = BaseDimension;
			// Removes the pixels of the items stepped over, and the next step folds any excess
			// above BaseDimension back into range.
			mScrollingOffset = previous - count * ItemDimension;

			if (mScrollingOffset > itemsHeight)
			{
				mScrollingOffset = mScrollingOffset % itemsHeight + itemsHeight;
			}
		}

		[Export("setCurrentItem")]
		public void SetCurrentItem (int index)
		{
			SetCurrentItem (index, false);
		}

		/// <summary>
		/// Does nothing when there is no adapter or it is empty. An index outside the range is
		/// wrapped when cyclic and ignored otherwise.
		/// </summary>
		public void SetCurrentItem (int index, bool animated)
		{
			if (Adapter == null || Adapter.ItemCount == 0)
			{
				return;
			}

			int itemCount = Adapter.ItemCount;

			if (index < 0 || index >= itemCount)
			{
				if (IsCyclic)
				{
					while (index < 0)
					{
						index += itemCount;
					}
					index %= itemCount;
				}
				else
				{
					return;
				}
			}   

			if (index != CurrentItemIndex)
			{
				if (animated)
				{
					int itemsToScroll = index - CurrentItemIndex;
					if (IsCyclic)
					{
						// Takes the shorter way round a cyclic wheel: with 10 items, current 1 and
						// target 9, scroll is 2, which is less than 8, so itemsToScroll becomes
						// -2.
						int scroll = itemCount + Math.Min (index, CurrentItemIndex) - Math.Max (index, CurrentItemIndex);
						if (scroll < Math.Abs (itemsToScroll))
						{
							itemsToScroll = itemsToScroll < 0 ? scroll : -scroll;
						}
					}
					Scroll (itemsToScroll, 0);
				}
				else
				{
					// An immediate change drops any offset, tells listeners the old and new index,
					// then redraws.
					mScrollingOffset = 0;

					int old = CurrentItemIndex;
					CurrentItemIndex = index;

					NotifySelectionListenersAboutSelectionChange (old, CurrentItemIndex);
					Invalidate ();
				}
			}
		}

		/// <summary>
		/// Converts an item count into pixels less the current offset, so a wheel already partly
		/// moved scrolls only the rest. The touched hook runs before the scroller starts.
		/// </summary>
		public void Scroll (int itemsToScroll, int time)
		{
			int distance = itemsToScroll * ItemDimension - mScrollingOffset;
			DoOnWheelTouched ();
			WheelScroller.Scroll (distance, time);
		}

		protected int LayoutHeight { get; set; }

		protected int LayoutWidth { get; set; }

		/// <summary>
		/// On a changed layout the items are laid out again, and assets are rebuilt from the
		/// measured size whenever the computed width or height differs from the stored one.
		/// </summary>
		protected override void OnLayout (bool changed, int left, int top, int right, int bottom)
		{
			if (changed)
			{
				int width = left - right;
				int height = bottom - top;

				DoLayoutItems ();

				if (LayoutWidth != width || LayoutHeight != height)
				{
					RecreateAssets (MeasuredWidth, MeasuredHeight);
				}

				LayoutWidth = width;
				LayoutHeight = height;
			}
		}

		protected abstract void RecreateAssets (int measuredWidth, int measuredHeight);

		protected abstract void CreateItemsLayout ();

		protected abstract void DoLayoutItems ();

		/// <summary>
		/// Clearing empties the recycler caches, removes every child of ItemsLayout and resets the
		/// offset. Otherwise the current views are passed to the recycler with a default ItemRange.
		/// </summary>
		public void InvalidateItemsLayout (bool clearCaches)
		{
			if (clearCaches)
			{
				mRecycler.ClearAllCache ();

				if (ItemsLayout != null)
				{
					((ViewGroup)ItemsLayout).RemoveAllViews ();
				}

				mScrollingOffset = 0;
			}
			else if (ItemsLayout != null)
			{
				mRecycler.RecycleItems (ItemsLayout, FirstItemIndex, new ItemRange ());
			}

			Invalidate ();
		}

		/// <summary>
		/// With a non-empty adapter every index is valid on a cyclic wheel; otherwise it must lie
		/// in 0 to ItemCount - 1.
		/// </summary>
		protected bool IsValidItemIndex (int index)
		{
			return Adapter != null && Adapter.ItemCount > 0 &&
            (IsCyclic || (index >= 0 && index < Adapter.ItemCount));
		}

		/// <summary>
		/// Returns true when the first index or the child count changed, or when the layout had to
		/// be created. Views before FirstItemIndex are inserted at the front down to range.First,
		/// then views are appended until the child count reaches range.Count.
		/// </summary>
		protected bool RebuildItems ()
		{
			bool updated;
			try
			{
				ItemRange range = GetItemRange ();

				if(ItemsLayout != null)
				{
					int first = mRecycler.RecycleItems(
						ItemsLayout, FirstItemIndex,
						range);

					updated = FirstItemIndex != first;
					FirstItemIndex = first;
				}
				else
				{
					CreateItemsLayout();
					updated = true;
				}

				if (!updated)
				{
					updated = FirstItemIndex != range.First ||
					(ItemsLayout != null && ItemsLayout.ChildCount != range.Count);
				}

				if(FirstItemIndex > range.First && FirstItemIndex <= range.Last)
				{
					for (int i = FirstItemIndex - 1; i >= range.First; i--)
					{
						if (!AddItemView(i, true))
						{
							break;
						}
						FirstItemIndex = i;
					}
				}
				else
				{
					FirstItemIndex = range.First;
				}

				int first2 = FirstItemIndex;

				if(ItemsLayout != null)
				{
					var childCount = ItemsLayout?.ChildCount;

					for (int i = childCount.Value; i < range.Count; i++)
					{
						// While the layout stays empty, each index that yields no view moves the
						// first index on by one.
						if (!AddItemView(FirstItemIndex + i, false) && ((ViewGroup)ItemsLayout)?.ChildCount == 0)
						{
							first2++;
						}
					}
				}

				FirstItemIndex = first2;
			}
			catch (ObjectDisposedException object_disposed_exception)
			{
				// A disposed layout is dropped, so the next rebuild creates it again through
				// CreateItemsLayout.
				updated = false;
				ItemsLayout = null;
			}

			return updated;           
		}

		/// <summary>
		/// Example: five visible items around index 7 give first 5 and last 9, a count of 5. Four
		/// visible items also give 5 to 9. A nonzero offset adds one index on the side being
		/// revealed.
		/// </summary>
		private ItemRange GetItemRange ()
		{
			int first, last;

			if (IsAllVisible)
			{
				int baseDimension = BaseDimension;
				int itemDimension = ItemDimension;

				if (itemDimension != 0)
				{
					// In all-visible mode the count becomes the number of items that fit in
					// BaseDimension plus one.
					VisibileItemCount = (baseDimension / itemDimension) + 1;
				}
			}

			first = CurrentItemIndex - VisibileItemCount / 2;
			last = first + VisibileItemCount - ((VisibileItemCount % 2 == 0) ? 0 : 1);

			if (mScrollingOffset != 0)
			{
				if (mScrollingOffset > 0)
				{
					first--;
				}
				else
				{
					last++;
				}
			}

			if (!IsCyclic)
			{
				if (first < 0)
				{
					first = 0;
				}
				if (Adapter == null)
				{
					last = 0;
				}
				else if (last > Adapter.ItemCount)
				{
					// Last may equal ItemCount; GetItemView returns an empty view for that index.
					last = Adapter.ItemCount;
				}
			}

			return new ItemRange (first, last - first + 1);
		}

		private bool AddItemView (int index, bool first)
		{
			View view = GetItemView (index);
			if (view != null)
			{
				if (first)
				{
					((ViewGroup)ItemsLayout).AddView (view, 0);
				}
				else
				{
					((ViewGroup)ItemsLayout).AddView (view);
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns null only when there is no adapter or it is empty. Indices that are not valid
		/// get the adapter's empty view; valid ones are wrapped, so -12 with 10 items becomes 8.
		/// </summary>
		private View GetItemView (int index)
		{
			if (Adapter == null || Adapter.ItemCount == 0)
			{
				return null;
			}

			int count = Adapter.ItemCount;
			if (!IsValidItemIndex (index))
			{
				return Adapter.GetEmptyItemView (mRecycler.GetEmptyView (), ItemsLayout);
			}

			while (index < 0)
			{
				index = count + index;
			}

			index %= count;
			return Adapter.GetItemView (index, mRecycler.GetItemView (), ItemsLayout);
		}

		/// <summary>
		/// When disabled or without an adapter, the event is consumed and not passed on.
		/// </summary>
		public override bool OnTouchEvent (MotionEvent e)
		{
			if (!Enabled || Adapter == null)
			{
				return true;
			}

			switch (e.Action)
			{
				case MotionEventActions.Down:
				case MotionEventActions.Move:

					if (Parent != null)
					{
						// Keeps a scrolling parent from taking over the gesture while the wheel is
						// dragged.
						Parent.RequestDisallowInterceptTouchEvent(true);
					}

					break;

				case MotionEventActions.Up:
					if (!mIsScrollingPerformed)
					{
						// Turns a tap into an item step from the centre, rounded to the nearest
						// item. With BaseDimension 300 and ItemDimension 50, a tap at 240 gives 90
						// + 25 = 115, which is 2 items. A tap at 160 gives 35, which is 0, so no
						// click is sent.
						int distance = ((int)(GetMotionEventPosition (e))) - BaseDimension / 2;

						if (distance > 0)
						{
							distance += ItemDimension / 2;
						}
						else
						{
							distance -= ItemDimension / 2;
						}

						int item = distance / ItemDimension;
						if (item != 0 && IsValidItemIndex (CurrentItemIndex + item))
						{
							NotifyClickListenersAboutItemClick (CurrentItemIndex + item);
						}
					}

					break;
			}

			return WheelScroller.OnTouchEvent (e);
		}

		#endregion

		#region Properties

		public IWheelViewAdapter Adapter { get; private set; }

		/// <summary>
		/// The observer moves from the old adapter to the new one, and all cached views are
		/// cleared.
		/// </summary>
		public void SetAdapter (IWheelViewAdapter adapter)
		{
			if (Adapter != null)
			{
				Adapter.UnregisterDataSetObserver (mDataSetObserver);
			}

			Adapter = adapter;

			if (Adapter != null)
			{
				Adapter.RegisterDataSetObserver (mDataSetObserver);
			}

			InvalidateItemsLayout (true);
		}

		public int VisibileItemCount { get; set; }

		public bool IsCyclic { get; private set; }

		/// <summary>
		/// Changing the cyclic or all-visible mode keeps caches but forces a redraw.
		/// </summary>
		public void SetCyclic (bool isCyclic)
		{
			IsCyclic = isCyclic;
			InvalidateItemsLayout (false);
		}

		public bool IsAllVisible { get; private set; }

		public void SetAllItemsVisible (bool allVisible)
		{
			IsAllVisible = allVisible;
			InvalidateItemsLayout (false);
		}

		/// <summary>
		/// Adapter index of the first child view in ItemsLayout.
		/// </summary>
		public int FirstItemIndex { get; protected set; }

		public int CurrentItemIndex { get; private set; }

		public BaseWheelScroller WheelScroller { get; protected set; }

		public void SetScrollInterpolator (IInterpolator interpolator)
		{
			WheelScroller.SetInterpolator (interpolator);
		}

		public LinearLayout ItemsLayout { get; protected set; }

		#endregion

		#region Listeners

		public void AddSelectionChangeListener (IWheelSelectionChangListener listener)
		{
			mChangeListeners.Add (listener);
		}

		public void RemoveSelectionChangeListener (IWheelSelectionChangListener listener)
		{
			mChangeListeners.Remove (listener);
		}

		/// <summary>
		/// Listener interfaces are called first, then the SelectionChanged event; the other Notify
		/// methods follow the same order.
		/// </summary>
		protected void NotifySelectionListenersAboutSelectionChange (int oldValue, int newValue)
		{
			foreach (IWheelSelectionChangListener listener in mChangeListeners)
			{
				listener.OnChanged (this, oldValue, newValue);
			}

			RaiseSelectionChanged (oldValue, newValue);
		}

		public void AddItemClickListener(IWheelItemClickListener listener)
		{
			mClickListeners.Add (listener);
		}

		public void RemoveItemClickLitener(IWheelItemClickListener listener)
		{
			mClickListeners.Remove (listener);
		}

		protected void NotifyClickListenersAboutItemClick (int itemIndex)
		{
			foreach (IWheelItemClickListener listener in mClickListeners)
			{
				listener.OnItemClicked (this, itemIndex);
			}

			RaiseItemClicked (itemIndex);
		}

		public void AddScrollListener(IWheelScrollListener listener)
		{
			mScrollListeners.Add (listener);
		}

		public void RemoveScrollListener (IWheelScrollListener listener)
		{
			mScrollListeners.Remove (listener);
		}

		protected void NotifyScrollListenersAboutStart ()
		{
			foreach (IWheelScrollListener listener in mScrollListeners)
			{
				listener.OnScrollingStarted (this);
			}
			RaiseScrollStarted ();
		}

		protected void NotifyScrollListenersAboutFinish ()
		{
			foreach (IWheelScrollListener listener in mScrollListeners)
			{
				listener.OnScrollingFinished (this);
			}

			RaiseScrollFinished ();
		}


		#endregion

		#region Events

		/// <summary>
		/// Empty hooks for subclasses, called from the scroll and touch handlers above.
		/// </summary>
		protected virtual void DoOnWheelScrollStarted ()
		{ 
		}

		protected virtual void DoOnWheelTouched ()
		{ 
		}

		protected virtual void DoOnWheelTouchedUp ()
		{ 
		}


		protected virtual void DoOnWheelScrollFinished()
		{ 
		}

		#region Wheel Scroll Started

		public event EventHandler<WheelEventArgs> ScrollStarted;

		protected void RaiseScrollStarted ()
		{
			// The handler is copied to a local first, so an unsubscription on another thread
			// cannot null it between the check and the call.
			var handler = ScrollStarted;

			if (handler != null)
			{
				handler (this, new WheelEventArgs (this));
			}
		}

		#endregion

		#region Wheel Scroll Finished

		public event EventHandler<WheelEventArgs> ScrollFinished;

		protected void RaiseScrollFinished ()
		{
			var handler = ScrollFinished;

			if (handler != null)
			{
				handler (this, new WheelEventArgs (this));
			}
		}

		#endregion

		#region Wheel Item Clicked

		public event EventHandler<WheelItemEventArgs> ItemClicked;

		protected void RaiseItemClicked (int itemIndex)
		{
			var handler = ItemClicked;

			if (handler != null)
			{
				handler (this, new WheelItemEventArgs (this, itemIndex));
			}
		}

		#endregion

		#region Wheel Selection Changed

		public event EventHandler<WheelSelectionEventArgs> SelectionChanged;

		protected void RaiseSelectionChanged (int oldValue, int newValue)
		{
			var handler = SelectionChanged;

			if (handler != null)
			{
				handler (this, new WheelSelectionEventArgs (this, oldValue, newValue));
			}
		}

		#endregion

		#endregion

		#region Saving and Restoring instance state

		/// <summary>
		/// Only CurrentItemIndex is saved beyond the base view state.
		/// </summary>
		protected override IParcelable OnSaveInstanceState ()
		{
			IParcelable superState = base.OnSaveInstanceState ();
			BaseWheelSavedState state = new BaseWheelSavedState (superState);
			state.CurrentItem = CurrentItemIndex;
			return state;
		}

		protected override void OnRestoreInstanceState (IParcelable state)
		{
			if (!IsWheelSavedState (state))
			{
				base.OnRestoreInstanceState (state);
			}
			else
			{
				BaseWheelSavedState savedState = (BaseWheelSavedState)state;

				base.OnRestoreInstanceState (savedState.SuperState);

				CurrentItemIndex = savedState.CurrentItem;

				// Rebuilding the items waits 100 ms after the index is restored.
				PostDelayed (() => InvalidateItemsLayout (false), 100);
			}
		}

		private bool IsWheelSavedState (IParcelable state)
		{
			return state is BaseWheelSavedState;
		}

		#endregion
	}
}
