/*
 * Binds one expense declaration row in a list. The constructor finds the row's views by id and
 * styles them once. When a data context arrives, it binds the expansion panel and a body text
 * built in code to the declaration's status fields. Card clicks and expansion toggles are
 * forwarded to commands supplied by the owner, carrying the current item or the panel's expanded
 * state. The owner sets IsFirstItem to adjust top padding, and Dispose detaches both event
 * handlers.
 */
using System;
using System.Drawing;
using System.Linq.Expressions;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ExpansionPanels;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Atoms.Dividers;
using MeltaVo.Core.Code.Expenses.Common;
using MileFen.Core.Resources.ColorSets;

namespace MeltaVo.Droid.Code.Expenses.ExpensesOverview
{
    public class ExpensesDeclarationTableViewHolder : ListViewViewHolder
    {
        private readonly Container _contentContainer;
        private readonly Container _cardContainer;

        /// <summary>
        /// Both commands come from the owner and may be null; the click and expansion handlers then
        /// do nothing.
        /// </summary>
        private readonly IMvxCommand<ExpensesDeclaration> _itemClicked;
        private readonly IMvxCommand<bool> _expansionChanged;

        private readonly TitleSTextField _textFieldName;
        private readonly Card _card;
        private readonly ExpansionPanel _expansionPanel;
        private readonly DefaultDivider _divider;
        private bool _isFirstItem;

        public ExpensesDeclarationTableViewHolder(View view,
            IMvxAndroidBindingContext bindingContext,
            Android.Content.Context context,
            IMvxCommand<ExpensesDeclaration> onItemClicked,
            IMvxCommand<bool> expansionChanged) : base(view, bindingContext)
        {
            _contentContainer = view.FindViewById<Container>(Resource.Id.itemContainer);
            _cardContainer = view.FindViewById<Container>(Resource.Id.cardContainer);
            _card = view.FindViewById<Card>(Resource.Id.card);
            _textFieldName = view.FindViewById<TitleSTextField>(Resource.Id.textFieldName);
            _expansionPanel = view.FindViewById<ExpansionPanel>(Resource.Id.expansionPanel);
            _divider = view.FindViewById<DefaultDivider>(Resource.Id.defaultDivider);

            // Runs once the binding context gets its data context, so the binding set has an item
            // to bind against.
            this.DelayBind(() =>
                            {
                                var expansionPanelContainer = new Container(Android.App.Application.Context);
                                expansionPanelContainer.Padding = -20;
                                
                                var expansionPanelContainerTextView = new BodyMTextField(Android.App.Application.Context);
                                
                                // The expanded and collapsed titles both read
                                // StatusExplanationTitle, so the title text is the same in either
                                // state. IsExpanded is bound so the panel follows the item's
                                // state.
                                this.CreateBindingSet<ExpensesDeclarationTableViewHolder, ExpensesDeclaration>()
                                    .Bind(_expansionPanel).For(x => x.IsExpanded).To(m => m.IsExpanded)
                                    .Bind(_expansionPanel).For(x => x.ExpandedTitleText).To(m => m.StatusExplanationTitle)
                                    .Bind(_expansionPanel).For(x => x.CollapsedTitleText).To(m => m.StatusExplanationTitle)
                                    .Bind(expansionPanelContainerTextView).For(x => x.Text).To(m => m.StatusExplanation)
                                    .Apply();

                                expansionPanelContainer.AddView(expansionPanelContainerTextView);
                                _expansionPanel.ContentContainer = expansionPanelContainer;
                            });
            
            _expansionChanged = expansionChanged;
            _itemClicked = onItemClicked;
            
            // Styling is applied once per holder rather than per bound item, so it must not depend
            // on item data.
            SetStyling();

            // event assignment can't go yet into MvxBinding, because we would have a memory leak if we don't unassign it.
            _expansionPanel.ExpansionChanged -= OnExpansionChanged;
            _expansionPanel.ExpansionChanged += OnExpansionChanged;

            _cardContainer.Click -= OnCardViewClicked;
            _cardContainer.Click += OnCardViewClicked;
        }
        
        /// <summary>
        /// Setting true gives a top padding of 0 and false gives -20, applied immediately on each
        /// set.
        /// </summary>
        public bool IsFirstItem
        {
            get => _isFirstItem;
            set
            {
                _isFirstItem = value;

                if (_isFirstItem == false)
                {
                    _contentContainer.PaddingTop = -20;
                }
                else
                {
                    _contentContainer.PaddingTop = 0;
                }
            }
        }

        private void SetStyling()
        {
            _textFieldName.MultipleLines = true;
            _textFieldName.MaxLines = 2;
            _textFieldName.TextTintColor = ColorSetsShady.ShadySet29;
                    
            _card.BackgroundColor = ColorSetsLight.LightSet1;
            _card.ClipToOutline = false;
            
            _expansionPanel.LeftIconImageResource = "basic_info";
            _expansionPanel.IsInvertedExpansionPanel = false;
            _expansionPanel.DividerColor = Color.Transparent;
            _expansionPanel.BackgroundColor = Color.Transparent;
        }
        
        /// <summary>
        /// The cast throws if DataContext holds another type; a null DataContext reaches the
        /// command as null.
        /// </summary>
        private void OnCardViewClicked(object sender, EventArgs e)
        {
            _itemClicked?.Execute((ExpensesDeclaration)DataContext);
        }

        /// <summary>
        /// Reads IsExpanded from the panel when the event fires, so the command gets the panel's
        /// state at that moment.
        /// </summary>
        private void OnExpansionChanged(object sender, EventArgs e)
        {
            _expansionChanged?.Execute(_expansionPanel.IsExpanded);
        }

        /// <summary>
        /// Removes the same handlers the constructor attached, so the panel and container events no
        /// longer reference this holder after disposal. The null checks cover views whose lookup
        /// found nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_cardContainer != null)
                {
                    _cardContainer.Click -= OnCardViewClicked;
                }
                
                if (_expansionPanel != null)
                {
                    _expansionPanel.ExpansionChanged -= OnExpansionChanged;
                }
            }

            base.Dispose(disposing);
        }
    }
}
