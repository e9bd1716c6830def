/*
 * Holds one attachment row of the expense submit list and turns taps on its upload item into calls
 * on the owner's commands. The constructor finds the upload item in the row view and gives it four
 * parameterless commands. Each of these reads the row's current DataContext and, when it is an
 * ExpensesAttachment, passes it to the matching public command field. Whoever creates the holder
 * must assign those fields, otherwise the taps do nothing.
 */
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
  // Class ExpensesSubmitAttachmentViewHolder.cs
  //
  // UI
  // **********************************************************************
  public class ExpensesSubmitAttachmentViewHolder : ListViewViewHolder
  {
    // **********************************************************************
    // Public properties
    // **********************************************************************
    public IMvxAsyncCommand<ExpensesAttachment> DeleteCommand;
    public IMvxAsyncCommand<ExpensesAttachment> RetryCommand;
    public IMvxAsyncCommand<ExpensesAttachment> CancelCommand;
    public IMvxAsyncCommand<ExpensesAttachment> PreviewCommand;
    public UploadItemWithFeedback UploadItemWithFeedback { get; set; }

    // **********************************************************************
    // Constructor
    // **********************************************************************
    public ExpensesSubmitAttachmentViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
    {
      UploadItemWithFeedback = view.FindViewById<UploadItemWithFeedback>(Resource.Id.attachmentItem);

      // When the layout has no view with this id, UploadItemWithFeedback stays null and no
      // commands are attached.
      if(UploadItemWithFeedback != null)
      {
        UploadItemWithFeedback.DeleteCommand = new MvxCommand(OnDelete);
        UploadItemWithFeedback.RetryCommand = new MvxCommand(OnRetry);
        UploadItemWithFeedback.CancelCommand = new MvxCommand(OnCancel);
        UploadItemWithFeedback.PreviewCommand = new MvxCommand(OnPreview);
      }
    }

    // **********************************************************************
    // Private methods
    // **********************************************************************
    private void OnDelete()
    {
      // DataContext is read at tap time, not in the constructor, so a recycled holder passes the
      // item it is bound to at that moment; a null or other type is ignored.
      if (DataContext is ExpensesAttachment item)
      {
        // Execute returns without awaiting the async command, and a null DeleteCommand makes the
        // tap a no-op.
        DeleteCommand?.Execute(item);
      }
    }
    
    private void OnRetry()
    {
      if (DataContext is ExpensesAttachment item)
      {
        RetryCommand?.Execute(item);
      }
    }

    private void OnCancel()
    {
      if (DataContext is ExpensesAttachment item)
      {
        CancelCommand?.Execute(item);
      }
    }

    private void OnPreview()
    {
      if (DataContext is ExpensesAttachment item)
      {
        PreviewCommand?.Execute(item);
      }
    }
  }
}
