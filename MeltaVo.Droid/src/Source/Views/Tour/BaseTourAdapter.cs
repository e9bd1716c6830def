/*
 * ViewPager adapter for tour pages. Each position's layout is inflated once from the subclass's
 * resource and cached, then rebound through BindTourInformation every time the page is
 * instantiated. When the subclass names a continue button for a position, a click handler is
 * stored per position so DestroyItem can detach it. A click invokes the constructor's callback
 * with that position, delayed when the button has a ripple background.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.ViewPager.Widget;
using MeltaVo.Core.ViewModels.Tour;

namespace MeltaVo.Droid.Source.Views.Tour
{
    public abstract class BaseTourAdapter : PagerAdapter
    {
        /// <summary>
        /// Resource type name passed to GetIdentifier when looking up images by name.
        /// </summary>
        private const string FolderDrawables = "drawable";

        protected abstract int GetPageResource(int position, TourPage pageSpec);
        protected abstract void BindTourInformation(int position, View pageView, TourPage pageInfo);

        protected BaseTourAdapter(List<TourPage> pageSpecifications, Action<int> btnClick)
        {
            PageSpecs = pageSpecifications;
            // Cached views are never evicted; DestroyItem only removes them from the container, so
            // each page is inflated at most once per adapter.
            mPageCache = new Dictionary<int, View>();
            mPageButtonHandlers = new Dictionary<int, EventHandler>();
            mButtonClickAction = btnClick;
        }

        private readonly Dictionary<int, View> mPageCache;
        private readonly Dictionary<int, EventHandler> mPageButtonHandlers;
        private readonly Action<int> mButtonClickAction;

        public List<TourPage> PageSpecs { get; private set; }

        public override int Count => PageSpecs.Count;

        [Obsolete]
        public override Java.Lang.Object InstantiateItem(View container, int position) { return InstantiateItem(container as ViewGroup, position); }

        /// <summary>
        /// Position must be below Count. A cached view is reused, so BindTourInformation has to set
        /// every bound value again rather than assume a fresh layout.
        /// </summary>
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var spec = PageSpecs[position];

            View pageView = mPageCache.ContainsKey(position) ? mPageCache[position] : CreateCachedPageView(position, container, spec);

            // The placeholder is not cached, so a page without a layout goes back through
            // GetPageResource each time it is instantiated.
            if (pageView == null)
            {
                // A page without a layout is shown as an empty placeholder view.
                pageView = new View(container.Context);
                container.AddView(pageView);
                return pageView;
            }

            BindTourInformation(position, pageView, spec);
            SetupContinueButtonIfNecessary(position, pageView);

            container.AddView(pageView);

            return pageView;
        }

        /// <summary>
        /// InstantiateItem returns the page view itself, so reference identity is the right match.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object @object) { return view == @object; }

        [Obsolete]
        public override void DestroyItem(View container, int position, Java.Lang.Object @object) { DestroyItem(container as ViewGroup, position, @object); }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var pageView = @object as View;

            if (container != null && pageView != null)
            {
                // A handler exists only if a button was wired for this position; it is removed
                // before the view is detached so a cached view keeps no stale click handler.
                if (mPageButtonHandlers.ContainsKey(position))
                {
                    int resId = GetContinueButtonResource(position);

                    var btn = pageView.FindViewById<AppCompatButton>(resId);

                    btn.Click -= mPageButtonHandlers[position];

                    mPageButtonHandlers.Remove(position);
                }

                container.RemoveView(pageView);
            }
        }

        private View CreateCachedPageView(int position, View container, TourPage pageSpec)
        {
            int resId = GetPageResource(position, pageSpec);

            if (resId != 0)
            {
                // attachToRoot is false because InstantiateItem adds the view itself; the
                // container supplies only the layout parameters.
                var v = LayoutInflater.From(container.Context).Inflate(resId, container as ViewGroup, false);

                mPageCache.Add(position, v);

                return v;
            }

            return null;
        }

        private void SetupContinueButtonIfNecessary(int position, View pageView)
        {
            // A resource id of 0 means the page has no continue button.
            int resId = GetContinueButtonResource(position);

            if (resId != 0)
            {
                SetupContinueButtonHandlers(position, (AppCompatButton)pageView.FindViewById(resId));
            }
        }

        private bool HasRippleBackground(AppCompatButton btn)
        {
            var bg = btn.Background as Android.Graphics.Drawables.RippleDrawable;

            return (bg != null);
        }

        private void SetupContinueButtonHandlers(int position, AppCompatButton button)
        {
            if (button == null) return;

            // A cached page is instantiated again when it comes back into range, so the old
            // handler is removed to keep one handler per button.
            if (mPageButtonHandlers.ContainsKey(position))
            {
                button.Click -= mPageButtonHandlers[position];
                mPageButtonHandlers.Remove(position);
            }

            mPageButtonHandlers.Add(position, (sender, args) =>
            {
                // The 300 ms delay lets the ripple animation play before the callback runs;
                // without a ripple, the callback is posted with no delay.
                new Android.OS.Handler().PostDelayed(() =>
                {
                    mButtonClickAction?.Invoke(position);
                }, HasRippleBackground(button) ? 300 : 0);
            });

            button.Click += mPageButtonHandlers[position];
        }

        protected void ApplyImageByName(Context context, string imageName, ImageView imageView)
        {
            // GetIdentifier returns 0 when no drawable has that name.
            int resId = context.Resources.GetIdentifier(imageName, FolderDrawables, context.PackageName);

            try
            {
                imageView.SetScaleType(ImageView.ScaleType.FitCenter);
                imageView.SetImageResource(resId);
            }
            catch (Java.Lang.OutOfMemoryError)
            {
                imageView.SetImageBitmap(null);
            }
        }

        /// <summary>
        /// Default 0: no page has a continue button unless a subclass overrides this.
        /// </summary>
        protected virtual int GetContinueButtonResource(int position) { return 0; }
    }
}
