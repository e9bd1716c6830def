/*
 * Shows one vacancy's detail screen. The screen has an expanding header whose content is rebuilt
 * from the view model, a content list, a bottom sheet with an apply button and a saved toggle, and
 * a container of personalized vacancy sections. OnCreate finds the views, builds the loader
 * presenter and the personalized-section helper, then styles and binds them; the order matters
 * because the bound property setters use those objects. The view model pushes VacancyItem and
 * PersonalizedVacancyResultItems through bindings into setters that rebuild the header container
 * or the section views. ClearViewHolders and CreateViewHolderForItemAtIndex keep _viewHolders and
 * the personalized container's children at matching indices, and the helper receives that list
 * together with both rebuild callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Atoms;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Code.Vacancies.VacanciesDetail;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Vacancies.Common;


namespace MeltaVo.Droid.Code.Vacancies.VacanciesDetail;

[Activity(Label = "Vacancies detail", WindowSoftInputMode = SoftInput.StateAlwaysHidden, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
public class VacanciesDetailActivity : BaseActivity<VacanciesDetailViewModel>
{
    /// <summary>
    /// Created in OnCreate; until then the NotCompleted setters store their value but send no
    /// loader request.
    /// </summary>
    private MileFen.Core.Definitions.Molecules.Loaders.IBlockingLoaderPresenter _blockingLoaderPresenter;
    private MileFen.Droid.Source.Molecules.Headers.HeaderExpandingContent _header;
    private MileFen.Droid.Source.Atoms.TextFields.BodyMTextField _expiredJobTitleTextField;
    private MileFen.Droid.Source.Molecules.BottomSheets.TextButtonAndImageToggleButtonBottomSheet _bottomSheet;
    /// <summary>
    /// Built once in OnCreate before the bindings are applied, so the
    /// PersonalizedVacancyResultItems setter can subscribe it to the bound collection.
    /// </summary>
    private Code.Vacancies.Common.VacanciesPersonalizedViewHelper _vacanciesPersonalizedViewHelper;
    private MileFen.Droid.Source.Molecules.Containers.Container _personalizedVacanciesContentContainer;
    private readonly List<VacanciesPersonalizedViewHolder> _viewHolders = new();
    /// <summary>
    /// Weak subscription from the current sections collection to the helper; it is replaced
    /// whenever a new collection is bound and released in Dispose.
    /// </summary>
    private IDisposable _subscription;
    private ListView _listViewContentBlock;

    private bool _getVacancyDetailsNotCompleted;
    public bool GetVacancyDetailsNotCompleted
    {
        get => _getVacancyDetailsNotCompleted;
        set
        {
            _getVacancyDetailsNotCompleted = value;
            // Each operation passes its own key, so the presenter gets a separate request for
            // vacancy details, apply options and can-apply.
            _blockingLoaderPresenter?.Request(_getVacancyDetailsNotCompleted, "GetVacancyDetails");
        }
    }

    private bool _getApplyOptionsNotCompleted;
    public bool GetApplyOptionsNotCompleted
    {
        get => _getApplyOptionsNotCompleted;
        set
        {
            _getApplyOptionsNotCompleted = value;
            _blockingLoaderPresenter?.Request(_getApplyOptionsNotCompleted, "GetApplyOptions");
        }
    }

    private bool _getCanApplyNotCompleted;
    public bool GetCanApplyNotCompleted
    {
        get => _getCanApplyNotCompleted;
        set
        {
            _getCanApplyNotCompleted = value;
            _blockingLoaderPresenter?.Request(_getCanApplyNotCompleted, "GetCanApply");
        }
    }

    private VacancyItem _vacancyItem;
    public VacancyItem VacancyItem 
    {
        get => _vacancyItem;
        set 
        {
            _vacancyItem = value;

            // Only a list with at least one metadata item triggers a rebuild; a null or empty list
            // leaves the header container that is already set.
            if (_vacancyItem?.MetadataItems?.Count > 0) 
            {
                // Returns null when ViewModel has the wrong type, in which case the header keeps
                // its old content.
                var container = CreateHeaderContentContainer();
                if (container is not null)
                {
                    _header.HeaderContent.CustomContentContainer = container;
                }
            }
        }
    }

    private MvxObservableCollection<PersonalizedVacancySection> _personalizedVacancyResultItems;
    public MvxObservableCollection<PersonalizedVacancySection> PersonalizedVacancyResultItems
    {
        get => _personalizedVacancyResultItems;
        set
        {
            // For the same reference there is no resubscribe and no rebuild, so in-place changes
            // reach the views only through the subscription.
            if (_personalizedVacancyResultItems == value)
            {
                return;
            }

            // The old subscription is dropped first so that changes to the previous collection no
            // longer reach the helper.
            _subscription?.Dispose();
            _subscription = null;

            _personalizedVacancyResultItems = value;

            // Without the helper, the collection is still stored and drawn once, but its later
            // changes are not followed.
            if (value is not null && _vacanciesPersonalizedViewHelper is not null)
            {
                _subscription = value.WeakSubscribe(_vacanciesPersonalizedViewHelper.OnItemsSourceCollectionChanged);
            }

            // Replaces every section view, also when value is null, which leaves the container
            // empty.
            NotifyDataSetChanged();
        }
    }

    
    protected override void OnCreate(Bundle bundle) 
    {
        base.OnCreate(bundle);

        SetContentView(MeltaVo.Droid.Resource.Layout.activity_vacanciesdetail);

        _listViewContentBlock = FindViewById<ListView>(MeltaVo.Droid.Resource.Id.content_block_listview);
        // The adapter gets the activity's binding context so each row can create its own from it.
        _listViewContentBlock.Adapter = new VacanciesDetailContentAdapter(BindingContext as IMvxAndroidBindingContext);
        _listViewContentBlock.SetLayoutManager(new VacanciesDetailContentLayoutManager(this));

        var scrollView = FindViewById<Android.Widget.ScrollView>(MeltaVo.Droid.Resource.Id.scrollview_content);

        _header = FindViewById<MileFen.Droid.Source.Molecules.Headers.HeaderExpandingContent>(MeltaVo.Droid.Resource.Id.header_body);
        // Attached here and removed again in OnDestroy.
        _header.AddScrollEffectToHeaderContent(scrollView);

        // Built before the bindings are applied, so for an expired vacancy
        // _expiredJobTitleTextField already exists when SetDataBinding binds it.
        var container = CreateHeaderContentContainer();
        if (container is not null)
        {
            _header.HeaderContent.CustomContentContainer = container;
        }

        _bottomSheet = FindViewById<MileFen.Droid.Source.Molecules.BottomSheets.TextButtonAndImageToggleButtonBottomSheet>(MeltaVo.Droid.Resource.Id.textbutton_checkbox_bottomsheet);
        _personalizedVacanciesContentContainer = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.vacancies_personalized_content_container);

        // The loader view is made lazily through the factory. The presenter must exist before
        // SetDataBinding, whose task bindings set the NotCompleted properties.
        _blockingLoaderPresenter = new MileFen.Core.Definitions.Molecules.Loaders.BlockingLoaderPresenter(() => new MileFen.Droid.Source.Molecules.Loaders.BlockingLoader(this));

        if (_vacanciesPersonalizedViewHelper is null)
        {
            _vacanciesPersonalizedViewHelper = new Code.Vacancies.Common.VacanciesPersonalizedViewHelper(scrollView, _personalizedVacanciesContentContainer, _viewHolders, CreateViewHolderForItemAtIndex, NotifyDataSetChanged);
        }

        // Styling and binding come last because they use the header, bottom sheet, loader and
        // helper set up above.
        SetStyling();
        SetDataBinding();
    }

    protected override void OnDestroy()
    {
        // Detaches the scroll effect added in OnCreate; the null check covers a destroy that
        // happens before _header was found.
        _header?.RemoveScrollEffectToHeaderContent();
        base.OnDestroy();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Dispose of managed object references.
            _subscription?.Dispose();
            _subscription = null;
        }

        base.Dispose(disposing);
    }

    private void SetStyling() 
    {
        // Colours are copied once from the view model rather than bound, so later changes to them
        // are not shown.
        _header.NavigationBar.TextAndButtonTintColor = this.ViewModel.MetaDataItemsColor;
        _header.HeaderContent.TextTintColor = this.ViewModel.TitleTextTintColor;
        _header.HeaderContent.DividerBackgroundColor = this.ViewModel.MetaDataItemsColor;
        _header.HeaderContent.ImageButtonTintColor = this.ViewModel.MetaDataItemsColor;
    }
    private void SetDataBinding() 
    {
        var bindingSet = this.CreateBindingSet<VacanciesDetailActivity, VacanciesDetailViewModel>();
        bindingSet.Bind(_header).For(v => v.BackgroundColor).To(vm => vm.HeaderBackgroundColor);
        bindingSet.Bind(_header).For(p => p.HasMask).To(vm => vm.HeaderHasCurve);
        bindingSet.Bind(_header).For(p => p.CurveHeight).To(vm => vm.CurveHeight);

        // IsNotCompleted drives the loader: it is true while the task runs and false once it ends,
        // and each change goes through the property setters above.
        bindingSet.Bind(this).For(p => p.GetCanApplyNotCompleted).To(vm => vm.GetCanApplyNotifyTask.IsNotCompleted);
        bindingSet.Bind(this).For(p => p.GetVacancyDetailsNotCompleted).To(vm => vm.GetVacancyDetailsNotifyTask.IsNotCompleted);

        bindingSet.Bind(_header.HeaderContent).For(x => x.Title).To(vm => vm.ContentTitle);
        bindingSet.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
        bindingSet.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
        bindingSet.Bind(_header.NavigationSecondRightImageButton).For(v => v.ClickCommand).To(vm => vm.ShareCommand);
        bindingSet.Bind(_header).For(v => v.SecondRightImageButtonResource).To(vm => vm.ImageResourceShare);
        bindingSet.Bind(_header.NavigationBar.SecondRightImageButton).For(v => v.IsHidden).To(vm => vm.ShareButtonIsHidden);
        bindingSet.Bind(_bottomSheet.FirstTextButton).For(x => x.Text).To(vm => vm.ApplyButtonText);
        bindingSet.Bind(_bottomSheet.FirstTextButton).For(v => v.IsDisabled).To(vm => vm.IsApplyButtonDisabled);
        bindingSet.Bind(_bottomSheet.FirstTextButton).For(v => v.ClickCommand).To(vm => vm.ApplyCommand);

        // The toggle's checked state follows VacancyItem.Saved, and taps go to
        // VacancySavedCommand.
        bindingSet.Bind(_bottomSheet).For(v => v.IsChecked).To(vm => vm.VacancyItem.Saved);
        bindingSet.Bind(_bottomSheet).For(v => v.ToggleClickCommand).To(vm => vm.VacancySavedCommand);
        bindingSet.Bind(_bottomSheet.ImageToggleButton).For(v => v.ImageResourceCheckedIdle).To(v => v.ImageResourceFavouriteChecked).OneWay();
        bindingSet.Bind(_bottomSheet.ImageToggleButton).For(v => v.ImageResourceUncheckedIdle).To(v => v.ImageResourceFavouriteIdle).OneWay();
        
        // These two bindings route collection and item changes into setters that rebuild views,
        // not into plain fields.
        bindingSet.Bind(this).For(p => p.PersonalizedVacancyResultItems).To(vm => vm.PersonalizedVacancyResultItems);
        bindingSet.Bind(this).For(v => v.VacancyItem).To(vm => vm.VacancyItem);

        // Checked once here; the title field only exists in the expired case, matching
        // CreateHeaderContentContainer.
        if (ViewModel.IsExpiredVacancy)
        {
            bindingSet.Bind(_expiredJobTitleTextField).For(v => v.Text).To(vm => vm.VacancyItem.Title);
            bindingSet.Bind(_expiredJobTitleTextField).For(v => v.TextTintColor).To(vm => vm.ExpiredVacancyJobSpecificationsTextColor);

        }

        // No binding takes effect until Apply.
        bindingSet.Apply();
    }

    private void NotifyDataSetChanged()
    {
        // Full rebuild: every section view is removed and recreated. Example: three sections give
        // holders and views at indices 0, 1 and 2.
        ClearViewHolders();

        // When the collection is null, the comparison with a null count is false, so the loop does
        // not run.
        for (int i = 0; i < PersonalizedVacancyResultItems?.Count(); i++)
        {
            CreateViewHolderForItemAtIndex(PersonalizedVacancyResultItems[i], i);
        }
    }

    private void ClearViewHolders()
    {
        // Removing from the last child down keeps the remaining indices valid during the loop.
        for (int i = _personalizedVacanciesContentContainer.ChildCount - 1; i >= 0; i--)
        {
            var view = _personalizedVacanciesContentContainer.GetChildAt(i);
            _personalizedVacanciesContentContainer.RemoveView(view);
        }

        _viewHolders?.Clear();
    }

    private void CreateViewHolderForItemAtIndex(PersonalizedVacancySection item, int index)
    {
        // Inflated without a parent; AddView below attaches it.
        var view = this.BindingInflate(Resource.Layout.item_vacanciesdetail_personalized, null);

        // Each holder gets its section and the view model's commands for item taps, saving,
        // viewing all saved vacancies and marking items viewed.
        var viewHolder = new VacanciesPersonalizedViewHolder(view, BindingContext as IMvxAndroidBindingContext,
            ViewModel.VacancyItemClickCommand,
            ViewModel.PersonalizedVacancySavedCommand,
            ViewModel.ViewAllSavedVacanciesCommand,
            ViewModel.VacancyItemsViewedCommand)
        { PersonalizedVacancyResult = item };

        // Holder and view go to the same index so _viewHolders stays aligned with the container's
        // children. The index must lie between 0 and the current count, or Insert throws.
        _viewHolders.Insert(index, viewHolder);

        // Animates the layout change caused by the AddView that follows.
        AndroidX.Transitions.TransitionManager.BeginDelayedTransition(_personalizedVacanciesContentContainer);
        _personalizedVacanciesContentContainer.AddView(view, index);
    }

    /// <summary>
    /// Builds a fresh header container from the current state. The order is the expired title, then
    /// one row per metadata item, then "applied on", then the motivation link. The expired-title
    /// field in _expiredJobTitleTextField is created once and moved into each new container.
    /// </summary>
    private MileFen.Droid.Source.Molecules.Containers.Container CreateHeaderContentContainer() 
    {
        // Both callers skip a null result, so the header keeps whatever content it had.
        if (ViewModel is not VacanciesDetailViewModel)
        {
            MeltaVo.Core.Utils.LogTrace.TaggedTrace(this.GetType().Name, "CreateHeaderContentContainer - ViewModel  is of incorrect type");
            return null;
        }

        var container = new MileFen.Droid.Source.Molecules.Containers.Container(this)
        { 
            PaddingBottom = new MileFen.Core.Common.Models.OpcoOverrideDimension(0, 20, 0),
            PaddingLeft = 0,
            PaddingRight = 0, 
            Spacing = 0,
        };

        if (ViewModel.IsExpiredVacancy)
        {
            // Created only once and then reused in every rebuilt container, so its bindings stay
            // attached to the same view.
            _expiredJobTitleTextField ??= new MileFen.Droid.Source.Atoms.TextFields.BodyMTextField(container.Context);
            (_expiredJobTitleTextField.Parent as ViewGroup)?.RemoveView(_expiredJobTitleTextField);
            container.AddView(_expiredJobTitleTextField);
        }

        if (_vacancyItem?.MetadataItems?.Count > 0)
        {
            // One list item per metadata entry, in list order, using the entry's description and
            // icon.
            foreach (var item in _vacancyItem.MetadataItems)
            {
                var listItem = new MileFen.Droid.Source.Molecules.ListItems.ListItem(container.Context) 
                { 
                    TextColor = ViewModel.MetaDataItemsColor, 
                    LeftImageTintColor = ViewModel.MetaDataItemsColor,
                    Text = item.Description, 
                    LeftImageResource = item.Icon
                };
                container.AddView(listItem);
            }
        }

        if (!ViewModel.IsAppliedOnHidden)
        {
            var listItem = new MileFen.Droid.Source.Molecules.ListItems.ListItem(container.Context) 
            { 
                LeftImageResource = ViewModel.ImageResourceAppliedOnCheck,
                Text = ViewModel.AppliedOnText,
                TextColor = ViewModel.AppliedOnColor,
                LeftImageTintColor = ViewModel.AppliedOnColor
            };
            container.AddView(listItem);
        }
        
        if (!ViewModel.IsViewMotivationHidden)
        {
            // Unlike the other rows, this one is clickable and runs ViewMotivationCommand.
            var listItem = new MileFen.Droid.Source.Molecules.ListItems.NavigationalListItem(container.Context) 
            { 
                LeftImageResource = ViewModel.ImageResourceMotivation,
                Text = ViewModel.ViewMotivationText,
                RightImageResource = ViewModel.ImageResourceViewMotivation,
                LeftImageTintColor = ViewModel.MetaDataItemsColor,
                RightImageTintColor = ViewModel.MetaDataItemsColor,
                TextColor = ViewModel.MetaDataItemsColor,
                Spacing = 10,
                ClickCommand = ViewModel.ViewMotivationCommand
            };
            container.AddView(listItem);
        }

        return container;
    }
}
