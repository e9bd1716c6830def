/*
 * Builds and binds the attachment rows of the submit screen's list. Each row view is inflated from
 * the item layout through its own MvvmCross binding context and given the same four attachment
 * commands. The upload item's transition animations are switched off while a row is bound or
 * detached, and switched back on after binding. A reused row then shows its new attachment's state
 * at once, while later changes to that state still animate.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.UploadItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Expenses.Common;

namespace MeltaVo.Droid.Code.Expenses.ExpensesSubmit
{
    public class ExpensesSubmitAttachmentAdapter : ListViewAdapter
    {
        
        /// <summary>
        /// Each command takes the row's attachment as its parameter and is shared by all rows.
        /// </summary>
        private readonly IMvxAsyncCommand<ExpensesAttachment> _previewCommand;
        private readonly IMvxAsyncCommand<ExpensesAttachment> _retryCommand;
        private readonly IMvxAsyncCommand<ExpensesAttachment> _cancelCommand;
        private readonly IMvxAsyncCommand<ExpensesAttachment> _deleteCommand;

        public ExpensesSubmitAttachmentAdapter(
            IMvxAndroidBindingContext bindingContext,
            IMvxAsyncCommand<ExpensesAttachment> previewCommand,
            IMvxAsyncCommand<ExpensesAttachment> retryCommand,
            IMvxAsyncCommand<ExpensesAttachment> cancelCommand,
            IMvxAsyncCommand<ExpensesAttachment> deleteCommand) : base(bindingContext)
        {
            _previewCommand = previewCommand;
            _retryCommand = retryCommand;
            _cancelCommand = cancelCommand;
            _deleteCommand = deleteCommand;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Expects the holder type made in OnCreateViewHolder; animations stay off during the
            // base bind, so a recycled row's jump from the previous attachment's state is not
            // animated.
            var viewHolder = holder as ExpensesSubmitAttachmentViewHolder;
            viewHolder.UploadItemWithFeedback.EnableTransitionAnimations = false;
            base.OnBindViewHolder(holder, position);
            viewHolder.UploadItemWithFeedback.EnableTransitionAnimations = true;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets its own binding context, made from the parent's context and the
            // adapter's inflater holder, so bindings in the item layout belong to that row.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = bindingContext.BindingInflate(Resource.Layout.item_expenses_attachment, parent, false);

            return new ExpensesSubmitAttachmentViewHolder(view, bindingContext)
            {
                Id = Resource.Layout.item_expenses_attachment,
                DeleteCommand = _deleteCommand,
                RetryCommand = _retryCommand,
                CancelCommand = _cancelCommand,
                PreviewCommand = _previewCommand
            };
        }

        public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            // Uses a null check, so holders of other types skip the animation step and only take
            // the base detach.
            var viewHolder = holder as ExpensesSubmitAttachmentViewHolder;
            if (viewHolder != null)
            {
                viewHolder.UploadItemWithFeedback.EnableTransitionAnimations = false;
            }
            base.OnViewDetachedFromWindow(holder);
        }
    }
}
