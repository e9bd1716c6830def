/*
 * Reacts to the apply page's navigation and loading. At each page start, the URL is compared with
 * the info's lists: first a return to vacancy details, then a return to the overview, then a
 * pattern that opens another vacancy. At each page finish, the configured script is run, the
 * loading indicator is hidden and the view is shown.
 */
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using MeltaVo.Core.Model.Vacancies;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesApply
{
    public class VacancyApplyWebViewClient : WebViewClient
    {
        private readonly Action _hideLoadingIndicator;
        private readonly Action _returnToVacanciesOverview;
        private readonly Action _returnToVacancyDetails;
        private readonly Action<string> _openAnotherVacancyDetail;
        private readonly VacancyApplyInfo _vacancyApplyInfo;
        private readonly string _javaScriptToManipulateHtml;

        public VacancyApplyWebViewClient(Action hideLoadingIndicator,
            Action returnToVacanciesOverview,
            Action returnToVacancyDetails,
            Action<string> openAnotherVacancyDetail,
            VacancyApplyInfo vacancyApplyInfo,
            string javaScriptToManipulateHtml)
        {
            _hideLoadingIndicator = hideLoadingIndicator;
            _returnToVacanciesOverview = returnToVacanciesOverview;
            _returnToVacancyDetails = returnToVacancyDetails;
            _openAnotherVacancyDetail = openAnotherVacancyDetail;
            _vacancyApplyInfo = vacancyApplyInfo;
            _javaScriptToManipulateHtml = javaScriptToManipulateHtml;
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);

            // Only exact matches count here, and they are checked first, so a URL in both lists
            // goes to the details.
            if (_vacancyApplyInfo.ReturnToVacancyDetailUrls != null && _vacancyApplyInfo.ReturnToVacancyDetailUrls.Any(item => item.Equals(url)))
            {
                _returnToVacancyDetails();
            }
            else if (_vacancyApplyInfo.ReturnToVacanciesOverviewUrls != null &&
                (_vacancyApplyInfo.ReturnToVacanciesOverviewUrls.Any(item => item.Equals(url))
                || _vacancyApplyInfo.ReturnToVacanciesOverviewUrls.Any(item => (item + "/").Equals(url))
                || _vacancyApplyInfo.ReturnToVacanciesOverviewUrls.Any(item => url.StartsWith(item + "?", StringComparison.InvariantCulture))))
            {
                _returnToVacanciesOverview();
            }
            else if (!string.IsNullOrEmpty(_vacancyApplyInfo.OpenOtherVacancyDetailUrlPattern) && new Regex(_vacancyApplyInfo.OpenOtherVacancyDetailUrlPattern, RegexOptions.IgnoreCase).Match(url).Success)
            {
                _openAnotherVacancyDetail(url);
            }
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            // The script runs inside an immediately invoked function, through a javascript: URL,
            // after every finished page.
            view.LoadUrl("javascript:(function() { " + _javaScriptToManipulateHtml + "})()");
            _hideLoadingIndicator();

            // The view is made visible here, after the script has been sent to the page.
            view.Visibility = ViewStates.Visible;
        }
    }
}
