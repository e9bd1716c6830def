using System.Collections.Generic;
using Android.Animation;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.StickyHeaders;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.Subcontrols;
using Object = Java.Lang.Object;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler
{
	/// <summary>
	/// Adapter positions include the optional header (first), load-more row (before the footer) and
	/// footer (last) around AdapterItemCount normal items.
	/// </summary>
	public abstract class DynamicRecyclerViewAdapter : RecyclerView.Adapter, IStickyHeaderRecyclerAdapter
	{
		private View mCustomFooterView;
		private View mCustomLoadMoreView;

		protected ParallaxableRelativeLayout mCustomHeaderView;
		private int mLoadMoreSettingsWatch = 0;
		private bool mEnabledLoadMore = false;


		private bool showLoadingMoreViewHolder;

		// ViewTypes for our DynamicRecyclerView.
		protected static class ViewTypes
		{
			public const int Normal = 0;
			public const int Header = 1;
			public const int LoadMoreType = 2;
			public const int Footer = 3;
			public const int NoView = 4;
		}


		public ParallaxableRelativeLayout CustomHeaderView
		{
			get { return this.mCustomHeaderView; }
			set
			{
				this.mCustomHeaderView = value;
			}
		}

		public bool HasHeaderView => this.mCustomHeaderView != null;

        public View CustomFooterView
        {
            get { return this.mCustomFooterView; }
            set
            {
                this.mCustomFooterView = value;
            }
        }

        public bool HasFooterView => this.mCustomFooterView != null;
        public bool LoadMoreEnabled
        {
            get { return mEnabledLoadMore; }
            set
            {
                // The first assignment never notifies, because it is treated as initial setup.
                // Only a true-to-false switch with a load-more view present reports a removal;
                // enabling raises no insert notification.
                if (mLoadMoreSettingsWatch > 0 && mEnabledLoadMore && !value && mCustomLoadMoreView != null)
                {
                    // The load-more view is no longer a child of this adapter, so we have to notify that its row, the last one or the one before the footer, is removed.
                    NotifyItemRemoved(HasFooterView ? ItemCount - 2 : ItemCount - 1);
                }

                this.mEnabledLoadMore = value;
                mLoadMoreSettingsWatch++;
            }
		}

		public bool ShowLoadingMoreViewHolder
		{
			get { return showLoadingMoreViewHolder;}
			set { showLoadingMoreViewHolder = value;  }
		}

        public View CustomLoadMoreView
        {
            get { return mCustomLoadMoreView; }
            set
            {
                this.mCustomLoadMoreView = value;
            }
        }

        /// <summary>
        /// Example: header, 5 items, load-more enabled with a view, and footer gives 5 + 3 = 8
        /// positions.
        /// </summary>
        public sealed override int ItemCount
		{
			get
			{
				/**
				 * If there is a custom header view we will add +1 to the top of our list count.
				 */
				int itemCount = 0;
				itemCount += mCustomHeaderView == null ? 0 : 1;

				/**
				 * If there is an Loadmore view enabled we will add +1 to our list count
				 */
				itemCount += (LoadMoreEnabled && mCustomLoadMoreView != null) ? 1 : 0;

				/**
				 * If there is a custom footer view we will add +1 to our list count as last child
				 */
				itemCount += mCustomFooterView == null ? 0 : 1;

				return AdapterItemCount + itemCount;
			}
		}
		public abstract int AdapterItemCount { get; }
		public abstract RecyclerView.ViewHolder GetViewHolder(View view);
		public abstract RecyclerView.ViewHolder OnCreateItemViewHolder(ViewGroup parent);
		public abstract void OnBindItemViewHolder(RecyclerView.ViewHolder viewHolder, int position);

		public abstract long GenerateHeaderIdForPosition(int position);

		public abstract RecyclerView.ViewHolder OnCreateHeaderViewHolder(ViewGroup parent);
		public abstract void OnBindHeaderViewHolder(RecyclerView.ViewHolder viewHolder, int position);



        /// <summary>
        /// With the 8-position example: 0 is Header, 7 is Footer, 6 is LoadMoreType and 1..5 are
        /// Normal. Any non-header, non-footer position becomes NoView while AdapterItemCount is 0.
        /// </summary>
        public override int GetItemViewType(int position)
		{
			int lastIndex = ItemCount - 1;
			bool showLoadingMore = LoadMoreEnabled && mCustomLoadMoreView != null;

			// The load-more row sits directly before the footer when there is one, otherwise in
			// the last slot.
			int lastNormalIndex = HasFooterView ? lastIndex - 1 : lastIndex;

			if (HasHeaderView && position == 0)
			{
				return ViewTypes.Header;
			}
			else if (HasFooterView && position == lastIndex)
			{
				return ViewTypes.Footer;
			}
			else if (showLoadingMore && position == lastNormalIndex)
			{
				if (this.AdapterItemCount == 0)
				{
					return ViewTypes.NoView;
				}

				return ViewTypes.LoadMoreType;
			}
			else
			{
				if (AdapterItemCount == 0)
				{
					return ViewTypes.NoView;
				}

				return ViewTypes.Normal;
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			switch (viewType)
			{
				case ViewTypes.LoadMoreType:

					// One shared load-more view backs every load-more holder; it is hidden while
					// there are no items and made visible again in OnBindViewHolder.
					var loadmoreholder = GetViewHolder(mCustomLoadMoreView);
					if (AdapterItemCount == 0)
					{
						loadmoreholder.ItemView.Visibility = ViewStates.Gone;
					}
					return loadmoreholder;

				case ViewTypes.Header:

					if (mCustomHeaderView != null)
					{
						return GetViewHolder(mCustomHeaderView);
					}

					// A header or footer type without its view falls through to a normal item
					// holder.
					break;

				case ViewTypes.Footer:

					if (mCustomFooterView != null)
					{
						return GetViewHolder(mCustomFooterView);
					}
					break;

				case ViewTypes.NoView:
					return OnCreateNoViewViewHolder(parent);
			}

			return OnCreateItemViewHolder(parent);
		}
        

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			// NoView holders carry an empty placeholder and are never passed to subclasses for
			// binding.
			if (IsNoViewTypeHolder(holder))
			{
				return;
			}
			// Since in this implementation we can use the same view-holder over and over again for the custom view-types because we tend them as one and the same type, we need to re-set
			// the stored reference to our inflated views.

			// If this is an LoadMore type: Reset the item view to the DynamicRecyclerViewAdapters custom load-more view
			if (holder.ItemViewType == ViewTypes.LoadMoreType)
			{
				// Re-attach the shared load-more view, since holders of this type are reused, and
				// undo the Gone set at creation.
				holder.ItemView = mCustomLoadMoreView;
				holder.ItemView.Visibility = ViewStates.Visible;
			}

			// This method is re-called when a view is bound after a scroll or other UI event. It will retain the
			// state of the current ItemType, so we won't erase the more expensive OnCreateViewHolder(...) calls by
			// having more then one ItemType.
			OnBindItemViewHolder(holder, position);
		}

		private bool IsNoViewTypeHolder(RecyclerView.ViewHolder holder)
		{
			return holder is NoViewViewHolder;
		}

		/**
		  * An method to retrieve the "theoretical" headerId for the given position. Subclasses provide GenerateHeaderIdForPosition to support StickyHeader-styled recyclers.
		  * 
		  * This method will return -1 if it's about retrieving a position for an custom header, footer, normal loadmore view 
		  * or when there are no children at all.
		  * 
		  * @param position
		  *  The current position where a scroll listener or other logic could not provide an result.
		  */
		public long GetHeaderId(int position)
		{
			// Mirrors the slot layout of GetItemViewType; the position is passed to
			// GenerateHeaderIdForPosition unchanged, header offset included.
			int lastIndex = ItemCount - 1;
			bool showLoadingMore = LoadMoreEnabled && mCustomLoadMoreView != null;

			int lastNormalIndex = HasFooterView ? lastIndex - 1 : lastIndex;

			/**
			 * Check if the requested position is in fact an placeholder index view. If so: return -1.
			 */

			if (mCustomHeaderView != null && position == 0)
			{
				return -1;
			}
			else if (HasFooterView && position == lastIndex)
			{
				return -1;
			}
			else if (showLoadingMore && position == lastNormalIndex)
			{
				return -1;
			}
			else
			{
				if (AdapterItemCount > 0)
				{
					return GenerateHeaderIdForPosition(position);
				}

				return -1;
			}
		}



		/// <summary>
		/// Returns animators that start from the given state and end at the view's resting value;
		/// null for unhandled types.
		/// </summary>
		protected Animator[] getAdapterAnimations(View view, DynamicRecyclerAdapterAnimationType animationType)
		{
			switch (animationType)
			{
				case DynamicRecyclerAdapterAnimationType.ScaleIn:
					var scaleXAnimator = ObjectAnimator.OfFloat(view, "scaleX", 0.5f, 1f);
					var scaleYAnimator = ObjectAnimator.OfFloat(view, "scaleY", 0.5f, 1f);
					Animator[] animatorsForScaling = { scaleXAnimator, scaleYAnimator };
					return animatorsForScaling;
				case DynamicRecyclerAdapterAnimationType.AlphaIn:
					var alphaAnimator = ObjectAnimator.OfFloat(view, "alpha", 0.5f, 1);
                    return new Animator[] { alphaAnimator };

                case DynamicRecyclerAdapterAnimationType.SlideInBottom:
					// Starts one measured height below and slides up to the resting position.
					var slideView = ObjectAnimator.OfFloat(view, "translationY", view.MeasuredHeight, 0);
                    return new Animator[] { slideView };

                case DynamicRecyclerAdapterAnimationType.SlideInLeft:
					// Starts a full root-view width off to the left.
					var slideLeftView = ObjectAnimator.OfFloat(view, "translationX", -view.RootView.Width, 0);
                    return new Animator[] { slideLeftView };

                case DynamicRecyclerAdapterAnimationType.SlideInRight:
					var slideRightView = ObjectAnimator.OfFloat(view, "translationX", view.RootView.Width, 0);
					return new Animator[] { slideRightView };
            }

			return null;
		}

		public void Insert<T>(List<T> list, T obj, int position)
		{
			list.Insert(position, obj);

			// If there is a custom header view the adapter position shifts by one
			if (CustomHeaderView != null)
			{
				position = position + 1;
			}

			NotifyItemInserted(position);
		}

		public void Remove(List<object> list, int position)
		{
			if (list.Count > 0)
			{
				// The list index is the adapter position minus one when a header occupies position
				// 0; the notification uses the adapter position.
				list.RemoveAt(CustomHeaderView != null ? position - 1 : position); // If there is a custom header view the list index is one lower
				NotifyItemRemoved(position);
			}
		}

		public void Clear<T>(List<T> list)
		{
			int itemCount = list.Count;
			list.Clear();
			NotifyItemRangeRemoved(HasHeaderView ? 1 : 0, itemCount);
		}

		/// <summary>
		/// Creates the dummy-holder with a default empty view.
		/// </summary>
		/// <returns>The no view view holder.</returns>
		/// <param name="parent"> The parent that the created ViewHolder will be used in</param>
		protected virtual NoViewViewHolder OnCreateNoViewViewHolder(ViewGroup parent)
        {
			// A plain empty View, full width and wrap-content high, so an empty list produces no
			// visible rows.
			var v = new View(parent.Context);
			v.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			return new NoViewViewHolder(v);

		}
	}

	public class NoViewViewHolder : RecyclerView.ViewHolder
	{
		public NoViewViewHolder(View v) : base(v)
		{
		}
	}
}
