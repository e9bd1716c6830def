/*
 * WebView client that reports page loads and load errors to two caller-supplied commands, starting
 * them without awaiting. A finished load runs the success command unless the same URL finished
 * just before. Any received error runs the error command, including errors for subresources, so
 * both commands can fire for one load.
 */
using System;
using Android.OS;
using Android.Webkit;
using MvvmCross.Commands;

namespace MeltaVo.Droid.Code.Common.WebView
{
    public class FileWebViewClient : Android.Webkit.WebViewClient
    {
        private readonly IMvxAsyncCommand _attachmentLoadedCorrectCommand;
        private readonly IMvxAsyncCommand _errorOccuredCommand;
        private string _previousFinishedPage = string.Empty;


        public FileWebViewClient(IMvxAsyncCommand attachmentLoadedCorrectCommand, IMvxAsyncCommand errorOccuredCommand)
        {
            _attachmentLoadedCorrectCommand = attachmentLoadedCorrectCommand;
            _errorOccuredCommand = errorOccuredCommand;
        }

        public override void OnReceivedError(Android.Webkit.WebView view, IWebResourceRequest request, WebResourceError error)
        {
            _errorOccuredCommand?.ExecuteAsync();
            base.OnReceivedError(view, request, error);
        }

        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            base.OnPageFinished(view, url);

            // Only consecutive repeats are skipped: finishing a, then a, runs the command once,
            // while a, b, a runs it three times. The empty start value makes the first finish
            // always run it.
            if (string.IsNullOrEmpty(_previousFinishedPage) || !url.Equals(_previousFinishedPage))
            {
                _attachmentLoadedCorrectCommand?.ExecuteAsync();
            }

            _previousFinishedPage = url;
        }
    }
}
