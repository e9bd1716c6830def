/*
 * Reports WebView load results through two async commands, either of which may be null and is then
 * skipped. Any received error runs the error command, and a finished page runs the loaded command
 * unless its URL matches the last finished one.
 */
using System;
using Android.Webkit;
using MvvmCross.Commands;

namespace MeltaVo.Droid.Code.Expenses.ExpensesPreview
{
    public class ExpensesPreviewWebViewClient : WebViewClient
    {
        private IMvxAsyncCommand _attachmentLoadedCorrectCommand;
        private IMvxAsyncCommand _errorOccuredCommand;
        private string _previousFinishedPage = string.Empty;

        public ExpensesPreviewWebViewClient(IMvxAsyncCommand attachmentLoadedCorrectCommand, IMvxAsyncCommand errorOccuredCommand)
        {
            _attachmentLoadedCorrectCommand = attachmentLoadedCorrectCommand;
            _errorOccuredCommand = errorOccuredCommand;
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            _errorOccuredCommand?.Execute(null);
            base.OnReceivedError(view, request, error);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            // The last URL is kept so a second finish callback for the same page, e.g. "a.pdf"
            // after "a.pdf", does not run the loaded command again; an error does not stop this
            // command.
            if (string.IsNullOrEmpty(_previousFinishedPage) || !url.Equals(_previousFinishedPage))
                _attachmentLoadedCorrectCommand?.Execute(null);
            _previousFinishedPage = url;
        }
    }
}
