/*
 * Holds the title and subtitle text views of a wizard step's header row, which the adapter fills
 * on bind, and hides the soft keyboard when the row is tapped.
 */
using System;
using Android.Content;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Fragments.Go.ViewHolders
{
    public class GoWizardStepHeaderViewHolder : RecyclerView.ViewHolder
    {
        private Context _context;

        public GoWizardStepHeaderViewHolder(Android.Views.View itemView) : base(itemView)
        {
            _context = itemView.Context;
            TextViewTitle = itemView.FindViewById<TextView>(Resource.Id.info_card_title);
            TextViewSubtitle = itemView.FindViewById<TextView>(Resource.Id.info_card_subtitle);
            // Tapping the header's background hides the keyboard, using the tapped view and the
            // row's context.
            itemView.Click += OnBackgroundClicked;
        }

        public TextView TextViewTitle { get; private set; }

        public TextView TextViewSubtitle { get; private set; }

        private void OnBackgroundClicked(object sender, EventArgs e)
        {
            KeyboardUtilities.HideKeyboard((View) sender, _context);
        }
    }
}
