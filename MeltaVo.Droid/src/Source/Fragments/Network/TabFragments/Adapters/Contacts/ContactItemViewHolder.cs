/*
 * Caches the sub-views of one contact row and forwards two taps to callbacks supplied by the
 * adapter: a tap on the content area and a tap on the delete area. Each callback receives the
 * contact bound last. SetupActions attaches both handlers in the constructor, and TearDownActions
 * removes the same two during Dispose(true). A callback is skipped while it or NetworkContact is
 * null.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Android.Widget;
using MeltaVo.Core.Model.Network;
using Action = System.Action;

namespace MeltaVo.Droid.Source.Fragments.Network.TabFragments.Adapters.Contacts
{
    public class ContactItemViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Row-tap and delete-tap callbacks. The bound EnhancedNetworkContact is handed to them as
        /// a NetworkContact.
        /// </summary>
        private Action<NetworkContact> _onClick;
        private Action<NetworkContact> _onDelete;

        public ContactItemViewHolder(View root, Action<NetworkContact> onClick, Action<NetworkContact> onDelete)
            : base(root)
        {
            FullItemWrapper = root.FindViewById<LinearLayout>(Resource.Id.fullItemWrapper);
            ContentWrapperLayout = root.FindViewById<LinearLayout>(Resource.Id.contentWrapperLayout);
            ContactContentWrapperLayout = root.FindViewById<LinearLayout>(Resource.Id.contactContentWrapperLayout);
            AlphabetWrapper = root.FindViewById<LinearLayout>(Resource.Id.alphabetWrapper);
            AlphabetTextView = root.FindViewById<AppCompatTextView>(Resource.Id.alphabetTextView);
            FirstLetterWrapper = root.FindViewById<LinearLayout>(Resource.Id.firstLetterWrapper);
            FirstLetterLayout = root.FindViewById<LinearLayout>(Resource.Id.firstLetterLayout);
            FirstLetterTextView = root.FindViewById<AppCompatTextView>(Resource.Id.firstLetterTextView);
            NameTextView = root.FindViewById<AppCompatTextView>(Resource.Id.nameTextView);
            CompanyTextView = root.FindViewById<AppCompatTextView>(Resource.Id.companyTextView);
            DeleteButton = root.FindViewById<LinearLayout>(Resource.Id.deleteButton);
            TopSpacer = root.FindViewById<View>(Resource.Id.topSpacer);
            BottomSpacer = root.FindViewById<View>(Resource.Id.bottomSpacer);
            SuggestionsHintTextView = root.FindViewById<AppCompatTextView>(Resource.Id.suggestionsHintTextView);

            _onClick = onClick;
            _onDelete = onDelete;

            // Must run after the lookups above, because it subscribes on ContentWrapperLayout and
            // DeleteButton. If the layout lacks either id, the lookup yields null and subscribing
            // throws.
            SetupActions();
        }

        public LinearLayout FullItemWrapper { get; private set; }
        public LinearLayout ContentWrapperLayout { get; private set; }
        public LinearLayout AlphabetWrapper { get; private set; }
        public AppCompatTextView AlphabetTextView { get; private set; }
        public LinearLayout FirstLetterWrapper { get; private set; }
        public LinearLayout FirstLetterLayout { get; private set; }
        public AppCompatTextView FirstLetterTextView { get; private set; }
        public AppCompatTextView NameTextView { get; private set; }
        public AppCompatTextView CompanyTextView { get; private set; }
        public LinearLayout DeleteButton { get; private set; }
        public View TopSpacer { get; private set; }
        public View BottomSpacer { get; private set; }
        public AppCompatTextView SuggestionsHintTextView { get; private set; }
        public LinearLayout ContactContentWrapperLayout { get; private set; }
        /// <summary>
        /// Assigned by the adapter on each bind and read only when a tap happens, so a recycled row
        /// reports its current contact. Until the first bind it is null, and both taps do nothing.
        /// </summary>
        public EnhancedNetworkContact NetworkContact { get; set; }

        private void SetupActions()
        {
            // Row taps are taken from ContentWrapperLayout rather than from the whole root view.
            ContentWrapperLayout.Click += RowClicked;
            DeleteButton.Click += DeleteClicked;
        }

        /// <summary>
        /// Removing by the same method groups works because C# delegates compare equal by target
        /// and method, so exactly the handlers added in SetupActions are removed.
        /// </summary>
        private void TearDownActions()
        {
            ContentWrapperLayout.Click -= RowClicked;
            DeleteButton.Click -= DeleteClicked;
        }

        private void RowClicked(object sender, EventArgs e)
        {
            if (_onClick != null && NetworkContact != null)
            {
                _onClick(NetworkContact);
            }
        }

        private void DeleteClicked(object sender, EventArgs e)
        {
            if (_onDelete != null && NetworkContact != null)
            {
                _onDelete(NetworkContact);
            }
        }

        /// <summary>
        /// Handlers are removed only on an explicit dispose; the base class is disposed in both
        /// cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                TearDownActions();
            }

            base.Dispose(disposing);
        }
    }
}
