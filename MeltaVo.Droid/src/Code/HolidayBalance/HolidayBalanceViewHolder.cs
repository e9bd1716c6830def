/*
 * Row holder for one holiday balance entry, built around an expansion panel whose content is a
 * single text field. The constructor looks up the layout views. Once the data context is first
 * set, DelayBind builds the panel content, binds it, styles it and sets which containers are
 * visible. Visibility is worked out again whenever the data context changes, so a recycled row
 * follows its new item's balance type. Expanding or collapsing the panel passes the new state to
 * the command from the adapter, and Dispose unhooks both event handlers.
 */
using System;
using System.Drawing;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ExpansionPanels;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.HolidayBalance.Common;

namespace MeltaVo.Droid.Code.HolidayBalance;

public class HolidayBalanceViewHolder : ListViewViewHolder
{
   /// <summary>
   /// This is the command given by the adapter. It may be null, and then expansion changes are not
   /// reported.
   /// </summary>
   private readonly IMvxAsyncCommand<bool> _expansionChanged;
   private readonly ExpansionPanel _expansionPanel;
   private Context _context;
   private BodyMTextField _contentContainerTextfield;
   private Container _container;
   private Container _hoursContainer;
   private Container _amnountContainer;
   /// <summary>
   /// This is written by the adapter on every bind through IsFirstItem.
   /// </summary>
   private bool _isFirstItem;

   public bool IsFirstItem
   {
      get => _isFirstItem;
      set
      {
         _isFirstItem = value;
         // For example, the row at position 0 gets 20 top padding and every later row gets 0. The
         // change applies at once because _container is found in the constructor.
         _container.PaddingTop = _isFirstItem ? 20 : 0;
      }
   }

   public HolidayBalanceViewHolder(View view, IMvxAndroidBindingContext context, IMvxAsyncCommand<bool> expansionChanged) : base(view, context)
   {
      _context = view.Context;
      _container = view.FindViewById<Container>(Resource.Id.container);
      _hoursContainer = view.FindViewById<Container>(Resource.Id.hours_container);
      _amnountContainer = view.FindViewById<Container>(Resource.Id.amount_container);
      _expansionPanel = view.FindViewById<ExpansionPanel>(Resource.Id.expansion_panel);

      // The order matters: the text field and content container must exist before SetBindings
      // binds the text field and SetStyling recolours ContentContainer.
      this.DelayBind(() =>
      {
         SetExpansionPanelContent();
         SetBindings();
         SetStyling();
         SetBehaviour();
      });

      _expansionChanged = expansionChanged;

      BindingContext.DataContextChanged += OnDataContextChanged;

      // Removing the handler before adding it keeps a single subscription even if it was already
      // attached.
      _expansionPanel.ExpansionChanged -= OnExpansionChanged;
      _expansionPanel.ExpansionChanged += OnExpansionChanged;
   }

   private void SetExpansionPanelContent()
   {
      // Padding is set to 0 so the text sits flush inside the panel.
      var contentContainer = new Container(_context)
      {
         Padding = 0
      };

      _contentContainerTextfield = new BodyMTextField(_context);
      contentContainer.AddView(_contentContainerTextfield);

      _expansionPanel.ContentContainer = contentContainer;
   }

   private void SetBindings()
   {
      var set = this.CreateBindingSet<HolidayBalanceViewHolder, Core.Code.HolidayBalance.Common.HolidayBalance>();
      // The panel's open state follows the item's IsExtended value. The same text is used for both
      // the expanded and the collapsed title.
      set.Bind(_expansionPanel).For(x => x.IsExpanded).To(m => m.IsExtended);
      set.Bind(_expansionPanel).For(x => x.ExpandedTitleText).To(m => m.MoreInformationText);
      set.Bind(_expansionPanel).For(x => x.CollapsedTitleText).To(m => m.MoreInformationText);
      set.Bind(_contentContainerTextfield).For(x => x.Text).To(m => m.MoreInformationExplanationText);
      set.Bind(_contentContainerTextfield).For(x => x.TextTintColor).To(m => m.MoreInformationExplanationTextColor);
      set.Apply();
   }

   private void SetStyling()
   {
      _expansionPanel.LeftImageResource = "basic_info";
      _expansionPanel.IsInvertedExpansionPanel = false;
      // ContentContainer here is the container set in SetExpansionPanelContent, which has already
      // run.
      _expansionPanel.ContentContainer.BackgroundColor = Color.Transparent;
      _expansionPanel.BackgroundColor = Color.Transparent;
      _expansionPanel.Divider.BackgroundColor = Color.Transparent;
   }
   
   private void SetBehaviour()
   {
      var holidayBalance = (this.DataContext as Core.Code.HolidayBalance.Common.HolidayBalance);
      
      // Amount shows only the amount container, Hours only the hours container, HoursAndAmount both;
      // any other value leaves the visibility as it was.
      switch (holidayBalance.HolidayBalanceType)
      {
         case HolidayBalanceType.Amount:
            _hoursContainer.IsHidden = true;
            _amnountContainer.IsHidden = false;
            break;
         case HolidayBalanceType.Hours:
            _hoursContainer.IsHidden = false;
            _amnountContainer.IsHidden = true;
            break;
         case HolidayBalanceType.HoursAndAmount:
            _hoursContainer.IsHidden = false;
            _amnountContainer.IsHidden = false;
            break;
      }
   }

   private void OnDataContextChanged(object sender, EventArgs e)
   {
      // A data context of any other type leaves the containers as they are.
      if (this.DataContext is Core.Code.HolidayBalance.Common.HolidayBalance)
      {
         SetBehaviour();
      }
   }

   private void OnExpansionChanged(object sender, EventArgs e)
   {
      // The call is started without being awaited, so the click handler returns at once with the
      // panel's current state.
      _expansionChanged?.ExecuteAsync(_expansionPanel.IsExpanded);
   }

   protected override void Dispose(bool disposing)
   {
      if (disposing)
      {
         if (_expansionPanel != null)
         {
            // These checks cover a holder that is disposed before its fields or binding context
            // were set.
            _expansionPanel.ExpansionChanged -= this.OnExpansionChanged;
         }

         if (BindingContext != null)
         {
            BindingContext.DataContextChanged -= this.OnDataContextChanged;
         }
      }

      base.Dispose(disposing);
   }
}
