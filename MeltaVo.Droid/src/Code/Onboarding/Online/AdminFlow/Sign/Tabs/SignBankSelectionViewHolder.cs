/*
 * Holds one bank row. The constructor finds the logo image and the card, then lays the card out
 * horizontally with padding and spacing of 10, centred vertically. UpdateView shows or hides the
 * logo based on the bound BankInfo.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MeltaVo.Core.Code.Onboarding.Common;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Core.Enums;
using Android.Graphics;
using MileFen.Droid.Source.Extentions;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.Sign.Tabs
{
    public class SignBankSelectionViewHolder : ListViewViewHolder
    {
        ImageView _bankLogo;
        Card _card;

        public SignBankSelectionViewHolder(View view, IMvxAndroidBindingContext context)
            : base(view, context)
        {
            _bankLogo = view.FindViewById<ImageView>(Resource.Id.bankImage);
            _card = view.FindViewById<Card>(Resource.Id.card);

            _card.ViewOrientation = ViewOrientation.Horizontal;
            _card.Padding = 10;
            _card.Spacing = 10;
            _card.SetGravity(GravityFlags.CenterVertical);
        }

        public void UpdateView()
        {
            // The logo is shown only for a BankInfo with a non-null UrlImage, and the placeholder
            // is set before the URL. Anything else clears both and hides the image, so a recycled
            // holder never keeps the previous bank's logo.
            if (DataContext is BankInfo item && item.UrlImage != null)
            {
                _bankLogo.ImageResource = item.PlaceholderIconName;
                _bankLogo.ImageUrl = item.UrlImage;
                _bankLogo.IsHidden = false;
            }
            else
            {
                _bankLogo.ImageResource = null;
                _bankLogo.ImageUrl = null;
                _bankLogo.IsHidden = true;
            }
        }
    }
}
