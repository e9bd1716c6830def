/*
 * Binds a list of payment weeks to card rows and remembers which payments inside each week are
 * expanded, so that this state survives view recycling. Each dropdown change from a
 * PaymentWeekViewHolder updates mExpandedPaymentsDictionary and runs
 * ShowPayslipsDetailsForWeekCommand. Each bind reinitializes the card and replays the saved
 * expanded indices for its position. Replacing PaymentWeeks clears the saved state, and payslip
 * clicks are routed by week key to ShowPayslipsForWeekCommand.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.Commands;
using MeltaVo.Core.Model;
using MeltaVo.Droid.Source.Widgets;
using System.Linq;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Adapters.Payments
{
    public class PaymentWeeksRecyclerAdapter : RecyclerView.Adapter
    {
        readonly LayoutInflater mInflater;
        string mLastRefreshedMessage = string.Empty;
        List<PaymentWeek> mPaymenWeeks;

        // Keeps track of items to show the payment dropdowns of (Key: Adapter position, Value: indices of the expanded payments in that week)
        Dictionary<int, List<int>> mExpandedPaymentsDictionary;

        public PaymentWeeksRecyclerAdapter(Context context)
        {
            mInflater = LayoutInflater.From(context);
            mPaymenWeeks = new List<PaymentWeek>();
            mExpandedPaymentsDictionary = new Dictionary<int, List<int>>();
        }

        public List<PaymentWeek> PaymentWeeks
        {
            get => mPaymenWeeks;
            set
            {
                mPaymenWeeks = value;
                // Saved states are keyed by position, so they are dropped when the list is
                // replaced, before the rows redraw.
                mExpandedPaymentsDictionary.Clear();
                NotifyDataSetChanged();
            }
        }

        public string LastRefreshedMessage
        {
            get => mLastRefreshedMessage;
            set
            {
                mLastRefreshedMessage = value;
                // Only row 0 shows the refresh text, so only that row is rebound, and only when a
                // row exists.
                if (ItemCount > 0)
                {
                    NotifyItemChanged(0);
                }
            }
        }

        public IMvxCommand ShowPayslipsForWeekCommand { get; set; }

        public IMvxCommand ShowPayslipsDetailsForWeekCommand { get; set; }

        public override int ItemCount => PaymentWeeks?.Count ?? 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = mInflater.Inflate(Resource.Layout.item_payment_week_card, parent, false);

            return new PaymentWeekViewHolder(view, OnPayslipForWeekButtonClicked, OnSinglePaymentStateChanged);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var week = PaymentWeeks[position];
            var weekHolder = holder as PaymentWeekViewHolder;

            if (week != null && weekHolder != null)
            {
                weekHolder.RefreshTimeTextView.Text = LastRefreshedMessage;
                weekHolder.RefreshTimeLayout.Visibility = position == 0 ? ViewStates.Visible : ViewStates.Gone;

                weekHolder.Key = week.Key;
                weekHolder.PaymentWeekCard.PaymentWeek = week;
                // Called before the saved states are applied, so the per-payment expand and
                // collapse calls below come last.
                weekHolder.PaymentWeekCard.ReInitializePaymentExpandedStates();

                EnsureDropdownStatesForPaymentWeek(position, week, weekHolder.PaymentWeekCard);
            }
        }

        void EnsureDropdownStatesForPaymentWeek(int adapterPosition, PaymentWeek week, PaymentWeekCardWidgetView card)
        {
            // Every payment is explicitly expanded or collapsed, and a position with no saved list
            // collapses all of them. Example: a saved list of [2] with three payments collapses 0
            // and 1 and expands 2.
            if (week.Payments.Count > 0)
            {
                var expandedItems = GetItemsToExpand(adapterPosition);

                for (int i = 0; i < week.Payments.Count; i++)
                {
                    var expand = expandedItems.Contains(i);

                    if (expand)
                    {
                        card.ExpandPayment(i, false);
                    }
                    else
                    {
                        card.CollapsePayment(i, false);
                    }
                }
            }
        }

        void OnPayslipForWeekButtonClicked(string key)
        {
            // Takes the first week whose Key matches; if there is no match or no command, nothing
            // runs.
            var week = PaymentWeeks.FirstOrDefault(x => x.Key == (key));

            if (week != null && ShowPayslipsForWeekCommand != null)
            {
                if (ShowPayslipsForWeekCommand.CanExecute(week))
                {
                    ShowPayslipsForWeekCommand.Execute(week);
                }
            }
        }

        void OnSinglePaymentStateChanged(PaymentWeekDropdownChangeInfo info)
        {
            // A stored list is edited in place; for a new position a fresh list is created and
            // added below.
            var expanededItemsList = mExpandedPaymentsDictionary.ContainsKey(info.Position) ?
                                    mExpandedPaymentsDictionary[info.Position] : new List<int>();

            // If item exists, remove it
            if (expanededItemsList.Contains(info.PaymentIndex))
            {
                // Removing first and then adding only on expand keeps each index at most once:
                // with [0, 2], expanding 1 gives [0, 2, 1], and then collapsing 0 gives [2, 1].
                expanededItemsList.Remove(info.PaymentIndex);
            }

            // We only want to try to add the item in case it's an expand change
            if (info.IsExpand && !expanededItemsList.Contains(info.PaymentIndex))
            {
                expanededItemsList.Add(info.PaymentIndex);
            }

            if (mExpandedPaymentsDictionary.ContainsKey(info.Position))
            {
                mExpandedPaymentsDictionary[info.Position] = expanededItemsList;
            }
            else
            {
                mExpandedPaymentsDictionary.Add(info.Position, expanededItemsList);
            }

            // The entry for info.Position was just stored, so this yields info.Position itself,
            // which is then used to index the week list.
            var itemKey = mExpandedPaymentsDictionary.Where(pair => pair.Key == info.Position).Select(pair => pair.Key).FirstOrDefault();
            var paymentWeek = mPaymenWeeks?[itemKey];
            // Passes the week number text and whether this change was a collapse.
            var tuple = new Tuple<string, bool>(paymentWeek?.Week.ToString(), info.IsCollapse);

            ShowPayslipsDetailsForWeekCommand.Execute(tuple);
        }

        List<int> GetItemsToExpand(int position)
        {
            // An unknown position gets a new empty list that is not stored.
            return mExpandedPaymentsDictionary.ContainsKey(position) ? mExpandedPaymentsDictionary[position] : new List<int>();
        }
    }
}
