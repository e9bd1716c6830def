/*
 * Hands a WebView's file-chooser request to a caller-supplied action, passing the callback that
 * must later receive the chosen files, instead of letting the default chooser run.
 */
using System;
using Android.Webkit;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesApply
{
    public class CustomWebChromeClient : WebChromeClient
    {
        public CustomWebChromeClient(Action<IValueCallback> onShowFileChooserAction)
        {
            _onFileChooserAction = onShowFileChooserAction;
        }

        #region Methods

        public override bool OnShowFileChooser(Android.Webkit.WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {
            _onFileChooserAction(filePathCallback);
            // Returning true tells WebView the request is handled here, so the supplied action
            // becomes responsible for eventually invoking filePathCallback.
            return true;
        }

        #endregion

        #region Fielf

        private Action<IValueCallback> _onFileChooserAction;

        #endregion
    }
}
