/*
 * Renders the rows of the preboarding bank list. The adapter inflates each row with its own
 * binding context. The view holder lays out the row's card horizontally and shows or hides the
 * bank logo. On each bind, the adapter lets the base class bind the row and then calls UpdateView,
 * which reads the row's DataContext as a BankInfo.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Preboarding.Tabs;
using MeltaVo.Core.Code.Onboarding.Preboarding.TabBar;


namespace MeltaVo.Droid.Code.Onboarding.Preboarding.Tabs {
    public class PreboardingBankSelectionAdapter : ListViewAdapter {
        public PreboardingBankSelectionAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            // A separate binding context per row, built from the parent's context and the
            // adapter's inflater holder, keeps each row's bindings apart.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflaterHolder);

            // attachToRoot is false because RecyclerView attaches item views itself.
            var view = bindingContext.BindingInflate(Resource.Layout.list_item_preboarding_bank_selection, parent, false);

            return new PreboardingBankSelectionViewHolder(view, bindingContext) { Id = Resource.Layout.list_item_preboarding_bank_selection };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {
            // A position at or past ItemCount is skipped, and the holder keeps whatever it showed
            // before.
            if (position >= ItemCount) {
                return;
            }

            base.OnBindViewHolder(holder, position);

            // UpdateView comes after the base bind call because it reads the DataContext for this
            // row.
            if (holder is PreboardingBankSelectionViewHolder preboardingBankSelectionViewHolder) {
                preboardingBankSelectionViewHolder.UpdateView();
            }
        }
    }

    public class PreboardingBankSelectionViewHolder : ListViewViewHolder {

        private ImageView _bankLogo;

        private Card _card;

        public PreboardingBankSelectionViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context) {
            _bankLogo = view.FindViewById<ImageView>(Resource.Id.bank_image_view);
            _card = view.FindViewById<Card>(Resource.Id.card);

            // The card is set up once per holder, not on every bind: children sit side by side
            // with 10 padding and 10 spacing, centred vertically.
            _card.ViewOrientation = MileFen.Core.Enums.ViewOrientation.HORIZONTAL;
            _card.Padding = 10;
            _card.Spacing = 10;
            _card.SetGravity(GravityFlags.CenterVertical);
        }

        public void UpdateView() {
            // The logo appears only for a BankInfo that has a non-null UrlImage. In every other
            // case both image sources are cleared and the view is Gone, so a reused holder does
            // not keep the previous bank's logo.
            if (DataContext is BankInfo bankInfo && bankInfo.UrlImage != null) {
                _bankLogo.ImageResource = bankInfo.PlaceholderIconName;
                _bankLogo.ImageUrl = bankInfo.UrlImage;
                _bankLogo.Visibility = ViewStates.Visible;
            } else {
                _bankLogo.ImageResource = null;
                _bankLogo.ImageUrl = null;
                _bankLogo.Visibility = ViewStates.Gone;
            }
        }
    }
}
