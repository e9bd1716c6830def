/*
 * Builds the pages of a tour pager, each either a text page or a finish page, chosen by the page's
 * IsFinishPage flag. Text pages get a title, subtitle and image; the finish page gets button
 * labels, a terms note and HTML terms shown in a WebView. Accept and cancel handlers are attached
 * when the finish page is bound and removed in DestroyItem, and they forward to commands on the
 * NetworkTourFinishedPage. The most recently bound finish page and its WebView are kept in fields,
 * which TermsContent and the click handlers act on.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.ViewModels.Tour;

namespace MeltaVo.Droid.Source.Views.Tour.Network
{
    public class NetworkTourAdapter : BaseTourAdapter
	{
        /// <summary>
        /// Both stay null until a finish page is bound; later bindings overwrite them.
        /// </summary>
        private WebView _contentsWebView;
        private NetworkTourFinishedPage _networkTourFinishedPage;
        private string _textContentTitle = string.Empty;
        private string _textContentSubtitle = string.Empty;
        private string _disciplinesTitleText = string.Empty;
        private string _expectFromNetworkTitleText = string.Empty;
        private string _offerToNetworkTitleText = string.Empty;
        private string _editButtonText = string.Empty;
        private string _moreInfoText = string.Empty;
        private string _saveText = string.Empty;
        private string _termsAcceptedText = string.Empty;

        private string _termsContent = string.Empty;

        public NetworkTourAdapter(List<TourPage> pageSpecifications, Action<int> btnClick)
            : base(pageSpecifications, btnClick)
        {
        }

        /// <summary>
        /// Setting the value stores the HTML and, once a finish-page WebView exists, loads it at
        /// once. A value set earlier is only stored, and binding a finish page replaces it with
        /// that page's own terms text.
        /// </summary>
        public string TermsContent
        {
            get
            {
                return _termsContent;
            }
            set
            {
                _termsContent = value;
                if (_contentsWebView != null)
                {
                    LoadTerms(value);
                }
            }
        }

        /// <summary>
        /// Only IsFinishPage decides the layout; position is not used.
        /// </summary>
        protected override int GetPageResource(int position, TourPage pageSpec)
        {
            if (pageSpec.IsFinishPage)
            {
                return Resource.Layout.view_network_tour_finish_page;
            }
            return Resource.Layout.view_newwork_tour_text;
        }

        /// <summary>
        /// Only finish pages get button handlers; text pages take Title, BodyText1 and the image
        /// named by RoundedImageName1.
        /// </summary>
        protected override void BindTourInformation(int position, View pageView, TourPage pageInfo)
        {
            if (pageInfo.IsFinishPage)
            {
                SetValues(pageView, pageInfo);
                SetClickHandlers(pageView);
            }
            else
            {
                var textTitle = pageView.FindViewById<AppCompatTextView>(Resource.Id.text_introduction_intro_section_title);
                var textSubtitle = pageView.FindViewById<AppCompatTextView>(Resource.Id.text_introduction_intro_section_subtitle);
                var img = pageView.FindViewById<ImageView>(Resource.Id.img_introduction_intro_section_profileimage);

                textTitle.Text = pageInfo.Title;
                textSubtitle.Text = pageInfo.BodyText1;
                ApplyImageByName(pageView.Context, pageInfo.RoundedImageName1, img);
            }
        }

        /// <summary>
        /// Handlers are removed only for finish pages, matching BindTourInformation, which attaches
        /// them only there, so the buttons no longer call into this adapter once the page is
        /// destroyed.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var view = @object as View;
            if (PageSpecs[position].IsFinishPage)
            {
                RemoveClickHandlers(view);
            }
            base.DestroyItem(container, position, @object);
        }

        private void SetValues(View pageView, TourPage pageInfo)
        {
            _networkTourFinishedPage = pageInfo as NetworkTourFinishedPage;

            // The WebView must be stored before TermsContent is assigned below, because the setter
            // loads content only when this field is non-null.
            _contentsWebView = pageView.FindViewById<WebView>(Resource.Id.webview_network_tour_finish_page);
            // A transparent background lets the page layout show behind the web content.
            _contentsWebView?.SetBackgroundColor(Android.Graphics.Color.Transparent);

            var acceptButton = pageView.FindViewById<AppCompatButton>(Resource.Id.button_network_tour_finish_page_accept);
            var cancelButton = pageView.FindViewById<AppCompatButton>(Resource.Id.button_network_tour_finish_page_cancel);
            acceptButton.Text = _networkTourFinishedPage.AcceptButtonText;
            cancelButton.Text = _networkTourFinishedPage.CancelButtonText;

            var termsHintNote = pageView.FindViewById<TextView>(Resource.Id.textview_network_tour_finish_page_termsscrolldown);
            termsHintNote.Text = _networkTourFinishedPage.TranslatedTermsNoteText;

            // Assigned through the property setter, so the terms load into the WebView just found.
            TermsContent = _networkTourFinishedPage?.TranslatedAgreeTermsText;
        }

        /// <summary>
        /// The string is loaded as HTML with null base and history URLs; the default encoding is
        /// also set to UTF-8, so non-ASCII text in the terms displays as written.
        /// </summary>
        private void LoadTerms(string termsContent)
        {
            if (_contentsWebView != null)
            {
                _contentsWebView.Settings.DefaultTextEncodingName = "UTF-8";
                _contentsWebView.LoadDataWithBaseURL(null, termsContent, "text/html", "charset=UTF-8", null);
            }
        }

        /// <summary>
        /// Uses the same view IDs as SetValues and RemoveClickHandlers, so exactly these buttons
        /// gain and later lose the handlers; a missing button is skipped.
        /// </summary>
        private void SetClickHandlers(View pageView)
        {
            var acceptButton = pageView.FindViewById<AppCompatButton>(Resource.Id.button_network_tour_finish_page_accept);
            var cancelButton = pageView.FindViewById<AppCompatButton>(Resource.Id.button_network_tour_finish_page_cancel);

            if (acceptButton != null)
            {
                acceptButton.Click += OnAcceptButtonClicked;
            }
            if (cancelButton != null)
            {
                cancelButton.Click += OnCancelButtonClicked;
            }
        }

        private void RemoveClickHandlers(View pageView)
        {
            var acceptButton = pageView.FindViewById<AppCompatButton>(Resource.Id.button_network_tour_finish_page_accept);
            var cancelButton = pageView.FindViewById<AppCompatButton>(Resource.Id.button_network_tour_finish_page_cancel);

            if (acceptButton != null)
            {
                acceptButton.Click -= OnAcceptButtonClicked;
            }
            if (cancelButton != null)
            {
                cancelButton.Click -= OnCancelButtonClicked;
            }
        }

        /// <summary>
        /// TermsAccepted is set on the page model before AcceptButtonCommand runs with true, so the
        /// flag is already set when the command executes. Nothing happens if no finish page has
        /// been bound.
        /// </summary>
        private void OnAcceptButtonClicked(object sender, EventArgs e)
        {
            if (_networkTourFinishedPage != null)
            {
                _networkTourFinishedPage.TermsAccepted = true;
                _networkTourFinishedPage?.AcceptButtonCommand.Execute(true);
            }
        }

        /// <summary>
        /// Runs CancelButtonCommand with a null parameter and leaves TermsAccepted unchanged.
        /// </summary>
        private void OnCancelButtonClicked(object sender, EventArgs e)
        {
            if (_networkTourFinishedPage != null)
            {
                _networkTourFinishedPage?.CancelButtonCommand.Execute(null);
            }
        }
    }
}
