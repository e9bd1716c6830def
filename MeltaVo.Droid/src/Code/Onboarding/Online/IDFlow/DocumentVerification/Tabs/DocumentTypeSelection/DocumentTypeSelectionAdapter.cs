/*
 * Creates list rows for document type choices. Each row is inflated from
 * document_type_selection_item with its own binding context and receives the adapter's click
 * command.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Onboarding.Online.Common;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs.DocumentTypeSelection
{
    public class DocumentTypeSelectionAdapter : ListViewAdapter
    {
        #region Properties

        /// <summary>
        /// Read when each row is created, so it must be set before rows are built; existing holders
        /// keep the command they were given.
        /// </summary>
        public IMvxAsyncCommand<IdentificationDocumentTypeState> IdentificationDocumentTypeClickCommand;

        #endregion

        #region Constructors

        public DocumentTypeSelectionAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        #endregion

        #region Overrides

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets a new binding context that reuses the adapter's layout inflater
            // holder, so the row's bindings follow that row's own data context.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var itemView = bindingContext.BindingInflate(Resource.Layout.document_type_selection_item, parent, false);

            // The layout resource is also used as the holder's Id.
            return new DocumentTypeSelectionViewHolder(itemView, bindingContext, IdentificationDocumentTypeClickCommand) { Id = Resource.Layout.document_type_selection_item };
        }

        #endregion
    }
}
