/*
 * Shows a list of health reports with a header card on top, backed by a health view model. The
 * fragment inflates its layout, attaches a DynamicRecyclerView with a smooth-scrolling linear
 * layout manager and an adapter, and binds three things: the report list and button command on the
 * adapter, and the refreshing state on the recycler. Loading goes through the view model's
 * ReloadCommand, both when the view is created and on each pull-to-refresh. The adapter builds the
 * header row from the view model's texts and each report row from a HealthReport, styled by
 * sickness type and recovery date. The view holders look up their child views once, when they are
 * created, and the header holder routes its button click back to the adapter.
 */
namespace MeltaVo.Droid.Source.Fragments.Health
{
    using System;
    using System.Collections.Generic;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Runtime;
    using AndroidX.Fragment.App;
    using AndroidX.Core.Content;
    using AndroidX.AppCompat.Widget;
    using AndroidX.RecyclerView.Widget;
    using Android.Views;
    using Android.Widget;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Commands;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using MeltaVo.Core.Model.Health;
    using MeltaVo.Core.Model.Health.Enums;
    using MeltaVo.Core.SubViewModels.Health;
    using MeltaVo.Core.ViewModels.Main;
    using MeltaVo.Droid.Source.Base.MvxFragments;
    using MeltaVo.Droid.Source.Controls;
    using MeltaVo.Droid.Source.Controls.DynamicRecycler.Smoothscrolling.Linear;
    using MeltaVo.Droid.Source.Extensions;
    using MeltaVo.Droid.Source.Utilities;

    /// <summary>
    /// Shown in the main view model's content frame; navigating here pops the back stack
    /// inclusively.
    /// </summary>
    [Register( "meltavo.droid.source.fragments.health.HealthFragment" )]
    [MvxFragmentPresentation( typeof( MainViewModel ), Resource.Id.conent_frame, true, popBackStackImmediateFlag: MvxPopBackStack.Inclusive )]
    public class HealthFragment : MvxBaseFragment<HealthSubViewModel>
    {
        /// <summary>
        /// The recycler is the target of the IsRefreshing binding and the source of the swipe
        /// event, so it is set up before bindings and handlers are attached.
        /// </summary>
        private DynamicRecyclerView mHealthReportRecycler;
        /// <summary>
        /// The adapter is created in OnCreateView and shares the fragment's view model instance,
        /// which it reads when binding the header.
        /// </summary>
        private HealthReportAdapter mHealthReportAdapter;
        private SmoothScrollingLinearLayoutManager mLayoutManager;

        public override int LayoutResource => Resource.Layout.fragment_health;

        public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
        {
            // The base call comes first because every lookup below reads RootView.
            base.OnCreateView( inflater, container, savedInstanceState );

            // FindViewById returns null if fragment_health lacks this id, and the SetLayoutManager
            // call below would then throw.
            this.mHealthReportRecycler = this.RootView.FindViewById<DynamicRecyclerView>( Resource.Id.dynamic_recycler_health_reports );
            this.mLayoutManager = new SmoothScrollingLinearLayoutManager( this.Context );

            this.mHealthReportRecycler.SetLayoutManager( this.mLayoutManager );
            // The fragment is passed only so the adapter can read its Activity, so this must run
            // once the fragment is attached.
            this.mHealthReportAdapter = new HealthReportAdapter( this.Context, this, this.ViewModel );

            this.mHealthReportRecycler.SetAdapter( this.mHealthReportAdapter );

            // MvvmCross bindings take effect only on Apply. The HealthReports setter redraws the
            // list on each pushed value, ButtonCommand feeds the header button, and IsRefreshing
            // drives the refresh indicator.
            var set = this.CreateBindingSet<HealthFragment, HealthSubViewModel>();
            set.Bind( this.mHealthReportAdapter ).For( m => m.HealthReports ).To( vm => vm.HealthReports );
            set.Bind( this.mHealthReportAdapter ).For( ad => ad.ButtonCommand ).To( vm => vm.OnButtonCommand );
            set.Bind( this.mHealthReportRecycler ).For( rf => rf.IsRefreshing ).To( vm => vm.IsRefreshing );
            set.Apply();

            // A pull-to-refresh reloads through the same path as the first load.
            this.mHealthReportRecycler.OnSwipeRefresh += this.OnSwipeRefresh;

            // Colours are applied before the first reload, so any indicator shown during that load
            // is already themed.
            this.SetupThemedRefresher();
            // The first load runs after Apply, so list updates the command pushes to HealthReports
            // already reach the adapter.
            this.ReloadData();
            return this.RootView;
        }

        private void OnSwipeRefresh( object sender, EventArgs e )
        {
            this.ReloadData();
        }

        /// <summary>
        /// Skipped when the view model is missing or the command cannot run, e.g. while a load is
        /// already in progress.
        /// </summary>
        private void ReloadData()
        {
            if ( this.ViewModel != null && this.ViewModel.ReloadCommand.CanExecute() )
            {
                this.ViewModel.ReloadCommand.Execute();
                // The list is redrawn straight after Execute returns. Later changes to
                // HealthReports redraw it again through the bound setter.
                this.mHealthReportAdapter.NotifyDataSetChanged();
            }
        }

        private void SetupThemedRefresher()
        {
            // Two theme attributes are read: colorSecondary first, then colorPrimaryVariant.
            // ToArgb turns each into the packed int the refresher method takes.
            var color = Utilities.ThemeUtilities.ObtainThemeColor( this.Context, Resource.Attribute.colorSecondary );
            var primaryColor = Utilities.ThemeUtilities.ObtainThemeColor( this.Context, Resource.Attribute.colorPrimaryVariant );
            this.mHealthReportRecycler.SetRefresherColorSchemeColors( color.ToArgb(), primaryColor.ToArgb() );
        }
    }

    /// <summary>
    /// Position 0 is always the header card; reports follow, shifted down by one. Keep ItemCount,
    /// GetItemViewType and GetItemFromSource in step when changing this.
    /// </summary>
    public class HealthReportAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// These ids link GetItemViewType to OnCreateViewHolder, which treats any value other than
        /// 0 as a report row.
        /// </summary>
        private const int HeaderViewType = 0;
        private const int ReportViewType = 1;

        /// <summary>
        /// A binding can set this to null. ItemCount and GetItemFromSource both allow for that, so
        /// the header still renders.
        /// </summary>
        private List<HealthReport> mHealthReports;

        private readonly Context context;
        private readonly FragmentActivity activity;
        /// <summary>
        /// The header texts are read from this at every bind, so a rebind of position 0 shows the
        /// view model's current values.
        /// </summary>
        private HealthSubViewModel ViewModel { get; set; }

        public HealthReportAdapter( Context context, HealthFragment fragment, HealthSubViewModel viewmodel )
        {
            this.mHealthReports = new List<HealthReport>();
            this.context = context;
            this.activity = fragment.Activity;
            this.ViewModel = viewmodel;
        }

        /// <summary>
        /// This constructor leaves context, activity and ViewModel unset, so binding the header or
        /// report rows would fail with it.
        /// </summary>
        public HealthReportAdapter( List<HealthReport> healthReport )
        {
            this.mHealthReports = healthReport;
        }

        public List<HealthReport> HealthReports
        {
            get
            {
                return this.mHealthReports;
            }

            // Set from the binding; the whole list is redrawn on each new value.
            set
            {
                this.mHealthReports = value;
                this.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// One extra row for the header, so even a null or empty list shows the header: null gives
        /// 1, three reports give 4.
        /// </summary>
        public override int ItemCount => ( this.mHealthReports?.Count ?? 0 ) + 1;

        public override void OnBindViewHolder( RecyclerView.ViewHolder holder, int position )
        {
            // The header binds from the view model. Every other position is first mapped to a list
            // index, e.g. position 2 gives the second report.
            if ( position == 0 )
            {
                this.BindHealthCard( holder, this.ViewModel, position );
            }
            else
            {
                HealthReport model = this.GetItemFromSource<HealthReport>( position );
                this.BindHealthReport( holder, model, position );
            }
        }

        /// <summary>
        /// Holders are created per view type, not per position, and RecyclerView reuses them across
        /// positions of the same type.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder( ViewGroup parent, int viewType )
        {
            if ( viewType == HeaderViewType )
            {
                View view = LayoutInflater.From( parent.Context ).Inflate( Resource.Layout.health_report_card, parent, false );

                // OnButtonClicked is passed rather than the command itself. The command is looked
                // up at click time, so a later rebinding of ButtonCommand still takes effect on
                // existing holders.
                return new HealthReportHeaderViewHolder( view, this.OnButtonClicked, true, parent.Context );
            }
            else
            {
                View view = LayoutInflater.From( parent.Context ).Inflate( Resource.Layout.health_report_item_card, parent, false );

                // Passing true makes the holder look up its child views. With false,
                // BindHealthReport would find every view null.
                return new HealthReportItemViewHolder( view, true );
            }
        }

        public override int GetItemViewType( int position )
        {
            // The view type depends only on the position, never on the report data.
            if ( position == 0 )
            {
                return HeaderViewType;
            }

            return ReportViewType;
        }

        /// <summary>
        /// Maps an adapter position to a list index, e.g. position 1 becomes index 0; returns null
        /// when the index is past the end.
        /// </summary>
        private T GetItemFromSource<T>( int position ) where T : HealthReport
        {
            // Position 0 also maps to index 0, e.g. 0 gives 0, 1 gives 0 and 4 gives 3.
            // OnBindViewHolder never asks for position 0, though.
            int actualPosition = position > 0 ? position - 1 : position;
            // Worked case: with two reports and position 3, the index is 2 and 2 < 3, so null is
            // returned.
            if ( this.mHealthReports == null || this.mHealthReports.Count < ( actualPosition + 1 ) )
            {
                return null;
            }

            // This is a direct cast to T. A list entry that is not a T would throw
            // InvalidCastException.
            return (T)this.mHealthReports[ actualPosition ];
        }

        /// <summary>
        /// When a report is already open, the step explanation is hidden.
        /// </summary>
        protected virtual void BindHealthCard( RecyclerView.ViewHolder holder, HealthSubViewModel healthSubviewModel, int position )
        {
            // The as-cast relies on position 0 always getting a holder from the HeaderViewType
            // branch of OnCreateViewHolder.
            var healthReportHolder = holder as HealthReportHeaderViewHolder;
            healthReportHolder.HealthTitle.Text = healthSubviewModel.HeaderCardTitleText;
            healthReportHolder.HealthDescription.Text = healthSubviewModel.HeaderCardTitleDescriptionText;
            healthReportHolder.HealthMessageTitle.Text = healthSubviewModel.HeaderCardBodyTitleText;
            healthReportHolder.HealthMessageDescription.Text = healthSubviewModel.HeaderCardBodyDescriptionText;

            healthReportHolder.HealthStepOne.Text = healthSubviewModel.StepOneTitleText;
            healthReportHolder.HealthStepOneDescription.Text = healthSubviewModel.StepOneBodyText;
            healthReportHolder.HealthStepTwo.Text = healthSubviewModel.StepTwoTitleText;
            healthReportHolder.HealthStepTwoDescription.Text = healthSubviewModel.StepTwoBodyText;

            healthReportHolder.HealthButton.Text = healthSubviewModel.ButtonText;

            // Both branches set Visibility explicitly, so a recycled header never keeps the steps
            // state from an earlier bind.
            if ( healthSubviewModel.HasOpenReport )
            {
                healthReportHolder.StepsView.Visibility = ViewStates.Gone;
            }
            else
            {
                healthReportHolder.StepsView.Visibility = ViewStates.Visible;
            }
        }

        protected virtual void BindHealthReport( RecyclerView.ViewHolder holder, HealthReport healthReport, int position )
        {
            var viewHolder = holder as HealthReportItemViewHolder;

            // The four texts come straight from the model, with no formatting here.
            viewHolder.HealthItemReportTypeTitle.Text = healthReport.ReportTypeText;
            viewHolder.HealthItemReportDate.Text = healthReport.ReportDateText;
            viewHolder.HealthItemReportType.Text = healthReport.ReportStatusText;
            viewHolder.HealthItemReturnDate.Text = healthReport.RecoveryDateText;

            // Report rows with any other sickness type keep the icon and styling left over from
            // the view holder's last use.
            switch ( healthReport.SicknessType )
            {
                case SicknessType.Following:
                    viewHolder.HealthTypeIcon.SetBackground( ContextCompat.GetDrawable( this.context, Resource.Drawable.dashboard_identifier_bg_secondary ) );
                    SetViewHolderStyling( viewHolder, healthReport.HasRecoveryDate );
                    break;
                case SicknessType.YourOwn:
                    viewHolder.HealthTypeIcon.SetBackground( ContextCompat.GetDrawable( this.context, Resource.Drawable.dashboard_identifier_bg ) );
                    SetViewHolderStyling( viewHolder, healthReport.HasRecoveryDate );
                    break;
            }
        }

        /// <summary>
        /// Reports without a recovery date, i.e. still open, are shown in the theme colour and
        /// bold; closed ones are greyed out.
        /// </summary>
        private void SetViewHolderStyling( HealthReportItemViewHolder viewHolder, bool hasRecoveryDate )
        {
            // Both colours are resolved from the stored context on every bind. The primary one
            // comes from colorSecondary, the same attribute the refresher uses.
            var primaryColor = Utilities.ThemeUtilities.ObtainThemeColor( this.context, Resource.Attribute.colorSecondary );
            // ContextCompat.GetColor returns a packed ARGB int, which is wrapped in a Color so
            // both branches pass the same type.
            var disabledColor = new Android.Graphics.Color( ContextCompat.GetColor( this.context, Resource.Color.text_disabled ) );

            if ( !hasRecoveryDate )
            {
                // Mutate keeps the tint from changing the shared drawable state used by other
                // rows.
                viewHolder.HealthTypeIcon.Background.Mutate().SetColorFilter( primaryColor, PorterDuff.Mode.SrcIn );
                // Passing a null typeface with a style keeps the current font family and changes
                // only its weight.
                viewHolder.HealthItemReportType.SetTypeface( null, TypefaceStyle.Bold );
                viewHolder.HealthItemReportType.SetTextColor( primaryColor );
            }
            else
            {
                viewHolder.HealthTypeIcon.Background.Mutate().SetColorFilter( disabledColor, PorterDuff.Mode.SrcIn );
                viewHolder.HealthItemReportType.SetTypeface( null, TypefaceStyle.Normal );
                viewHolder.HealthItemReportType.SetTextColor( disabledColor );
            }
        }

        /// <summary>
        /// Bound to the view model's command; the header button does nothing while this is null.
        /// </summary>
        public IMvxCommand ButtonCommand { get; set; }

        private void OnButtonClicked( object sender, EventArgs e )
        {
            // The sender and event args are ignored. Every header click runs the same bound
            // command, with no parameter.
            if ( this.ButtonCommand != null )
            {
                this.ButtonCommand.Execute();
            }
        }
    }

    /// <summary>
    /// Holds one report row; with resolveViews false all views stay null.
    /// </summary>
    public class HealthReportItemViewHolder : RecyclerView.ViewHolder
    {
        public HealthReportItemViewHolder( View view, bool resolveViews )
            : base( view )
        {
            if ( resolveViews )
            {
                // These ids must exist in health_report_item_card; a missing id leaves that
                // property null.
                this.HealthTypeIcon = view.FindViewById<ImageView>( Resource.Id.image_health_card_type_icon );
                this.HealthItemReportTypeTitle = view.FindViewById<AppCompatTextView>( Resource.Id.textview_health_card_type );
                this.HealthItemReportDate = view.FindViewById<AppCompatTextView>( Resource.Id.textview_health_card_date );
                this.HealthItemReportType = view.FindViewById<AppCompatTextView>( Resource.Id.textview_health_card_short_description );
                this.HealthItemReturnDate = view.FindViewById<AppCompatTextView>( Resource.Id.textview_health_card_return_date );
            }
        }

        public ImageView HealthTypeIcon { get; private set; }

        public AppCompatTextView HealthItemReportTypeTitle { get; private set; }

        public AppCompatTextView HealthItemReportDate { get; private set; }

        public AppCompatTextView HealthItemReportType { get; private set; }

        public AppCompatTextView HealthItemReturnDate { get; private set; }
    }

    /// <summary>
    /// Holds the header card. The click handler is attached once here, so a recycled header holder
    /// is never subscribed twice.
    /// </summary>
    public class HealthReportHeaderViewHolder : RecyclerView.ViewHolder
    {
        public HealthReportHeaderViewHolder( View view, EventHandler onClick, bool resolveViews, Context context )
            : base( view )
        {
            // With resolveViews false, none of the lookups, the click wiring or the background
            // setup below runs.
            if ( resolveViews )
            {
                this.HealthHomeCard = view.FindViewById<LinearLayout>( Resource.Id.health_card_base_layout );
                this.StepsView = view.FindViewById<LinearLayout>( Resource.Id.health_card_step_block );
                this.HealthTitle = view.FindViewById<AppCompatTextView>( Resource.Id.textview_health_card_title );
                this.HealthDescription = view.FindViewById<AppCompatTextView>( Resource.Id.textview_health_card_technical_text );
                this.HealthMessageTitle = view.FindViewById<AppCompatTextView>( Resource.Id.textview_health_card_message_title );
                this.HealthMessageDescription = view.FindViewById<AppCompatTextView>( Resource.Id.textview_health_card_message_body );
                this.HealthStepOne = view.FindViewById<AppCompatTextView>( Resource.Id.textview_health_card_step_title_one );
                this.HealthStepOneDescription = view.FindViewById<AppCompatTextView>( Resource.Id.textview_health_card_step_description_one );
                this.HealthStepTwo = view.FindViewById<AppCompatTextView>( Resource.Id.textview_health_card_step_title_two );
                this.HealthStepTwoDescription = view.FindViewById<AppCompatTextView>( Resource.Id.textview_health_card_step_description_two );

                this.HealthButton = view.FindViewById<AppCompatButton>( Resource.Id.button_health_card_start );
                // The handler is added once per holder here and never removed, so rebinding the
                // same holder adds no second subscription.
                this.HealthButton.Click += onClick;

                // Each holder gets its own GradientDrawable, so its colour and corners are not
                // shared with other holders.
                var shape = new GradientDrawable();
                Color background = ThemeUtilities.ObtainThemeColor( context, Resource.Attribute.colorAccent );

                // The Color is cast to its packed ARGB int, the form SetColor takes.
                shape.SetColor( (int)background );
                // Corner radius pairs run top-left, top-right, bottom-right, bottom-left, so only
                // the top corners are rounded, 4px each.
                shape.SetCornerRadii( new float[] { 4, 4, 4, 4, 0, 0, 0, 0 } );

                // This replaces whatever background the layout gave the base card.
                this.HealthHomeCard.SetBackground( shape );
            }
        }

        public LinearLayout HealthHomeCard { get; private set; }

        public LinearLayout StepsView { get; private set; }

        public AppCompatTextView HealthTitle { get; private set; }

        public AppCompatTextView HealthDescription { get; private set; }

        public AppCompatTextView HealthMessageTitle { get; private set; }

        public AppCompatTextView HealthMessageDescription { get; private set; }

        public AppCompatTextView HealthStepOne { get; private set; }

        public AppCompatTextView HealthStepOneDescription { get; private set; }

        public AppCompatTextView HealthStepTwo { get; private set; }

        public AppCompatTextView HealthStepTwoDescription { get; private set; }

        public AppCompatButton HealthButton { get; private set; }
    }
}
