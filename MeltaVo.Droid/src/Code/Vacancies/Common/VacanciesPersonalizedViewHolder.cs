/*
 * Drives one section view of personalized vacancies: a title, two skeleton loaders, a carousel of
 * vacancies and a button for all saved jobs. The constructor looks up the views, attaches the
 * carousel adapter and routes its callbacks to private handlers. Assigning a non-null section
 * re-renders everything through UpdateView, while assigning null leaves the view as it was. Item
 * taps, save taps and batches of viewed items are turned into
 * PersonalizedVacancyItemActionParameter values that carry the current section's type, then passed
 * to the injected commands. The layout manager's scroll state can be saved and restored through
 * two pass-through methods.
 */
using System.Collections;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Color.Platforms.Android;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Carousels;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.SkeletonLoaders;
using MileFen.Droid.Source.Molecules.SkeletonLoaders.ListSkeletonLoaders;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Vacancies.VacanciesDetail.Adapters;

namespace MeltaVo.Droid.Code.Vacancies.Common
{
    public class VacanciesPersonalizedViewHolder
    {
        private readonly RelatedVacanciesAdapter _carouselVacanciesAdapter;
        private readonly SkeletonLoader _titleSkeletonLoader;
        private readonly ListSkeletonLoader _carouselSkeletonLoader;
        private readonly Carousel _carouselVacancies;
        private readonly TitleSTextField _titleText;
        private readonly Container _allSavedJobsContainer;
        private readonly SecondarySmallDefaultButton _savedJobsButton;

        private readonly IMvxAsyncCommand<PersonalizedVacancyItemActionParameter>? _itemClickedCommand;
        private readonly IMvxAsyncCommand<PersonalizedVacancyItemActionParameter>? _savedClickedCommand;
        private readonly IMvxAsyncCommand<List<PersonalizedVacancyItemActionParameter>>? _itemsViewedCommand;
        private readonly IMvxAsyncCommand? _onViewAllSavedClickedCommand;
        private readonly IMvxAndroidBindingContext _bindingContext;
        private PersonalizedVacancySection? _personalizedVacancyResult;

        public PersonalizedVacancySection? PersonalizedVacancyResult
        {
            get => _personalizedVacancyResult;
            // If a section arrives after the views have been disposed, the resulting
            // ObjectDisposedException is logged instead of thrown; the section is stored either
            // way.
            set
            {
                _personalizedVacancyResult = value;
                if (value != null)
                {
                    try
                    {
                        UpdateView();
                    }
                    catch (ObjectDisposedException e)
                    {
                        LogTrace.TaggedTrace(GetType().Name, $"PersonalizedVacancyResult () - exception when update view", e);
                    }
                }
            }
        }

        public VacanciesPersonalizedViewHolder(
            View view, 
            IMvxAndroidBindingContext bindingContext,
            IMvxAsyncCommand<PersonalizedVacancyItemActionParameter> onItemClicked, 
            IMvxAsyncCommand<PersonalizedVacancyItemActionParameter> onSavedClicked, 
            IMvxAsyncCommand onViewAllSavedCLicked,
            IMvxAsyncCommand<List<PersonalizedVacancyItemActionParameter>> itemsViewedCommand)
        {
            _itemClickedCommand = onItemClicked;
            _savedClickedCommand = onSavedClicked;
            _itemsViewedCommand = itemsViewedCommand;
            _onViewAllSavedClickedCommand = onViewAllSavedCLicked;
            _bindingContext = bindingContext;
            // The root background comes from the Background colour set and is converted from
            // System.Drawing.Color to an Android colour.
            view.SetBackgroundColor(((System.Drawing.Color)new OpcoOverrideColor(ColorSets.Background, ColorSets.Background, ColorSets.Background)).ToNativeColor());
            _titleSkeletonLoader = view.FindViewById<SkeletonLoader>(Resource.Id.title_skeletonloader);
            _carouselSkeletonLoader = view.FindViewById<ListSkeletonLoader>(Resource.Id.latest_vacancies_skeletonloader);
            // The carousel skeleton shows three placeholder items while loading.
            _carouselSkeletonLoader.ItemCount = 3;
            _carouselSkeletonLoader.BindingContext = bindingContext;
            _titleText = view.FindViewById<TitleSTextField>(Resource.Id.title_title_s_text_field);
            _carouselVacancies = view.FindViewById<Carousel>(Resource.Id.latest_vacancies_list);
            _allSavedJobsContainer = view.FindViewById<Container>(Resource.Id.saved_jobs_container);
            _savedJobsButton = view.FindViewById<SecondarySmallDefaultButton>(Resource.Id.saved_jobs_button);

            // Hidden until a section of type Saved arrives.
            _allSavedJobsContainer.Visibility = ViewStates.Gone;
            _savedJobsButton.ClickCommand = _onViewAllSavedClickedCommand;
            _carouselVacanciesAdapter = new RelatedVacanciesAdapter(_bindingContext);
            _carouselVacancies.Adapter = _carouselVacanciesAdapter;
            // The carousel has swiping turned off, 10 spacing and vertical padding of 20 above and
            // 10 below, with a transparent background.
            _carouselVacancies.Swipeable = false;
            _carouselVacancies.Spacing = 10;
            _carouselVacancies.SetPadding(0, 20, 0, 10);
            _carouselVacanciesAdapter.ItemClicked = OnItemClicked;
            _carouselVacanciesAdapter.SavedClicked = OnItemSaved;
            // The carousel reports viewed items as a non-generic IList; OnItemsViewed filters them
            // to VacancyItem.
            _carouselVacancies.ItemsViewedCommand = new MvxAsyncCommand<IList>(async objs => await OnItemsViewed(objs));
            _carouselVacancies.ItemAnimationStyle = CarouselItemAnimationStyle.SnapCenter;
            _carouselVacancies.SetBackgroundColor(Color.Transparent);
        }

        /// <summary>
        /// Both state methods pass through to the carousel's layout manager; without one, save
        /// returns null and restore does nothing.
        /// </summary>
        public IParcelable? OnSaveInstanceState() => _carouselVacancies.GetLayoutManager()?.OnSaveInstanceState();

        public void OnRestoreInstanceState(IParcelable state) =>  _carouselVacancies.GetLayoutManager()?.OnRestoreInstanceState(state);
        
        /// <summary>
        /// Re-attaches the adapter if it was cleared, then pushes items, label and loading state
        /// into the views; only Saved sections show the saved jobs button with
        /// ViewMoreVacanciesText.
        /// </summary>
        private void UpdateView()
        {
            if (_carouselVacancies == null)
            {
                return;
            }
            if (_carouselVacancies.Adapter == null)
            {
                _carouselVacancies.Adapter = _carouselVacanciesAdapter;
            }

            // Only the setter calls this method, and only after checking the section is not null.
            _carouselVacancies.Items = _personalizedVacancyResult!.Items;
            _titleText.Text = _personalizedVacancyResult.Label;
            _titleSkeletonLoader.IsLoading = _personalizedVacancyResult.IsLoading;
            _carouselSkeletonLoader.IsLoading = _personalizedVacancyResult.IsLoading;

            if (_personalizedVacancyResult.PersonalizedVacancyType == PersonalizedVacancyType.Saved)
            {
                _savedJobsButton.Text = _personalizedVacancyResult.ViewMoreVacanciesText;
                _allSavedJobsContainer.Visibility = ViewStates.Visible;
            }
            else
            {
                _allSavedJobsContainer.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Taps before any section is set are dropped; the command is started but not awaited.
        /// </summary>
        private void OnItemClicked(VacancyItem item)
        {
            if (PersonalizedVacancyResult != null)
            {
                _itemClickedCommand?.ExecuteAsync(new PersonalizedVacancyItemActionParameter(item, PersonalizedVacancyResult.PersonalizedVacancyType));
            }
        }

        /// <summary>
        /// Same rule as OnItemClicked, using the save command.
        /// </summary>
        private void OnItemSaved(VacancyItem item)
        {
            if (PersonalizedVacancyResult != null)
            {
                _savedClickedCommand?.ExecuteAsync(new PersonalizedVacancyItemActionParameter(item, PersonalizedVacancyResult.PersonalizedVacancyType));
            }
        }

        /// <summary>
        /// Returns a completed task at once for a null or empty batch, a missing command or no
        /// section; for example three viewed entries of which two are VacancyItem yield two
        /// parameters.
        /// </summary>
        private Task OnItemsViewed(IList viewedItems)
        {
            if (viewedItems is not { Count: >= 1 } || _itemsViewedCommand == null || PersonalizedVacancyResult == null)
            {
                return Task.CompletedTask;
            }
            List<PersonalizedVacancyItemActionParameter> viewedProperties = [];
            foreach (object item in viewedItems)
            {
                if (item is VacancyItem vacancyItem)
                {
                    // Uses the section at the moment of viewing; a null section drops the batch
                    // above.
                    viewedProperties.Add(
                        new PersonalizedVacancyItemActionParameter(
                            vacancyItem, 
                            PersonalizedVacancyResult!.PersonalizedVacancyType
                        )
                    );
                }
            }
            // The command runs even when no entries were VacancyItem, passing an empty list, and
            // is not awaited.
            _itemsViewedCommand.ExecuteAsync(viewedProperties);
            return Task.CompletedTask;
        }
    }
}
