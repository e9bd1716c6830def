using Android.Views;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MeltaVo.Core.Code.Expenses.Common;
using MileFen.Droid.Source.Molecules.ListViews;
using AndroidX.RecyclerView.Widget;
using MileFen.Droid.Source.Molecules.UploadItems;
using Android.Widget;
using MileFen.Droid.Source.Atoms.Dividers;

namespace MeltaVo.Droid.Code.Expenses.ExpensesSubmit
{
  // **********************************************************************
  // Class ExpensesDetailAttachmentViewHolder.cs
  //
  // UI
  // **********************************************************************
  public class ExpensesDetailAttachmentViewHolder : ListViewViewHolder
  {
    // **********************************************************************
    // Constructor
    // **********************************************************************
    public ExpensesDetailAttachmentViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
    {
      
    }
  }
}
