/*
 * Shows the view model's terms text as HTML in a WebView. OnCreate resolves the header and the
 * WebView, hooks the header's left button to BackCommand and loads the content; OnDestroy unhooks
 * the button. Nothing is loaded when the WebView, the view model or the translated text is
 * missing.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Webkit;
using Android.Views;
using Android.OS;
using MeltaVo.Core.ViewModels.Network;
using MeltaVo.Droid.Source.Widgets;
using System;

namespace MeltaVo.Droid.Source.Views.Network.Terms
{
    [Activity(Label = "Network Terms and Conditions", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
    public class NetworkContactTermsView : BaseView<NetworkContactTermsViewModel>
    {
        /// <summary>
        /// Used both as the WebView's default encoding and as the encoding argument of the load,
        /// matching the charset in DefaultMimeType.
        /// </summary>
        private const string DefaultEncodingName = "UTF-8";
        private const string DefaultMimeType = "text/html; charset=UTF-8";

        private AutoSizingHeaderWidgetView _header;
        private WebView _termsWebview;

        public NetworkContactTermsView() : base(Resource.Layout.network_contact_terms_view)
        {
        } 
         
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Views are resolved first. The two steps after it check these fields for null and do
            // nothing if a lookup failed.
            ResolveViewReferences();
            SetupHeaderBackButtonInteractionHandlers();

            LoadTermsWebContent();
        }
        
        /// <summary>
        ///     Resolve references to views on inflated layout
        /// </summary>
        private void ResolveViewReferences()
        {
            _header = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.headerWidgetView);
            _termsWebview = FindViewById<WebView>(Resource.Id.terms_webview);
        }
        
        /// <summary>
        ///     Setup header back button event handlers
        /// </summary>
        private void SetupHeaderBackButtonInteractionHandlers()
        {
            if (_header != null)
            {
                _header.OnLeftButtonClicked += OnHeaderLeftButtonClicked;
            }
        }
        
        /// <summary>
        ///     Teardown header back button event handlers
        /// </summary>
        private void TeardownHeaderBackButtonInteractionHandlers()
        {
            if (_header != null)
            {
                _header.OnLeftButtonClicked -= OnHeaderLeftButtonClicked;
            }
        }

        /// <summary>
        ///     OnHeaderLeftButtonClicked event
        /// </summary>
        private async void OnHeaderLeftButtonClicked(object sender, EventArgs e)
        {
            await ViewModel?.BackCommand?.ExecuteAsync();
        }
        
        /// <summary>
        ///     Load terms web content and configure WebView
        /// </summary>
        private void LoadTermsWebContent()
        {
            if (_termsWebview != null &&
                ViewModel != null &&
                !string.IsNullOrEmpty(ViewModel.TranslatedAgreeTermsText))
            {
                _termsWebview.Settings.DefaultTextEncodingName = DefaultEncodingName;
                // The text is loaded as-is with the UTF-8 encoding, so the HTML text is read
                // without URL parsing.
                _termsWebview.LoadDataWithBaseURL(null, ViewModel.TranslatedAgreeTermsText, DefaultMimeType, DefaultEncodingName, null);
                // Renders the WebView on a software layer. With the transparent background, the
                // activity's layout shows behind the text.
                _termsWebview.SetLayerType(LayerType.Software, null);
                _termsWebview.SetBackgroundColor(Color.Transparent);
            }
        }

        protected override void OnDestroy()
        {
            // Unhooks the handler added in OnCreate before the base teardown.
            TeardownHeaderBackButtonInteractionHandlers();
            base.OnDestroy();
        }
    }
}
