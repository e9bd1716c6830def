/*
 * Sets up a week selection screen made of a header, a radio group and a bottom-sheet button, all
 * bound to ExpensesWeekSelectionViewModel. OnCreate inflates the layout, stores the header, bottom
 * sheet and radio group in fields, and styles the group. It then calls SetDataBinding, which needs
 * those fields already filled. The binding set links the close button, the confirm button's text,
 * disabled state and click command, and a blocking loader to the view model.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using AndroidX.ViewPager.Widget;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Molecules.BottomSheets.SingleTextButtonBottomSheets;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.RadioGroups;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Expenses.ExpensesWeekSelection;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Expenses.ExpensesWeekSelection
{
  // **********************************************************************
  // Class ExpensesWeekSelectionActivity.cs
  //
  // UI
  // **********************************************************************
  [Activity(Label = "ExpensesWeekSelectionActivity", WindowSoftInputMode = SoftInput.AdjustNothing | SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
  public class ExpensesWeekSelectionActivity : BaseActivity<ExpensesWeekSelectionViewModel>
  {
    // **********************************************************************
    // Private properties
    // **********************************************************************
    private Header _header;
    private BottomSheetSingleTextButton _bottomSheet;
    private RadioGroup _radioGroup;

    // **********************************************************************
    // Lifecycle
    // **********************************************************************
    protected override void OnCreate(Android.OS.Bundle bundle)
    {
      base.OnCreate(bundle);
      SetContentView(Resource.Layout.screen_expenses_week_selection);

      _header = FindViewById<Header>(Resource.Id.screenOvertimesWeekSelectionheader);
      _bottomSheet = FindViewById<BottomSheetSingleTextButton>(Resource.Id.screenOvertimesWeekSelectionBottomSheet);
      _radioGroup = FindViewById<RadioGroup>(Resource.Id.screenOvertimesWeekSelectionRadioGroup);
      _radioGroup.IsDeselectable = false;
      _radioGroup.ShowDivider = true;
      // Padding is cleared before PaddingLeft and PaddingRight are written, so the 20 side values
      // come last and are not overwritten by it.
      _radioGroup.Padding = 0;
      _radioGroup.PaddingLeft = 20;
      _radioGroup.PaddingRight = 20;

      // SetDataBinding reads the three fields, so it has to run after they are found above.
      SetDataBinding();
    }

    // **********************************************************************
    // Private methods
    // **********************************************************************
    private void SetDataBinding()
    {
      var set = this.CreateBindingSet<ExpensesWeekSelectionActivity, ExpensesWeekSelectionViewModel>();

      set.Bind(_header.NavigationLeftImageButton).For("Click").To(vm => vm.ClosePageCommand);
      set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceClose);

      set.Bind(_bottomSheet.LeftTextButton).For(x => x.Text).To(vm => vm.SelectWeekButtonText);
      // The button's label, disabled state and click command all come from the view model, so
      // enabling it is decided by IsSelectWeekButtonDisabled alone.
      set.Bind(_bottomSheet.LeftTextButton).For(v => v.IsDisabled).To(vm => vm.IsSelectWeekButtonDisabled);
      set.Bind(_bottomSheet.LeftTextButton).For(x => x.ClickCommand).To(vm => vm.SelectWeekCommand);

      // The loader is created only as a binding target, and its Active flag follows
      // ShowBlockingLoader.
      set.Bind(new BlockingLoader(this)).For(p => p.Active).To(vm => vm.ShowBlockingLoader);

      // None of these bindings act until Apply is called.
      set.Apply();
    }
  }
}
