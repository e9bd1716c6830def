/*
 * Shows the date selection tab from lbv_date_selection_page and wires the date picker in code. The
 * picker's confirm and close buttons take their texts from the view model, ShowDateError switches
 * the picker's content state, and LoaderTaskNotCompleted forwards the state of LoaderTask to the
 * host's blocking loader. Whether the date is in error is decided by the view model; this fragment
 * only shows it.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.DatePickers;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.LBV.Tabs;

/// <summary>
/// The start date of the tax credit: a date picker that shows its error while the chosen date is
/// in the past, and continue, which saves the date under the tab bar's loader.
/// </summary>
[Register("meltavo.droid.code.onboarding.online.adminflow.lbv.tabs.LBVDateSelectionFragment")]
[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof(LBVTabBarViewModel))]
public class LBVDateSelectionFragment : BaseTabFragment<LBVDateSelectionSubViewModel>
{
    private DatePicker _datePicker;
    private bool _showDateError;
    private bool _loaderTaskNotCompleted;

    public bool ShowDateError
    {
        get => _showDateError;
        set
        {
            _showDateError = value;
            // True gives the Error state and false gives the Default state, so clearing the flag
            // also clears the picker's error look.
            _datePicker.ContentState = value ? DatePickerContentState.Error : DatePickerContentState.Default;
        }
    }

    public bool LoaderTaskNotCompleted
    {
        get => _loaderTaskNotCompleted;
        set
        {
            _loaderTaskNotCompleted = value;
            (Activity as LBVTabBarActivity)?.BlockingLoaderPresenter?.Request(value, "LBVDateSelectionLoaderTask");
        }
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        this.EnsureBindingContextIsSet();

        var rootView = this.BindingInflate(Resource.Layout.lbv_date_selection_page, null);
        // This lookup must come before Apply, because ShowDateError's setter writes to _datePicker
        // and would hit a null reference if a value arrived first.
        _datePicker = rootView.FindViewById<DatePicker>(Resource.Id.lbv_date_selection_date_picker);

        var set = this.CreateBindingSet<LBVDateSelectionFragment, LBVDateSelectionSubViewModel>();
        set.Bind(_datePicker.ButtonConfirm).For(v => v.Text).To(vm => vm.DateTimeDialogConfirmButtonText);
        set.Bind(_datePicker.ButtonClose).For(v => v.Text).To(vm => vm.DateTimeDialogCloseButtonText);
        set.Bind(this).For(v => v.ShowDateError).To(vm => vm.ShowDateError);
        set.Bind(this).For(v => v.LoaderTaskNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);
        set.Apply();

        return rootView;
    }
}
