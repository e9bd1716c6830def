/*
 * Two RecyclerView adapters and their view holders render the My Agreements lists, one row type
 * for external links and one for user documents. Each adapter inflates its row layout with a fresh
 * MvvmCross binding context for every holder and passes its commands into the holder's
 * constructor, so the commands must be assigned before rows are created. The holders turn taps
 * into those commands and pass the row's bound DataContext as the argument.
 */
using System.Threading.Tasks;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.MyAgreements.Common;
using MeltaVo.Droid.Code.MyAgreements.MyAgreementsOverview;

namespace MeltaVo.Droid.Code.MyAgreements.MyAgreementsOverview
{
    public class MyAgreementsExternalLinksAdapter : ListViewAdapter
    {
        /// <summary>
        /// Read only when a holder is created, so assigning it later does not reach holders that
        /// already exist.
        /// </summary>
        public IMvxAsyncCommand<ExternalLink> ItemClickCommand { get; set; }

        public MyAgreementsExternalLinksAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A new binding context per row lets each holder bind to its own item while sharing
            // the adapter's layout inflater.
            var bindingcontext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var viewToInflate = bindingcontext.BindingInflate(Resource.Layout.ListItemMyAgreementsExternalLink, parent, false);

            return new MyAgreementsExternalLinksViewHolder(viewToInflate, bindingcontext, ItemClickCommand);
        }
    }

    public class MyAgreementsExternalLinksViewHolder : ListViewViewHolder
    {
        private IMvxAsyncCommand<ExternalLink> _itemClicked;
        private NavigationalListItem _listItem;

        public MyAgreementsExternalLinksViewHolder(View view, IMvxAndroidBindingContext context, IMvxAsyncCommand<ExternalLink> onItemClicked)
            : base(view, context)
        {
            _listItem = view.FindViewById<NavigationalListItem>(Resource.Id.NavigationalListItem);
            _itemClicked = onItemClicked;

            // Subscribed here and removed in Dispose, so the view does not keep a handler pointing
            // at a disposed holder.
            _listItem.Click += OnItemViewClicked;
        }

        private void OnItemViewClicked(object sender, System.EventArgs e)
        {
            // Casts the bound item directly, so a DataContext that is not an ExternalLink throws,
            // while a null command simply drops the tap. The command's task is started but not
            // awaited.
            _itemClicked?.ExecuteAsync((ExternalLink)DataContext);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_listItem != null)
                {
                    _listItem.Click -= OnItemViewClicked;
                }
            }
            base.Dispose(disposing);
        }
    }

    public class MyAgreementsDocumentAdapter : ListViewAdapter
    {
        /// <summary>
        /// Public fields that are copied into each holder when it is created, so set them before
        /// the list is populated.
        /// </summary>
        public IMvxAsyncCommand<UserDocument> DownloadCommand;
        public IMvxAsyncCommand<UserDocument> ShareCommand;
        /// <summary>
        /// Null keeps the horizontal padding defined by the row layout.
        /// </summary>
        private float? _paddingLeftAndRight;

        public MyAgreementsDocumentAdapter(IMvxAndroidBindingContext bindingContext, float? paddingLeftAndRight)
            : base(bindingContext) 
        {
            _paddingLeftAndRight = paddingLeftAndRight;
        }

        public override global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(global::Android.Views.ViewGroup parent, int viewType)
        {
            var bindingcontext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var viewToInflate = bindingcontext.BindingInflate(Resource.Layout.ListItemMyAgreementsDocument, parent, false);

            return new MyAgreementDocumentViewHolder(viewToInflate, bindingcontext, DownloadCommand, ShareCommand, _paddingLeftAndRight);
        }
    }

    public class MyAgreementDocumentViewHolder : ListViewViewHolder
    {
        private MileFen.Droid.Source.Molecules.Containers.Container _containerRoot;
        private ImageButton _downloadImageButton;
        private ImageButton _shareImageButton;

        private float? _paddingLeftAndRight;

        private IMvxAsyncCommand<UserDocument> _downloadCommand;
        private IMvxAsyncCommand<UserDocument> _shareCommand;

        public MyAgreementDocumentViewHolder(View view, IMvxAndroidBindingContext context, IMvxAsyncCommand<UserDocument> downloadCommand, IMvxAsyncCommand<UserDocument> shareCommand, float? paddingLeftAndRight)
        : base(view, context)
        {
            _containerRoot = view.FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.MyAgreementsMainContainer);
            _downloadImageButton = view.FindViewById<ImageButton>(Resource.Id.DownloadImageButton);
            _shareImageButton = view.FindViewById<ImageButton>(Resource.Id.ShareImageButton);

            _paddingLeftAndRight = paddingLeftAndRight;
            _downloadCommand = downloadCommand;
            _shareCommand = shareCommand;

            SetStyling();
            SetBehaviour();
        }

        private void SetStyling()
        {
            // A supplied value replaces both side paddings of the row's root container.
            if (_paddingLeftAndRight.HasValue)
            {
                _containerRoot.PaddingLeft = (float)_paddingLeftAndRight.Value;
                _containerRoot.PaddingRight = (float)_paddingLeftAndRight.Value;
            }

            // This runs whether or not a padding was supplied, so the right edge is always pulled
            // in by the share button's padding. For example, padding 16 and button padding 8 give
            // a right padding of 8.
            _containerRoot.PaddingRight -= _shareImageButton.Padding;
        }

        private void SetBehaviour()
        {
            // Wrapping the handlers lets each button read DataContext at tap time, so a recycled
            // holder acts on the item it currently shows.
            _downloadImageButton.ClickCommand = new MvxAsyncCommand(OnImageButtonDownloadClicked);
            _shareImageButton.ClickCommand = new MvxAsyncCommand(OnImageButtonShareClicked);
        }

        private Task OnImageButtonDownloadClicked()
        {
            // The pattern match ignores the tap when no document is bound. The document command is
            // started but not awaited, and this wrapper completes at once.
            if (DataContext is UserDocument userDocument)
            {
                _downloadCommand?.ExecuteAsync(userDocument);
            }

            return Task.CompletedTask;
        }


        private Task OnImageButtonShareClicked()
        {
            if (DataContext is UserDocument userDocument)
            {
                // Same flow as download, but it passes the document to the share command.
                _shareCommand?.ExecuteAsync(userDocument);
            }

            return Task.CompletedTask;
        }
    }
}
