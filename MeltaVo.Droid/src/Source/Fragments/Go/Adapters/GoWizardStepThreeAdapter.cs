/*
 * Feeds a RecyclerView for the third wizard step. Position 0 is a header showing the view model's
 * title and subtitle, and every later position is a job option row. Item rows get the view model
 * when they are created and are told their job index when bound, as the adapter position minus
 * one. Assigning a view model redraws the whole list.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.SubViewModels.GoJob.Wizard;
using MeltaVo.Droid.Source.Fragments.Go.ViewHolders;

namespace MeltaVo.Droid.Source.Fragments.Go.Adapters
{
    public class GoWizardStepThreeAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type codes returned by GetItemViewType and checked in OnCreateViewHolder; only
        /// position 0 maps to the header code.
        /// </summary>
        private const int typeHeader = 0;
        private const int typeItem = 1;

        private GoWizardStepThreeSubViewModel _viewModel;

        public GoWizardStepThreeAdapter(GoWizardStepThreeSubViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == typeHeader)
            {
                View atomHeader = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.atom_go_wizard_step_header, parent, false);
                return new GoWizardStepHeaderViewHolder(atomHeader);
            }

            View atomJobListitem = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.atom_go_wizard_step_three_item, parent, false);
            // Item holders receive the view model itself so they can read their job option through
            // the index set during binding.
            return new GoWizardStepThreeItemViewHolder(atomJobListitem, ViewModel);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Holders are matched by exact runtime type, so a holder of any other type is left
            // unbound.
            if (holder.GetType() == typeof(GoWizardStepHeaderViewHolder))
            {
                GoWizardStepHeaderViewHolder goWizardStepHeader = holder as GoWizardStepHeaderViewHolder;
                goWizardStepHeader.TextViewTitle.Text = ViewModel.TitleText;
                goWizardStepHeader.TextViewSubtitle.Text = ViewModel.SubTitleText;
            }
            else if (holder.GetType() == typeof(GoWizardStepThreeItemViewHolder))
            {
                GoWizardStepThreeItemViewHolder goWizardStepThreeItemViewHolder = holder as GoWizardStepThreeItemViewHolder;
                goWizardStepThreeItemViewHolder.SetJobOptionIndex(position - 1); // we subtract 1 because we have a Header item

            }
        }

        public override int ItemCount
        {
            // With three JobItems the count is 4: the header at 0 and jobs at positions 1 to 3,
            // which binding maps back to indices 0 to 2.
            get { return ViewModel.JobItems.Count + 1; } // we add 1 for a Header item
        }

        public override int GetItemViewType(int position)
        {
            return position == 0 ? typeHeader : typeItem;
        }

        public GoWizardStepThreeSubViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                // Every assignment, including the one in the constructor, forces a full rebind of
                // all rows rather than per-item updates.
                NotifyDataSetChanged();
            }
        }

        }
    }
