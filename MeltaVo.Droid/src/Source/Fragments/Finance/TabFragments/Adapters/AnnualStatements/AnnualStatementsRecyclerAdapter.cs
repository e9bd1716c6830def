/*
 * Feeds a list of annual statements into rows built by AnnualStatementViewHolder and turns their
 * preview and share clicks into the download, share and analytics commands. A click finds the
 * statement by document id, passes its index to SetDownloadingPosition and then runs the command.
 * Binding compares DownloadingPosition with each row to show a loading state and to enable or
 * disable the buttons, and only row 0 shows the last-refreshed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.Commands;
using MeltaVo.Core.Model;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Adapters.AnnualStatements
{
	public class AnnualStatementsRecyclerAdapter : DocumentDownloadingRecyclerAdapter
	{
		LayoutInflater mLayoutInflater;
		List<AnnualStatement> mAnnualStatements;

		public IMvxCommand ShareAnnualStatementAnalyticsCommand { get; set; }

		public AnnualStatementsRecyclerAdapter(Context context)
		{
			mLayoutInflater = LayoutInflater.From(context);
			mAnnualStatements = new List<AnnualStatement>();
		}

		public List<AnnualStatement> AnnualStatements
		{
			get => mAnnualStatements;
			set
			{
				mAnnualStatements = value;
				// Assigning a new list redraws every row; changing the returned list in place does
				// not notify anything.
				NotifyDataSetChanged();
			}
		}

		string mLastRefreshedMessage = string.Empty;

		public string LastRefreshedMessage
		{
			get => mLastRefreshedMessage;
			set
			{
				mLastRefreshedMessage = value;
				// Only row 0 displays this text, so only that row is rebound; with no statements
				// nothing is notified.
				if (AdapterItemCount > 0)
				{
					NotifyItemChanged(0);
				}
			}
		}

		public override int AdapterItemCount => AnnualStatements?.Count ?? 0;

		void OnOpenStatementButtonClicked(long documentId)
		{
			var statement = AnnualStatements.FirstOrDefault(x => x.DocumentId == documentId);
			// An id with no matching statement skips the whole block, so neither the downloading
			// position nor any command is touched.
			if (statement != null)
			{
				var position = AnnualStatements.FindIndex(x => x.DocumentId == documentId);
				SetDownloadingPosition(position);
				if (DownloadCommand != null)
				{
					if (DownloadCommand.CanExecute(statement))
					{
						DownloadCommand.Execute(statement);
					}
				}
			}
		}

		void OnShareStatementButtonClicked(long documentId)
		{
			var statement = AnnualStatements.FirstOrDefault(x => x.DocumentId == documentId);

			if (statement != null)
			{
				var position = AnnualStatements.FindIndex(x => x.DocumentId == documentId);
				SetDownloadingPosition(position);

				if (ShareDocumentCommand != null)
				{
					if (ShareDocumentCommand.CanExecute(statement))
					{
						ShareDocumentCommand.Execute(statement);
					}
				}

				// Runs with the fiscal year text whether or not the share command exists or can
				// execute.
				ShareAnnualStatementAnalyticsCommand?.Execute(statement.FiscalYear.ToString());
			}
		}

		public override RecyclerView.ViewHolder GetViewHolder(View view)
		{
			// Wraps an already inflated view with the same click callbacks that
			// OnCreateItemViewHolder uses.
			return new AnnualStatementViewHolder(view, OnOpenStatementButtonClicked, OnShareStatementButtonClicked);
		}

		public override RecyclerView.ViewHolder OnCreateItemViewHolder(ViewGroup parent)
		{
			var view = mLayoutInflater.Inflate(Resource.Layout.item_annual_statement, parent, false);
			return new AnnualStatementViewHolder(view, OnOpenStatementButtonClicked, OnShareStatementButtonClicked);
		}

		public override void OnBindItemViewHolder(RecyclerView.ViewHolder viewHolder, int position)
		{
			// Ignores positions past the end of the list, for example position 3 when only 3
			// statements remain.
			if(position >= AnnualStatements.Count)
			{
				return;
			}

			var statement = AnnualStatements[position];
			var typedHolder = viewHolder as AnnualStatementViewHolder;

			if (statement != null && typedHolder != null)
			{
				typedHolder.TitleTextView.Text = statement.HeaderText;
				typedHolder.RefreshTimeTextView.Text = LastRefreshedMessage;
				typedHolder.DocumentId = statement.DocumentId;
				typedHolder.RefreshTimeLayout.Visibility = position == 0 ? ViewStates.Visible : ViewStates.Gone;
				// Example: with DownloadingPosition 2, row 2 shows the loading indicator and every
				// row's buttons are disabled; with a negative value no row loads and all buttons
				// are enabled.
				var isDownloading = DownloadingPosition == position;
				var clickEnabled = DownloadingPosition < 0;

				typedHolder.EnsureLoadingState(isDownloading);
				typedHolder.EnsureClickableState(clickEnabled);
				typedHolder.Item = statement;
			}
		}

		public override long GenerateHeaderIdForPosition(int position)
		{
			// Every row reports header id 0, and no header view holder is created or bound.
			return 0;
		}

		public override RecyclerView.ViewHolder OnCreateHeaderViewHolder(ViewGroup parent)
		{
			return null;
		}

		public override void OnBindHeaderViewHolder(RecyclerView.ViewHolder viewHolder, int position)
		{
		}
	}
}
