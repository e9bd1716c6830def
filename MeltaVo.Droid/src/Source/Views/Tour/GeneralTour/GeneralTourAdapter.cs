/*
 * Fills the tour pager's pages from TourPage specs and picks one of two layouts by IsFinishPage.
 * Content pages get a title, an image, body text and the text of the next button. The finish page
 * reuses the title, image and body views, putting SecondTitle in the body. It also shows up to
 * three buttons, which run the async commands given to the constructor. Their handlers are
 * detached and attached again on each bind.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MvvmCross.Commands;
using MeltaVo.Core.ViewModels.Tour;

namespace MeltaVo.Droid.Source.Views.Tour.GeneralTour
{
    /// <summary>
    /// Pager adapter for the general tour: content pages show an image, title, body and a next
    /// button; the finish page offers login, a new account and guest access.
    /// </summary>
    public class GeneralTourAdapter : BaseTourAdapter
    {
        /// <summary>
        /// Any of these may be null; the click handlers use ?. so a null command leaves its button
        /// doing nothing.
        /// </summary>
        private readonly IMvxAsyncCommand _loginCommand;
        private readonly IMvxAsyncCommand _createAccountCommand;
        private readonly IMvxAsyncCommand _loginAnonymousCommand;

        public GeneralTourAdapter(List<TourPage> pageSpecifications, Action<int> btnClick,
            IMvxAsyncCommand loginCommand, IMvxAsyncCommand createAccountCommand, IMvxAsyncCommand loginAnonymousCommand)
            : base(pageSpecifications, btnClick)
        {
            _loginCommand = loginCommand;
            _createAccountCommand = createAccountCommand;
            _loginAnonymousCommand = loginAnonymousCommand;
        }

        protected override int GetPageResource(int position, TourPage pageSpec)
        {
            return pageSpec.IsFinishPage
                ? Resource.Layout.view_general_tour_finish_page
                : Resource.Layout.view_general_tour_page;
        }

        /// <summary>
        /// The finish page has no continue button; its own buttons run the view model's commands.
        /// </summary>
        protected override int GetContinueButtonResource(int position)
        {
            // PageSpecs is indexed directly, so position must lie within the page list.
            return PageSpecs[position].IsFinishPage ? 0 : Resource.Id.button_general_tour_page_next;
        }

        protected override void BindTourInformation(int position, View pageView, TourPage pageInfo)
        {
            pageView.FindViewById<AppCompatTextView>(Resource.Id.text_general_tour_page_title).Text = pageInfo.Title;
            // Both layouts must contain the title and image ids, since these lookups run before
            // the page kind is checked.
            ApplyImageByName(pageView.Context, pageInfo.RoundedImageName1, pageView.FindViewById<ImageView>(Resource.Id.img_general_tour_page_image));

            var body = pageView.FindViewById<AppCompatTextView>(Resource.Id.text_general_tour_page_body);
            if (!pageInfo.IsFinishPage)
            {
                body.Text = pageInfo.BodyText1;
                pageView.FindViewById<AppCompatButton>(Resource.Id.button_general_tour_page_next).Text = pageInfo.NextButtonText;
                // Returning here keeps content pages from looking up the finish buttons.
                return;
            }

            // The finish layout must also contain the body id, which shows SecondTitle instead of
            // BodyText1.
            body.Text = pageInfo.SecondTitle;
            // Login is always visible; the other two follow EnableNewAccount and EnableGuestMode,
            // and Gone also frees their space.
            SetupFinishButton(pageView, Resource.Id.button_general_tour_finish_login, pageInfo.LoginButtonText, true, OnLoginClicked);
            SetupFinishButton(pageView, Resource.Id.button_general_tour_finish_newaccount, pageInfo.NewAccountButtonText, pageInfo.EnableNewAccount, OnNewAccountClicked);
            SetupFinishButton(pageView, Resource.Id.button_general_tour_finish_guest, pageInfo.GuestButtonText, pageInfo.EnableGuestMode, OnGuestClicked);
        }

        /// <summary>
        /// The handler is removed before it is added, so a cached page bound again does not run the
        /// command twice.
        /// </summary>
        private static void SetupFinishButton(View pageView, int buttonId, string text, bool visible, EventHandler handler)
        {
            var button = pageView.FindViewById<AppCompatButton>(buttonId);
            button.Text = text;
            button.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            // Handlers made from the same instance method on the same object compare equal, so
            // this removes the one added by an earlier bind.
            button.Click -= handler;
            button.Click += handler;
        }

        private void OnLoginClicked(object sender, EventArgs e) => _loginCommand?.ExecuteAsync();

        private void OnNewAccountClicked(object sender, EventArgs e) => _createAccountCommand?.ExecuteAsync();

        private void OnGuestClicked(object sender, EventArgs e) => _loginAnonymousCommand?.ExecuteAsync();
    }
}
