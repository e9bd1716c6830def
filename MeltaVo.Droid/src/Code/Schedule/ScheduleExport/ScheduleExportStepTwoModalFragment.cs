/*
 * Builds the second page of the schedule export modal in the same way as the first page, with an
 * added blocking loader. OnCreateView ensures a binding context, binding-inflates the layout,
 * looks up the header views and creates the loader from the fragment's context. It then sets the
 * close icon, pads the divider container and applies bindings for the loader, the title colour and
 * the close-button tints.
 */
using Android.Runtime;
using Android.Views;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Loaders;

namespace MeltaVo.Droid.Code.Schedule.ScheduleExport;

using Common.Modals;
using Android.OS;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Schedule.ScheduleExport;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding.BindingContext;

[Register("meltavo.droid.code.schedule.scheduleexport.scheduleexportsteptwomodalfragment")]
[MvxViewPagerFragmentPresentation(ActivityHostViewModelType = typeof(ScheduleExportModalViewModal), ViewPagerResourceId = Resource.Id.containerViewPager)]
public class ScheduleExportStepTwoModalFragment : BaseMultiPageModalFragment<ScheduleExportStepTwoModalSubViewModal>
{
    // Utils
    private IBlockingLoader _blockingLoader;
    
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
        // Must come before BindingInflate, which relies on the binding context.
        this.EnsureBindingContextIsSet();

        var feedbackContainer = this.BindingInflate(Resource.Layout.ScheduleExportStepTwoModalFragment, null);

        _textFieldTitle = feedbackContainer.FindViewById<TitleXSTextField>(Resource.Id.textFieldTitle);
        _buttonClose = feedbackContainer.FindViewById<ImageButton>(Resource.Id.buttonClose);
        _divider = feedbackContainer.FindViewById<DefaultDivider>(Resource.Id.divider);  
        _containerDivider = feedbackContainer.FindViewById<Container>(Resource.Id.containerDivider);
        
        // Built from the fragment's Context rather than from the inflated view.
        _blockingLoader = new BlockingLoader(this.Context);

        SetImages();
        SetStyling();
        SetDataBinding();

        return feedbackContainer;
    }

    #endregion

    #region Private Methods
    private void SetImages()
    {
        // Copied once rather than bound, so a later change to the view model's close image is not
        // shown.
        _buttonClose.ImageResource = ViewModel.ImageResourceClose;
    }

    private void SetStyling()
    {
        // Uses the same 20-unit horizontal inset as the first page.
        _containerDivider.PaddingLeft = 20;
        _containerDivider.PaddingRight = 20;
    }

    private void SetDataBinding()
    {
        var set = this.CreateBindingSet<ScheduleExportStepTwoModalFragment, ScheduleExportStepTwoModalSubViewModal>();
        
        // The loader blocks the modal while the sub view model's loader task is still running.
        set.Bind(_blockingLoader).For(v => v.Active).To(vm => vm.LoaderTask.IsNotCompleted);

        set.Bind(_textFieldTitle).For(v => v.TextTintColor).To(vm => vm.HeaderTitleTextColor);
        
        // The idle and pressed tints share one colour, so the button looks the same when pressed.
        set.Bind(_buttonClose).For(v => v.ImageTintIdle).To(vm => vm.HeaderButtonTintColor);
        set.Bind(_buttonClose).For(v => v.ImageTintPressed).To(vm => vm.HeaderButtonTintColor);

        set.Apply();
    }
    #endregion
}
