/*
 * Base class for recycler adapters that mark one row as downloading. The marked index is kept in
 * DownloadingPosition, where -1 means no row is marked. Each change raises
 * OnDownloadingPositionChanged and then redraws the whole list. Subclasses set the position from
 * their click handlers, and callers clear it through RemoveDownloadingState.
 */
using MvvmCross.Commands;
using MeltaVo.Droid.Source.Controls.DynamicRecycler;
using System;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Adapters
{
    public abstract class DocumentDownloadingRecyclerAdapter : DynamicRecyclerViewAdapter
    {
        protected DocumentDownloadingRecyclerAdapter() : base()
        {
            // -1 is the same "nothing downloading" value that RemoveDownloadingState passes back
            // in.
            DownloadingPosition = -1;
        }

        protected void SetDownloadingPosition(int position)
        {
            DownloadingPosition = position;
            RaiseDownloadPositionChanged(position);
            // The whole list is redrawn rather than one item because other rows can depend on the
            // position too: PayslipsRecyclerAdapter disables every row's buttons while any row is
            // marked.
            NotifyDataSetChanged();
        }


        protected void RaiseDownloadPositionChanged(int position)
        {
            OnDownloadingPositionChanged?.Invoke(this, new DocumentDownloadingPositionChangedEventArgs(position));

        }

        public void RemoveDownloadingState()
        {
            SetDownloadingPosition(-1);
        }

        public event EventHandler<DocumentDownloadingPositionChangedEventArgs> OnDownloadingPositionChanged;

        public IMvxCommand DownloadCommand { get; set; }

        public IMvxCommand ShareDocumentCommand { get; set; }

        public int DownloadingPosition { get; protected set; }
    }

    public class DocumentDownloadingPositionChangedEventArgs : EventArgs
    {
        public DocumentDownloadingPositionChangedEventArgs(int position)
        {
            DownloadingPosition = position;
        }

        public int DownloadingPosition { get; private set; }
    }
}
