/*
 * Fragment pager adapter that turns MvxPagedFragmentInfo entries into MvxFragment pages. GetItem
 * returns the fragment cached on the entry if there is one. With caching on, it otherwise reuses a
 * fragment of the same type already held by the FragmentManager. If neither exists, it creates the
 * fragment from its Java class name and gives it the entry's view model, or one loaded from the
 * entry's view-model type. The result is stored back on the entry, so later calls return the same
 * fragment.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using AndroidX.Fragment.App;
using MeltaVo.Droid;
using Java.Lang;
using System.Linq;
using MeltaVo.Core.Utils;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

namespace MeltaVo.Droid.Source.Base.MvxFragments.Paged
{
    public class MvxFragmentViewPagerAdapter : FragmentPagerAdapter
    {
        private readonly Context context;
        private FragmentManager mFragmentManager;


        /// <summary>
        /// When false, fragments already held by the FragmentManager are not searched; fragments
        /// cached on the entries are still reused.
        /// </summary>
        public bool CacheFragments { get; set; } = true;

        protected MvxFragmentViewPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public MvxFragmentViewPagerAdapter(Context context, FragmentManager fragmentManager, IEnumerable<MvxPagedFragmentInfo> fragments) : base(fragmentManager)
        {
            this.context = context;
            this.mFragmentManager = fragmentManager;
            PagedFragments = fragments;
        }

        public IEnumerable<MvxPagedFragmentInfo> PagedFragments { get; private set; }


        /// <summary>
        /// Re-enumerates PagedFragments on every call, so the page count follows the sequence that
        /// was passed in.
        /// </summary>
        public override int Count => PagedFragments.Count();
        public Action<Fragment> OnFragmentInstantiated { get; set; }

        public override Fragment GetItem(int position)
        {
            var pagedFragment = PagedFragments.ElementAt(position);

            // The manager is searched only for entries without a cached fragment, for example
            // after the activity was recreated and the manager restored its fragments.
            if (CacheFragments && pagedFragment.CachedFragment == null)
            {
                Fragment existingFragment = FindExistingFragment(pagedFragment.FragmentType);
                if (existingFragment != null)
                {
                    // A found fragment that is not an MvxFragment becomes null, and the entry
                    // falls through to creating a new instance.
                    pagedFragment.CachedFragment = existingFragment as MvxFragment;
                }
            }

            // That's a fix for an issue where mvx creates a new instance of a view model for some fragments
            // regardless of whether it has been cached or not. I have no idea what's the cause, but this
            // fix actually helped to solve the issue where the settings view updates fine, but the main
            // page doesn't.
            if (pagedFragment.CachedFragment == null)
            {
                // Fragment.Instantiate needs the Java class name, which is derived from the .NET
                // type.
                var fragmentId = MvxFragmentUtilities.JavaNameForFragmentType(pagedFragment.FragmentType);
                pagedFragment.CachedFragment =
                    (MvxFragment) Fragment.Instantiate(context, fragmentId);

                if (pagedFragment.ViewModel == null)
                {
                    // With no view model instance on the entry, one is loaded from ViewModelType
                    // without parameters or saved state.
                    var requst = new MvxViewModelRequest(pagedFragment.ViewModelType);
                    pagedFragment.CachedFragment.ViewModel =
                        DependencyUtils.Resolve<IMvxViewModelLoader>().LoadViewModel(requst, null, null);
                }
                else
                {
                    pagedFragment.CachedFragment.ViewModel = pagedFragment.ViewModel;
                }

                // The callback runs only for newly created fragments, not for cached or reused
                // ones.
                OnFragmentInstantiated?.Invoke(pagedFragment.CachedFragment);
                
            }
            return pagedFragment.CachedFragment;
        }

        private Fragment FindExistingFragment(Type fragmentType)
        {
            // Returns null when there is no manager or it holds no fragments.
            if (mFragmentManager == null || mFragmentManager.Fragments == null)
            {
                return null;
            }

            foreach (var frag in mFragmentManager.Fragments)
            {
                // The type must match exactly, and the first match is returned, so two pages of
                // the same fragment type resolve to the same existing fragment.
                if (frag != null && frag.GetType() == fragmentType)
                    return frag;
            }

            return null;
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            var pagedFragment = PagedFragments.ElementAt(position);
            // Each page title is wrapped in a Java string, because the pager expects an
            // ICharSequence.
            return new Java.Lang.String(pagedFragment.FragmentTitle);
        }
    }
}
