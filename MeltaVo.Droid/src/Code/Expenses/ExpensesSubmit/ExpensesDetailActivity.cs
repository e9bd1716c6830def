/*
 * Shows one expense's details read-only: the layout is inflated, the employee number and amount
 * fields are disabled, and the attachment list gets an ExpensesDetailAttachmentAdapter that
 * inflates its rows with MvvmCross bindings. The header's back button and its icon are then bound
 * to ExpensesDetailViewModel through a binding set that takes effect only when Apply runs.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Views;
using MvvmCross.Binding.Attributes;
using MvvmCross.Navigation;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.UploadItems;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Expenses.ExpensesDetail;
using MileFen.Core.Enums;
using MvvmCross.Platforms.Android.Core;
using MeltaVo.Core.Code.Expenses.Common;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Expenses.ExpensesSubmit
{
  // **********************************************************************
  // Class ExpensesDetailActivity.cs
  //
  // UI
  // **********************************************************************
  [Activity(Label = "ExpensesDetailActivity")]
  public class ExpensesDetailActivity : BaseActivity<ExpensesDetailViewModel>
  {
    // **********************************************************************
    // Lifecycle
    // **********************************************************************
    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);
      SetContentView(Resource.Layout.screen_expenses_detail);

      Header header = FindViewById<Header>(Resource.Id.screenExpensesDetailheader);
      InputField employeeIdInputField = FindViewById<InputField>(Resource.Id.screenExpensesDetailEmployeeNumberInputField);
      FinanceInputField amountInputField = FindViewById<FinanceInputField>(Resource.Id.screenExpensesDetailAmountInputField);
      ListView listView = FindViewById<ListView>(Resource.Id.screenExpensesDetailDetail);

      // Both fields only display values here, and disabling them keeps the user from editing them.
      employeeIdInputField.InteractionState = InputFieldInteractionState.Disabled;
      amountInputField.InteractionState = InputFieldInteractionState.Disabled;
      // The empty placeholder, load-more paging and pull-to-refresh are all turned off, so the
      // list shows only the rows it is given.
      listView.EnableEmptyView = false;
      listView.EnableLoadMore = false;
      listView.EnablePullToRefresh = false;

      // When the adapter creates each row, it reads the layout inflater holder from this binding
      // context.
      var adapter = new ExpensesDetailAttachmentAdapter(BindingContext as IMvxAndroidBindingContext);
      listView.Adapter = adapter;

      //Databinding
      var set = this.CreateBindingSet<ExpensesDetailActivity, ExpensesDetailViewModel>();

      // The "Click" target binds a tap on the header's left button to BackCommand, and the
      // button's icon comes from ImageResourceBack.
      set.Bind(header.NavigationLeftImageButton).For("Click").To(vm => vm.BackCommand);
      set.Bind(header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);

      // Nothing bound above is linked to the view model until Apply runs, so this call has to stay
      // after the last Bind call.
      set.Apply();
    }
  }
}
