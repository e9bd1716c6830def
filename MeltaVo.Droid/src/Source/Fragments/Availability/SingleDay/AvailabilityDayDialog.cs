/*
 * Shows one availability day in a dialog: a title, an optional colored special-day banner, a list
 * of time intervals, and buttons to close, file a new request or open an extra explanation screen.
 * Callers can set the text, color and day properties before or after the dialog is created. Each
 * setter stores the value and pushes it into its view only once OnCreate has found that view,
 * while OnCreate copies the stored values in. Closing by button or back press runs
 * CloseDayDialogCommand with the current day, and the new-request button raises
 * OnNewRequestOptionClicked; both then dismiss the dialog.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Utils;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MeltaVo.Core.Code.Availability;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Entities.Availability;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Layouts.Dialogs;

namespace MeltaVo.Droid.Source.Fragments.Availability.SingleDay
{
    public class AvailabilityDayDialog : BaseDialog
    {
        /// <summary>
        /// The day shown; it may be assigned before OnCreate creates the interval adapter, which
        /// then receives it there.
        /// </summary>
        private AvailabilityDay mDay;
        private LinearLayout mSpecialdayLayout;
        private SmallTextView mSpecialDayTextView;
        private RecyclerView mIntervalRecyclerView;
        private LinearLayout mCloseClickLayout;
        private LinearLayout mNewRequestClickLayout;
        private AppCompatTextView mTitleTextView;
        private AppCompatTextView mCloseTextView;
        private AppCompatTextView mNewRequestTextView;
        private Container _headerButtonViewExtraInfo;

        private AvailabilityIntervalRecyclerAdapter mIntervalAdapter;

        /// <summary>
        /// These backing values hold the configuration until the views exist, so a property set
        /// before the dialog is shown is not lost.
        /// </summary>
        private string mTitle = string.Empty;
        private string mCloseButtonText = string.Empty;
        private string mNewRequestButtonText = string.Empty;
        private string mNoAvailabilitiesText = string.Empty;
        private Color mSpecialDayColor = Color.Transparent;
        private bool mShowSpecialDay = false;
        private string mSpecialDayText = string.Empty;

        /// <summary>
        /// Constructor used by the Xamarin runtime when wrapping an existing Java object.
        /// </summary>
        public AvailabilityDayDialog(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        /// <summary>
        /// Uses the item-dialog theme from resources when no theme is given.
        /// </summary>
        public AvailabilityDayDialog(Context context) : base(context, Resource.Style.Theme_WorkDetail_ItemDialog)
        { }

        public AvailabilityDayDialog(Activity activity, int theme) : base(activity, theme)
        { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The no-title feature must be requested before the content view is set, so this call
            // comes ahead of SetContentView.
            SupportRequestWindowFeature((int)WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.dialog_availabilities_per_day);

            mIntervalRecyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.listViewAvailabilityDayDialog);
            mCloseClickLayout = FindViewById<LinearLayout>(Resource.Id.closeClickLayout);
            mNewRequestClickLayout = FindViewById<LinearLayout>(Resource.Id.newRequestClickLayout);
            mTitleTextView = FindViewById<AppCompatTextView>(Resource.Id.title);
            mCloseTextView = FindViewById<AppCompatTextView>(Resource.Id.closeText);
            mNewRequestTextView = FindViewById<AppCompatTextView>(Resource.Id.newRequestText);
            mSpecialdayLayout = FindViewById<LinearLayout>(Resource.Id.speciaDayLayout);
            mSpecialDayTextView = FindViewById<SmallTextView>(Resource.Id.speciaDayTextView);
            var buttonView = FindViewById<Container>(Resource.Id.extraInfoAlertView);
            // The extra-information strip takes the brand color, and its icon and label are tinted
            // with the white of each of the three color sets.
            buttonView.BackgroundColor = ColorSets.BrandColor;
            _headerButtonViewExtraInfo = FindViewById<Container>(Resource.Id.ExtraInfoAlert);
            _headerButtonViewExtraInfo.Click += OnHeaderButtonViewExtraClicked;

            var imageView = FindViewById<MileFen.Droid.Source.Atoms.ImageViews.ImageView>(Resource.Id.extraInfoAlertImageView);
            imageView.ImageResource = "basic_info";
            imageView.ImageTintColor = new OpcoOverrideColor(
            SolneriaColors.UIWhite,
            RalrenorColors.UIWhite,
            PrinoraColors.UIWhite
        );

            var textView = FindViewById<BodyMTextField>(Resource.Id.ExtraInfoAlertButtonLabel);
            // If no text service is resolved, the label text is set to null.
            textView.Text = DependencyUtils.Resolve<ITextService>()?.Get("availability_detail_additional_information_button_action");
            textView.TextTintColor = new OpcoOverrideColor(
            SolneriaColors.UIWhite,
            RalrenorColors.UIWhite,
            PrinoraColors.UIWhite
        );

            mCloseClickLayout.Click += CloseLayoutClicked;
            mNewRequestClickLayout.Click += NewRequestLayoutClicked;
            // Values assigned before OnCreate, or the defaults (transparent color, hidden banner,
            // empty strings), are applied now that the views exist.
            mSpecialdayLayout.SetBackgroundColor(SpecialDayColor);
            mSpecialdayLayout.Visibility = ShowSpecialDay ? ViewStates.Visible : ViewStates.Gone;
            mSpecialDayTextView.Text = SpecialDayText;

            mTitleTextView.Text = DialogTitle;
            mCloseTextView.Text = CloseButtonText;
            mNewRequestTextView.Text = RequestButtonText;

            mIntervalRecyclerView.SetLayoutManager(new LinearLayoutManager(Context,LinearLayoutManager.Vertical, false));
            // The adapter exists only from here on, so the stored empty-list message and day are
            // handed over now; before this point the setters only keep them in fields.
            mIntervalAdapter = new AvailabilityIntervalRecyclerAdapter(Context);
            mIntervalAdapter.NoAvailabilitiesMessage = mNoAvailabilitiesText;
            mIntervalRecyclerView.SetAdapter(mIntervalAdapter);

            // A null day leaves the adapter's initial empty list, which shows the single
            // no-availabilities row.
            if (mDay != null)
            {
                mIntervalAdapter.SetAvailabilityDay(mDay);
            }
        }

        /// <summary>
        /// Back press follows the same close path as the close button: the command runs with the
        /// current day, possibly null, and is not awaited before the dialog closes.
        /// </summary>
        public override void OnBackPressed()
        {
            CloseDayDialogCommand?.ExecuteAsync(mDay);
            base.OnBackPressed();
        }

        /// <summary>
        /// Detaches the click handlers added in OnCreate; each view is null-checked because
        /// OnCreate may never have run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (mCloseClickLayout != null)
                {
                    mCloseClickLayout.Click -= CloseLayoutClicked;
                }

                if (mNewRequestClickLayout != null)
                {
                    mNewRequestClickLayout.Click -= NewRequestLayoutClicked;
                }

                if (_headerButtonViewExtraInfo != null)
                    _headerButtonViewExtraInfo.Click -= OnHeaderButtonViewExtraClicked;

            }

            base.Dispose(disposing);
        }

        private void CloseLayoutClicked(object sender, EventArgs e)
        {
            CloseDayDialogCommand?.ExecuteAsync(mDay);
            Dismiss();
        }

        /// <summary>
        /// Listeners are notified before the dialog dismisses itself.
        /// </summary>
        private void NewRequestLayoutClicked(object sender, EventArgs e)
        {
            RaiseNewAvailabilityRequestRequested();
            Dismiss();
        }

        /// <summary>
        /// Navigates to the extra explanation view model on the main thread through the resolved
        /// navigation service; the dialog itself stays open.
        /// </summary>
        private void OnHeaderButtonViewExtraClicked(object sender, EventArgs e)
        {
            ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {
                await DependencyUtils.Resolve<ICustomNavigationService>()
                ?.Navigate<AvailabilityExtraExplanationViewModel>();
            });
        }

        #region GetSet
        /// <summary>
        /// Setting the day updates the list at once when the adapter exists. A null value is stored
        /// here, but the adapter ignores it and keeps its previous intervals.
        /// </summary>
        public AvailabilityDay AvailabilityDay
        {
            get
            {
                return mDay;
            }
            set
            {
                mDay = value;

                if (mIntervalAdapter != null)
                {
                    mIntervalAdapter.SetAvailabilityDay(value);
                }
            }
        }

        /// <summary>
        /// This and the following text, visibility and color properties share one pattern: store
        /// the value, then update the view only if OnCreate has already found it.
        /// </summary>
        public string DialogTitle
        {
            get
            {
                return mTitle;
            }
            set
            {
                mTitle = value;

                if (mTitleTextView != null)
                {
                    mTitleTextView.Text = value;
                }
            }
        }

        public string CloseButtonText
        {
            get
            {
                return mCloseButtonText;
            }
            set
            {
                mCloseButtonText = value;

                if (mCloseTextView != null)
                {
                    mCloseTextView.Text = value;
                }
            }
        }

        public string RequestButtonText
        {
            get
            {
                return mNewRequestButtonText;
            }
            set
            {
                mNewRequestButtonText = value;

                if (mNewRequestTextView != null)
                {
                    mNewRequestTextView.Text = value;
                }
            }

        }

        /// <summary>
        /// Forwards the message to the adapter, which redraws its placeholder row only while it has
        /// no intervals.
        /// </summary>
        public string NoAvailabilitiesText
        {
            get
            {
                return mNoAvailabilitiesText;
            }
            set
            {
                mNoAvailabilitiesText = value;

                if (mIntervalAdapter != null)
                {
                    mIntervalAdapter.NoAvailabilitiesMessage = value;
                }
            }
        }

        /// <summary>
        /// True shows the special-day banner; false removes it from layout entirely (Gone rather
        /// than Invisible).
        /// </summary>
        public bool ShowSpecialDay
        {
            get
            {
                return mShowSpecialDay;
            }
            set
            {
                mShowSpecialDay = value;

                if (mSpecialdayLayout != null)
                {
                    mSpecialdayLayout.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }

        public string SpecialDayText
        {
            get
            {
                return mSpecialDayText;
            }
            set
            {
                mSpecialDayText = value;

                if (mSpecialDayTextView != null)
                {
                    mSpecialDayTextView.Text = value;
                }
            }
        }

        public Color SpecialDayColor
        {
            get
            {
                return mSpecialDayColor;
            }
            set
            {
                mSpecialDayColor = value;

                if (mSpecialdayLayout != null)
                {
                    mSpecialdayLayout.SetBackgroundColor(value);
                }
            }
        }

        /// <summary>
        /// Runs on close with the current day; if unset, closing only dismisses.
        /// </summary>
        public IMvxAsyncCommand<AvailabilityDay> CloseDayDialogCommand { get; set; }

        #endregion

        /// <summary>
        /// Raised when the new-request button is tapped, just before the dialog dismisses.
        /// </summary>
        public event EventHandler OnNewRequestOptionClicked;
        private void RaiseNewAvailabilityRequestRequested()
        {
            OnNewRequestOptionClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
