/*
 * Feeds a RecyclerView for the second wizard step: a header row at position 0 showing TitleText
 * and BodyText, then one selectable row per job option. Each bind wraps an option in a fresh
 * GoSelectValue and gives it to an item view holder. When that holder reports a toggle through
 * OnJobtypeClicked, the selected state is copied back onto the options list by Code, and the
 * injected command runs with the new state. Assigning JobOptions replaces the list and forces a
 * full rebind.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.SubViewModels.GoJob.Wizard;
using MeltaVo.Droid.Source.Fragments.Go.ViewHolders;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Fragments.Go.Adapters
{
    public class GoWizardStepTwoAdapter : RecyclerView.Adapter
    {
        private const int typeHeader = 0;
        private const int typeItem = 1;
        private LayoutInflater _inflater;
        private List<GoJobOption> _jobOptions;
        private Context _context;
        private IMvxAsyncCommand _itemSelectedCommand;

        public List<GoJobOption> JobOptions 
        { 
            get => _jobOptions; 
            set
            {
                _jobOptions = value;
                NotifyDataSetChanged();
            }
        }
        public string TitleText { get; set; }
        public string BodyText { get; set; }

        public GoWizardStepTwoAdapter(Context context, IMvxAsyncCommand itemSelectedCommand)
        {
            _inflater = LayoutInflater.From(context);
            _context = context;
            _itemSelectedCommand = itemSelectedCommand;
        }

        /// <summary>
        /// One extra slot holds the header. With 3 options the count is 4, and with no list the
        /// header still shows on its own.
        /// </summary>
        public override int ItemCount => _jobOptions == null ? 1 : _jobOptions.Count + 1;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == typeHeader)
            {
                View v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.go_wizard_step_header_item_view, parent, false);
                return new GoWizardStepHeaderViewHolder(v);
            }
            View view = _inflater.Inflate(Resource.Layout.go_wizard_step_two_selectable_item_view, parent, false);
            return new GoWizardStepTwoItemViewHolder(view, _context, OnJobtypeClicked);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The branch is chosen by the holder's exact runtime type, which follows the view type
            // picked in GetItemViewType.
            if (holder.GetType() == typeof(GoWizardStepHeaderViewHolder))
            {
                var viewholder = holder as GoWizardStepHeaderViewHolder;
                viewholder.TextViewTitle.Text = TitleText;
                viewholder.TextViewSubtitle.Text = BodyText;
            }
            else
            {
                var viewholder = holder as GoWizardStepTwoItemViewHolder;
                // Positions are shifted by the header, so position 1 binds JobOptions[0].
                GoJobOption jobItem = JobOptions[position - 1];
                // A new GoSelectValue is built on every bind, so a holder's toggles reach the list
                // only through OnJobtypeClicked.
                GoSelectValue model = new GoSelectValue(jobItem.Code, jobItem.Description, jobItem.Subtitle) { Selected = jobItem.Selected };
                viewholder.Item = model;
            }
        }

        void OnJobtypeClicked(GoSelectValue goSelectValue)
        {
            // Every option whose Code matches gets the toggled state. The command then receives
            // only the boolean, not which option changed.
            foreach (var job in JobOptions)
            {
                if (job.Code.Equals(goSelectValue.Code))
                {
                    ((GoSelectValue)job).Selected = goSelectValue.Selected;
                }
            }
            _itemSelectedCommand.ExecuteAsync(goSelectValue.Selected);
        }

        public override int GetItemViewType(int position)
        {
            if (position == 0)
            {
                return typeHeader;
            }
            else
            {
                return typeItem;
            }
        }
    }
}
