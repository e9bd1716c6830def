/*
 * Builds the first page of the schedule export modal, shown inside the host activity's view pager.
 * OnCreateView ensures a binding context and binding-inflates the page layout. It then looks up
 * the title, close button, divider and divider container. Finally it sets the close icon, pads the
 * divider container and binds the header colours to the sub view model.
 */
using Android.Runtime;
using Android.Views;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.Containers;

namespace MeltaVo.Droid.Code.Schedule.ScheduleExport;

using Common.Modals;
using Android.OS;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Schedule.ScheduleExport;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding.BindingContext;

/// <summary>
/// Fixed Java name under which Android registers this fragment class.
/// </summary>
[Register("meltavo.droid.code.schedule.scheduleexport.scheduleexportsteponemodalfragment")]
[MvxViewPagerFragmentPresentation(ActivityHostViewModelType = typeof(ScheduleExportModalViewModal), ViewPagerResourceId = Resource.Id.containerViewPager)]
public class ScheduleExportStepOneModalFragment : BaseMultiPageModalFragment<ScheduleExportStepOneModalSubViewModal>
{
    // Atoms
    private TitleXSTextField _textFieldTitle;

    // Molecules
    private ImageButton _buttonClose;
    private DefaultDivider _divider;

    // Molecules
    private Container _containerDivider;
                                                                                                
    #region Lifecycle

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        // BindingInflate needs a binding context, so one is ensured before inflating.
        this.EnsureBindingContextIsSet();

        // Inflated with no parent, and the returned view becomes the page content.
        var feedbackContainer = this.BindingInflate(Resource.Layout.ScheduleExportStepOneModalFragment, null);

        _textFieldTitle = feedbackContainer.FindViewById<TitleXSTextField>(Resource.Id.textFieldTitle);
        _buttonClose = feedbackContainer.FindViewById<ImageButton>(Resource.Id.buttonClose);
        _divider = feedbackContainer.FindViewById<DefaultDivider>(Resource.Id.divider);  
        _containerDivider = feedbackContainer.FindViewById<Container>(Resource.Id.containerDivider); 

        SetImages();
        SetStyling();
        SetDataBinding();

        return feedbackContainer;
    }

    #endregion

    #region Private Methods
    private void SetImages()
    {
        // Copied once rather than bound, so later changes to the view model's close image are not
        // shown.
        _buttonClose.ImageResource = ViewModel.ImageResourceClose;
    }

    private void SetStyling()
    {
        // Insets the divider 20 units from both sides.
        _containerDivider.PaddingLeft = 20;
        _containerDivider.PaddingRight = 20;
    }

    private void SetDataBinding()
    {
        var set = this.CreateBindingSet<ScheduleExportStepOneModalFragment, ScheduleExportStepOneModalSubViewModal>();
 
        set.Bind(_textFieldTitle).For(v => v.TextTintColor).To(vm => vm.HeaderTitleTextColor);
        
        // The idle and pressed tints both follow the same colour, so pressing the close button
        // does not change its tint.
        set.Bind(_buttonClose).For(v => v.ImageTintIdle).To(vm => vm.HeaderButtonTintColor);
        set.Bind(_buttonClose).For(v => v.ImageTintPressed).To(vm => vm.HeaderButtonTintColor);

        set.Apply();
    }
    #endregion
}
