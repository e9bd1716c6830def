/*
 * Watches the WebView that loads a verification image. It runs the error command when WebView
 * reports a load error, and when the page finishes it resizes the view by image kind before
 * running the loaded command. Both commands are started with ExecuteAsync and not awaited.
 */
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using MvvmCross.Commands;
using Android.Util;
using Android.Widget;

namespace MeltaVo.Droid.Code.UserVerification.Common
{
    public class UserVerificationWebViewClient : WebViewClient
    {
        private IMvxAsyncCommand _attachmentLoadedCorrectCommand;
        private IMvxAsyncCommand _errorOccuredCommand;

        /// <summary>
        /// These are public and read on each OnPageFinished, so changes after construction affect
        /// the next finished load. Landscape is checked first and wins if both are true.
        /// </summary>
        public bool IsLandscapeImage;
        public bool IsSelfieImage;

        public UserVerificationWebViewClient(IMvxAsyncCommand attachmentLoadedCorrectCommand, IMvxAsyncCommand errorOccuredCommand, bool isLandscapeImage, bool isSelfieImage)
        {
            _attachmentLoadedCorrectCommand = attachmentLoadedCorrectCommand;
            _errorOccuredCommand = errorOccuredCommand;
            IsLandscapeImage = isLandscapeImage;
            IsSelfieImage = isSelfieImage;
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            _errorOccuredCommand?.ExecuteAsync(null);
            base.OnReceivedError(view, request, error);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            if (IsLandscapeImage)
            {
                // Wrap content in both directions lets the landscape content size the view itself.
                view.LayoutParameters = new LinearLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
            } else if (IsSelfieImage)
            {
                // 250 dp converted to pixels for the current density and truncated by the int
                // cast; for example, density 2.0 gives 500 px.
                var scaleFactor = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 250, view.Context.Resources.DisplayMetrics);
                view.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, scaleFactor);
            } else 
            {
                var scaleFactor = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 250, view.Context.Resources.DisplayMetrics);
                view.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, scaleFactor);
            }

            _attachmentLoadedCorrectCommand?.ExecuteAsync(null);
        }
    }
}
