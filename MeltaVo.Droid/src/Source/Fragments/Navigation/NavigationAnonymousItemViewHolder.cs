/*
 * Holds the views of the guest header row, which invites the user to create an account or log in.
 * The constructor finds the title, body and two button views. It routes both button clicks into
 * action properties that the adapter fills in when it binds the row. Because of this, one holder
 * can be rebound without attaching its click handlers again.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.SubViewModels.Navigation.Model;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Utilities;
using System;

namespace MeltaVo.Droid.Source.Fragments.Navigation
{
    public class NavigationAnonymousItemViewHolder : RecyclerView.ViewHolder
    {
        public TextView TitleTextView { get; private set; }
        public TextView BodyTextView { get; private set; }
        public AppCompatButton CreateAccountButton { get; private set; }
        public AppCompatButton LoginButton { get; private set; }

        public NavigationAnonymousItemViewHolder(View view) : base(view)
        {
            TitleTextView = view.FindViewById<TextView>(Resource.Id.navigation_anonymous_item_title);
            BodyTextView = view.FindViewById<TextView>(Resource.Id.navigation_anonymous_item_body);
            CreateAccountButton = view.FindViewById<AppCompatButton>(Resource.Id.navigation_anonymous_item_account_btn);
            LoginButton = view.FindViewById<AppCompatButton>(Resource.Id.navigtion_anonymous_item_login_btn);

            // Handlers are attached only here, once; rebinding replaces the actions, so a click
            // never fires twice.
            CreateAccountButton.Click += AccountButtonClicked;
            LoginButton.Click += LoginButtonClicked;
        }

        private void AccountButtonClicked(object sender, EventArgs e)
        {
            AccountClickCommand?.Invoke();
        }

        private void LoginButtonClicked(object sender, EventArgs e)
        {
            LoginClickCommand?.Invoke();
        }

        /// <summary>
        /// Null until the adapter binds the row; a click before then does nothing because of the
        /// null-conditional invoke.
        /// </summary>
        public Action AccountClickCommand { get; set; }

        public Action LoginClickCommand { get; set; }
    }
}
