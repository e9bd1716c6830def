/*
 * Shows annual statements as rows in a RecyclerView, each with a download button and a share
 * button. The adapter builds a binding-aware holder for each row and hands it the two commands it
 * holds at that moment. On every bind it marks whether the row is the last one, so the bottom
 * padding follows the row's current position. A button tap reads the row's bound AnnualStatement
 * and passes it to the matching command.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Views;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MeltaVo.Core.Code.Finances.Common;
using Context = Android.Content.Context;


namespace MeltaVo.Droid.Code.Finance.FinanceTabs.AnnualStatements
{
    /// <summary>
    /// The commands are public fields that are read in OnCreateViewHolder, so they must be assigned
    /// before rows are created; holders created earlier keep whatever value the fields had then.
    /// </summary>
    public class AnnualStatementsAdapter : ListViewAdapter
    {
        public IMvxAsyncCommand<AnnualStatement> DownloadCommand;
        public IMvxAsyncCommand<AnnualStatement> ShareCommand;

        public AnnualStatementsAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            MvxAndroidBindingContext context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            View itemBindingView = context.BindingInflate(Resource.Layout.finance_annual_statements_cell_view, parent, false);
            // Id records the row layout resource on the holder.
            return new AnnualStatementsViewHolder(itemBindingView, context, DownloadCommand, ShareCommand) { Id = Resource.Layout.finance_annual_statements_cell_view };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            if (holder is AnnualStatementsViewHolder viewHolder)
            {
                // This is recomputed on every bind because holders are recycled. With ItemCount 5,
                // position 4 gets true and positions 0 to 3 get false, which clears padding left
                // over from an earlier use.
                viewHolder.IsLastItem = position == ItemCount - 1;
            }
        }
    }

    public class AnnualStatementsViewHolder : ListViewViewHolder
    {
        private Container _container;
        private ImageButton _downloadImageButton;
        private ImageButton _shareImageButton;
        private IMvxAsyncCommand<AnnualStatement> _downloadCommand;
        private IMvxAsyncCommand<AnnualStatement> _moreCommand;

        private bool _isLastItem;
        public bool IsLastItem
        {
            get => _isLastItem;
            set
            {
                _isLastItem = value;
                // The last row gets 20 units of bottom padding and every other row gets none. The
                // container is looked up in the constructor, so this setter depends on that
                // lookup.
                _container.PaddingBottom = value ? 20 : 0;
            }
        }
        public AnnualStatementsViewHolder(View view, IMvxAndroidBindingContext context, IMvxAsyncCommand<AnnualStatement> downloadCommand, IMvxAsyncCommand<AnnualStatement> moreCommand)
            : base(view, context)
        {
            _container = view.FindViewById<Container>(Resource.Id.annualStatementsContainer);
            _downloadImageButton = view.FindViewById<ImageButton>(Resource.Id.imageButtonDownload);
            _shareImageButton = view.FindViewById<ImageButton>(Resource.Id.imageButtonShare);
            _downloadCommand = downloadCommand;
            _moreCommand = moreCommand;

            SetBehaviour();
        }

        private void SetBehaviour()
        {
            // Each button gets its own parameterless command that resolves the statement only at
            // tap time, so one holder works for whatever item it is bound to now.
            _downloadImageButton.ClickCommand = new MvxAsyncCommand(OnImageButtonDownloadClicked);
            _shareImageButton.ClickCommand = new MvxAsyncCommand(OnImageButtonShareClicked);
        }

        private Task OnImageButtonDownloadClicked()
        {
            // If the holder has no AnnualStatement bound, or the command is null, the tap does
            // nothing.
            if (DataContext is AnnualStatement annualStatement)
            {
                _downloadCommand?.ExecuteAsync(annualStatement);
            }

            return Task.CompletedTask;
        }

        private Task OnImageButtonShareClicked()
        {
            if (DataContext is AnnualStatement annualStatement)
            {
                // The share button forwards to the command passed in as moreCommand, which the
                // adapter fills from ShareCommand.
                _moreCommand?.ExecuteAsync(annualStatement);
            }

            return Task.CompletedTask;
        }
    }
}
