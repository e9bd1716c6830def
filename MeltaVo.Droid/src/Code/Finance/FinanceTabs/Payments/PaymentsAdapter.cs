/*
 * Shows payments as expandable rows in a RecyclerView. The adapter builds a holder for each row
 * and marks the first row so that it gets top padding. Each holder finds its panel and title in
 * the inflated layout and creates six text fields in code. Once a data context exists, it builds
 * the panel's content, binds everything to the Payment and then applies styling, in that order.
 * When the panel is expanded or collapsed, the holder sends the new state together with its
 * Payment to the shared command, and it detaches that handler when disposed.
 */
using System;
using System.Drawing;
using System.Linq.Expressions;
using Android.Content;
using Android.Views;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ExpansionPanels;
using MileFen.Droid.Source.Molecules.ListViews;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MeltaVo.Core.Code.Finances.Common;

namespace MeltaVo.Droid.Code.Finance.FinanceTabs.Payments
{
    public class PaymentsAdapter : ListViewAdapter
    {
        /// <summary>
        /// Item1 is the panel's expanded state after the change, and Item2 is the payment in that
        /// row. The field is read when each holder is created, so it must be set before rows are
        /// created.
        /// </summary>
        public IMvxAsyncCommand<Tuple<bool, Payment>> ExpansionChangedCommand;

        public PaymentsAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            MvxAndroidBindingContext context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            View itemBindingView = context.BindingInflate(Resource.Layout.finance_payments_cell_view, parent, false);
            return new PaymentsViewHolder(itemBindingView, context, ExpansionChangedCommand) { Id = Resource.Layout.finance_payments_cell_view };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            if (holder is PaymentsViewHolder viewHolder)
            {
                // This is set on every bind so that a recycled holder loses the top padding it had
                // at position 0.
                viewHolder.IsFirstItem = position == 0;
            }
        }
    }

    public class PaymentsViewHolder : ListViewViewHolder
    {
        private readonly IMvxAsyncCommand<Tuple<bool, Payment>> _expansionChanged;

        private readonly ExpansionPanel _expansionPanel;
        private Context _context;
        private Container _container;
        private BodySTextField _paymentOfferedTitle;
        private BodySTextField _beneficiaryTitleText;
        private BodyMTextField _beneficiaryBodyText;
        private BodySTextField _bankNumberTitleText;
        private BodyMTextField _bankNumberBodyText;
        private BodySTextField _descriptionTitleText;
        private BodyMTextField _descriptionBodyText;
        private bool _isFirstItem;
        public bool IsFirstItem
        {
            get => _isFirstItem;
            set
            {
                _isFirstItem = value;
                // The first row gets 20 units of top padding and every other row gets none.
                _container.PaddingTop = _isFirstItem ? 20 : 0;
            }
        }

        public PaymentsViewHolder(View view, IMvxAndroidBindingContext context, IMvxAsyncCommand<Tuple<bool, Payment>> expansionChanged)
            : base(view, context)
        {
            _context = view.Context;

            _container = view.FindViewById<Container>(Resource.Id.paymentsViewContainer);
            _expansionPanel = view.FindViewById<ExpansionPanel>(Resource.Id.paymentsExpansionPanel);
            _paymentOfferedTitle = view.FindViewById<BodySTextField>(Resource.Id.paymentOfferedTitle);
            // These six fields are not in the layout. They are created here and placed into the
            // panel later by SetExpansionPanelContent.
            _beneficiaryTitleText = new BodySTextField(_context);
            _beneficiaryBodyText = new BodyMTextField(_context);
            _bankNumberTitleText = new BodySTextField(_context);
            _bankNumberBodyText = new BodyMTextField(_context);
            _descriptionTitleText = new BodySTextField(_context);
            _descriptionBodyText = new BodyMTextField(_context);

            // The three steps wait until a data context exists and run in this order. Bindings
            // need the content views to exist first. Styling runs last, so the tint it gives the
            // title fields replaces the value the bindings have just applied.
            this.DelayBind(() =>
            {
                SetExpansionPanelContent();
                SetBindings();
                SetStyling();
            });

            _expansionChanged = expansionChanged;

            // Removing the handler before adding it keeps OnExpansionChanged attached at most
            // once.
            _expansionPanel.ExpansionChanged -= OnExpansionChanged;
            _expansionPanel.ExpansionChanged += OnExpansionChanged;
        }

        private void SetExpansionPanelContent()
        {
            // The outer container stacks three label-and-value groups: beneficiary, bank number
            // and description.
            Container firstContainer = new Container(_context)
            {
                Padding = 0
            };
            // Only the first group has top padding (20 units), which separates the details from
            // the panel header. Within each group, Spacing 5 separates the label from its value.
            Container secondContainer = new Container(_context)
            {
                PaddingTop = 20,
                PaddingBottom = 0,
                PaddingLeft = 0,
                PaddingRight = 0,
                Spacing = 5
            };
            secondContainer.AddView(_beneficiaryTitleText);
            secondContainer.AddView(_beneficiaryBodyText);

            Container thirdContainer = new Container(_context)
            {
                Padding = 0,
                Spacing = 5
            };
            thirdContainer.AddView(_bankNumberTitleText);
            thirdContainer.AddView(_bankNumberBodyText);

            Container fourthContainer = new Container(_context)
            {
                Padding = 0,
                Spacing = 5
            };
            fourthContainer.AddView(_descriptionTitleText);
            fourthContainer.AddView(_descriptionBodyText);

            firstContainer.AddView(secondContainer);
            firstContainer.AddView(thirdContainer);
            firstContainer.AddView(fourthContainer);

            // Replacing ContentContainer here is why SetStyling must run afterwards: its
            // background setting applies to this container.
            _expansionPanel.ContentContainer = firstContainer;
        }

        private void SetStyling()
        {
            _expansionPanel.LeftImageResource = "currency_euro";
            _expansionPanel.ContentContainer.BackgroundColor = Color.Transparent;
            _expansionPanel.BackgroundColor = Color.Transparent;
            // Each title tint is built from three colors, one from each of three color sets.
            _paymentOfferedTitle.TextTintColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey50, PrinoraColors.Grey80);
            _beneficiaryTitleText.TextTintColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey50, PrinoraColors.Grey80);
            _bankNumberTitleText.TextTintColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey50, PrinoraColors.Grey80);
            _descriptionTitleText.TextTintColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey50, PrinoraColors.Grey80);
        }

        private void SetBindings()
        {
            var set = this.CreateBindingSet<PaymentsViewHolder, Payment>();

            // The panel shows the same AmountText whether it is expanded or collapsed.
            set.Bind(_expansionPanel).For(x => x.ExpandedTitleText).To(m => m.AmountText);
            set.Bind(_expansionPanel).For(x => x.CollapsedTitleText).To(m => m.AmountText);
            // The expanded state comes from the Payment. User toggles reach the view model through
            // OnExpansionChanged instead.
            set.Bind(_expansionPanel).For(x => x.IsExpanded).To(m => m.IsExpanded);
            set.Bind(_paymentOfferedTitle).For(x => x.Text).To(m => m.FullPayDateText);
            set.Bind(_beneficiaryTitleText).For(x => x.Text).To(m => m.BenificiantLabel);
            // Labels and values share the payment's TextColor. The label tints set here are later
            // overwritten by SetStyling.
            set.Bind(_beneficiaryTitleText).For(x => x.TextTintColor).To(m => m.TextColor);
            set.Bind(_beneficiaryBodyText).For(x => x.Text).To(m => m.Benificiant);
            set.Bind(_beneficiaryBodyText).For(x => x.TextTintColor).To(m => m.TextColor);
            set.Bind(_bankNumberTitleText).For(x => x.Text).To(m => m.BanknumberLabel);
            set.Bind(_bankNumberTitleText).For(x => x.TextTintColor).To(m => m.TextColor);
            set.Bind(_bankNumberBodyText).For(x => x.Text).To(m => m.BankNumber);
            set.Bind(_bankNumberBodyText).For(x => x.TextTintColor).To(m => m.TextColor);
            set.Bind(_descriptionTitleText).For(x => x.Text).To(m => m.DescriptionLabel);
            set.Bind(_descriptionTitleText).For(x => x.TextTintColor).To(m => m.TextColor);
            set.Bind(_descriptionBodyText).For(x => x.Text).To(m => m.Description);
            set.Bind(_descriptionBodyText).For(x => x.TextTintColor).To(m => m.TextColor);

            // None of the bindings above take effect until Apply is called.
            set.Apply();
        }

        private void OnExpansionChanged(object sender, EventArgs e)
        {
            // Nothing is sent unless the sender is an ExpansionPanel and a Payment is bound. The
            // expanded state is read from the panel after it has changed.
            if (sender is ExpansionPanel panel && DataContext is Payment payment)
            {
                _expansionChanged?.ExecuteAsync(Tuple.Create(panel.IsExpanded, payment));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_expansionPanel != null)
                {
                    // Detaching the handler stops the panel from raising events into a disposed
                    // holder.
                    _expansionPanel.ExpansionChanged -= OnExpansionChanged;
                }
            }
            base.Dispose(disposing);
        }
    }
}
