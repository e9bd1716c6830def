/*
 * Base activity for a paged tour: it finds a ViewPager and a ProgressDotsView in the layout, and a
 * subclass supplies the pages through SetupViewPager. Each page selection updates the active dot
 * and the view model's position. The current page index is saved to and restored from the
 * instance-state bundle under a fixed key. Back steps to the previous page, and a page button
 * advances or, on the last page, runs the view model's BackCommand.
 */
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using MeltaVo.Core.ViewModels.Tour;
using MeltaVo.Droid.Source.Controls;

namespace MeltaVo.Droid.Source.Views.Tour
{
    public abstract class BaseTourView<T> : BaseView<T>
        where T: BaseTourViewModel
    {
        /// <summary>
        /// Bundle key under which the current page index is saved and read back.
        /// </summary>
        private const string StateKeyPosition = "__TourPagePosition";

        private int mPagerPosition;

        protected BaseTourAdapter mTourAdapter;
        protected ViewPager mViewPager;
        protected ProgressDotsView mProgressDotsView;

        protected BaseTourView(int layoutResource) : base(layoutResource)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            mProgressDotsView = FindViewById<ProgressDotsView>(Resource.Id.pdvTourDots);
            mViewPager = FindViewById<ViewPager>(Resource.Id.vpTourPager);

            // Runs after the lookups above, because restoring the page and subscribing to pager
            // events both use mViewPager and mProgressDotsView.
            LoadInstanceState(bundle);
        }

        protected void SetupViewPager(BaseTourAdapter tourAdapter)
        {
            mTourAdapter = tourAdapter;
            mViewPager.Adapter = mTourAdapter;
            // One dot per adapter page, fixed at the adapter's Count when this is called.
            mProgressDotsView.DotCount = mTourAdapter.Count;
        }

        private void LoadInstanceState(Bundle savedInstanceState)
        {
            // Starts on the first page unless a bundle was passed and RestoredData is non-null.
            mPagerPosition = 0;
            if (savedInstanceState is not null)
            {
                if (RestoredData is not null)
                {
                    mPagerPosition = RestoredData.GetInt(StateKeyPosition);
                }
            }

            NavigateToPage(mPagerPosition, true);

            mViewPager.PageSelected += OnTourPageSelected;
            mViewPager.PageScrolled += OnScrollingPage;
        }

        private void OnScrollingPage(object sender, ViewPager.PageScrolledEventArgs args)
        {
            // Passes the event's fields to the overridable hook, so subclasses can react without
            // subscribing to the event themselves.
            OnPageScrolled(args.Position, args.PositionOffset, args.PositionOffsetPixels);
        }

        protected virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            
        }

        protected virtual void OnPageSelected(int position)
        {
            
        }

        private void OnTourPageSelected(object sender, ViewPager.PageSelectedEventArgs args)
        {
            UpdateProgress(args.Position);
            ViewModel.UpdatePosition(args.Position);
        }

        private void NavigateToPage(int position, bool animated = true)
        {
            mViewPager.SetCurrentItem(position, animated);
            // Sets the active dot directly rather than depending only on the PageSelected handler.
            UpdateProgress(position);
        }

        protected virtual void UpdateProgress(int activeDotIndex)
        {
            mProgressDotsView.ActiveDot = activeDotIndex;
        }

        protected virtual void OnPageButtonClicked(int pagePosition)
        {
            // Example: with Count 4, position 3 is the last page and runs BackCommand, while
            // position 1 moves to page 2.
            var isLastPage = pagePosition == (mTourAdapter.Count - 1);
            if (isLastPage)
            {
                ViewModel?.BackCommand?.ExecuteAsync();
            }
            else
            {
                NavigateToPage(pagePosition + 1);
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Saves the pager's live CurrentItem rather than mPagerPosition, which is set only
            // during restore.
            outState.PutInt(StateKeyPosition, mViewPager.CurrentItem);
            base.OnSaveInstanceState(outState);
        }

        public override bool IsBackPressHandled()
        {
            var viewPagerCurrentItem = this.mViewPager.CurrentItem;

            // On page 0 the press goes to the base handling; on any later page it moves back one
            // page and reports the press as handled.
            if (viewPagerCurrentItem > 0)
            {
                NavigateToPage(viewPagerCurrentItem - 1, true);
                return true;
            }

            return base.IsBackPressHandled();
        }

        protected override void OnDestroy()
        {
            mViewPager.PageSelected -= OnTourPageSelected;
            base.OnDestroy();
        }
    }
}
