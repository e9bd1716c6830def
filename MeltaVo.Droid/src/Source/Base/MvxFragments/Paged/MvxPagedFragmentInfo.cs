/*
 * Describes one pager page: its title, its fragment type and either a view model instance or a
 * view-model type to load later. The adapter stores the fragment it creates or finds in
 * CachedFragment, so the entry also acts as the per-page cache.
 */
using System;
using MvvmCross.ViewModels;
using MeltaVo.Droid;

namespace MeltaVo.Droid.Source.Base.MvxFragments.Paged
{
    public class MvxPagedFragmentInfo
    {
        public MvxPagedFragmentInfo()
        {
        }

        /// <summary>
        /// Creates an entry without a title by passing an empty string.
        /// </summary>
        public MvxPagedFragmentInfo(Type fragmentType, IMvxViewModel viewModel) : this(string.Empty, fragmentType, viewModel)
        {
        }

        public MvxPagedFragmentInfo(string title, Type fragmentType, IMvxViewModel viewModel)
        {
            FragmentTitle = title;
            FragmentType = fragmentType;
            ViewModel = viewModel;
        }

        /// <summary>
        /// Leaves ViewModel null, so the adapter loads a view model of ViewModelType when it first
        /// creates the fragment.
        /// </summary>
        public MvxPagedFragmentInfo(string title, Type fragmentType, Type viewModelType)
        {
            FragmentTitle = title;
            FragmentType = fragmentType;
            ViewModelType = viewModelType;
            ViewModel = null;
        }

        #region Properties
        public string FragmentTitle { get; set; }

        public Type FragmentType { get; set; }

        public IMvxViewModel ViewModel { get; set; }

        public Type ViewModelType { get; set; }

        /// <summary>
        /// Set by the adapter in GetItem. Clearing it makes the next GetItem look for or create the
        /// fragment again.
        /// </summary>
        public MvvmCross.Platforms.Android.Views.Fragments.MvxFragment CachedFragment { get; set; }
        #endregion
    }
}
