/*
 * A list-row holder that finds its title, body, date and hide views once and forwards taps on the
 * hide layout to a callback with the row's message id. It fills no text itself; whoever binds it
 * sets the texts and MessageId, and the callback receives null if MessageId was never set.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MeltaVo.Core.Model.Messages;
using MeltaVo.Core.Model.Messages.Home;
using MeltaVo.Core.Model.Messages.Internal;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Fragments.Home.Broadcasts;
using System;
using static Android.Views.View;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class AvailabilityViewHolder : RecyclerView.ViewHolder
    {
        private readonly Action<string> hideButtonClick;

        /// <summary>
        /// The public setter lets the binder keep the id in step with the displayed message; a
        /// recycled holder keeps the previous id until it is set again.
        /// </summary>
        public string MessageId { get; set; }
        public TitleTextView TitleText { get; private set; }
        public AppCompatTextView MessageText { get; private set; }
        public AppCompatTextView DateText { get; private set; }
        public LinearLayout HideLayout { get; private set; }

        public AvailabilityViewHolder(View view, Action<string> onHideButtonClick) : base (view)
        {
            hideButtonClick = onHideButtonClick;

            TitleText = view.FindViewById<TitleTextView>(Resource.Id.homeMessage_TitleText);
            MessageText = view.FindViewById<AppCompatTextView>(Resource.Id.homeMessage_BodyText);
            DateText = view.FindViewById<AppCompatTextView>(Resource.Id.homeMessage_ShortDateText);
            HideLayout = view.FindViewById<LinearLayout>(Resource.Id.homeMessageAvailability_HideTextView);

            HideLayout.Click += OnHideButtonClick;
        }

        /// <summary>
        /// With a null callback, the tap does nothing.
        /// </summary>
        private void OnHideButtonClick(object sender, EventArgs e)
        {
            if (hideButtonClick != null)
            {
                hideButtonClick(MessageId);
            }
        }
    }
}
