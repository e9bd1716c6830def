using Android.Views;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Drawing.Images;
using MeltaVo.Core.Code.Expenses.Common;
using MileFen.Droid.Source.Molecules.ListViews;
using AndroidX.RecyclerView.Widget;
using MileFen.Droid.Source.Molecules.UploadItems;
using MileFen.Droid.Source.Atoms.ProgressIndicators;
using Android.Widget;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Atoms.ContentLoaders;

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
