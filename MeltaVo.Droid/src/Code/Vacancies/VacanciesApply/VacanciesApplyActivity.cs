/*
 * Loads the apply page from the view model in a web view and passes the page's file-upload
 * requests to the Android content picker. OnCreate finds the header and web view, then binds; the
 * binding sets VacancyApplyInfo, whose setter sets up the web view's clients and loads the URL.
 * When the page asks for a file, the chrome client calls OnShowFileChooser, which keeps the page's
 * callback and starts a chooser. OnActivityResult gives the chosen file, or null, back to that
 * callback and clears it.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Google.Android.Material.TextField;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Code.Vacancies.VacanciesApply;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Core.Model.Vacancies;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Loaders;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesApply
{
    [Activity(Label = "Vacancies apply", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class VacanciesApplyActivity : BaseActivity<VacanciesApplyViewModel>
    {
        private const int _fileChooserResultCode = 1;

        private Header _header;
        private WebView _webView;
        private IValueCallback _uploadMessage;
        private VacancyApplyInfo _vacancyApplyInfo;

        /// <summary>
        /// Each read creates a new BlockingLoader; it is read once, in SetDataBinding.
        /// </summary>
        private IBlockingLoader _blockingLoader => new BlockingLoader(this);

        public VacancyApplyInfo VacancyApplyInfo
        {
            get => _vacancyApplyInfo;
            // Every assignment, including the one the binding makes, sets up the web view again
            // and reloads the URL, so _webView must already be found.
            set 
            {
                _vacancyApplyInfo = value;
                OpenUrlInWebView();
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.vacancies_apply_layout);

            _header = FindViewById<Header>(Resource.Id.vacancies_apply_layout_header);
            _webView = FindViewById<WebView>(Resource.Id.vacancies_apply_webview);

            // This runs after FindViewById because applying the binding can set VacancyApplyInfo,
            // whose setter uses _webView.
            SetDataBinding();
        }

        protected override void OnPause()
        {
            base.OnPause();

            if (_webView != null && BaseContext != null)
            {
                KeyboardUtilities.HideKeyboard(_webView, BaseContext);
            }
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<VacanciesApplyActivity, VacanciesApplyViewModel>();

            bindingSet.Bind(_blockingLoader).For(p => p.Active).To(vm => vm.LoaderTask.IsNotCompleted);

            bindingSet.Bind(this).For(view => view.VacancyApplyInfo).To(vm => vm.VacancyApplyInfo);
            bindingSet.Apply();
        }

        private void OpenUrlInWebView()
        {
            // A null info or an empty URL leaves the web view untouched.
            if (!string.IsNullOrEmpty(VacancyApplyInfo?.VacancyApplyUrl))
            {
                // JavaScript is needed for the script the web view client injects when each page
                // finishes.
                _webView.Settings.JavaScriptEnabled = true;
                _webView.SetWebChromeClient(new CustomWebChromeClient(OnShowFileChooser));
                _webView.SetWebViewClient(new VacancyApplyWebViewClient(hideLoadingIndicator: ViewModel.HideLoadingIndicator,
                        returnToVacanciesOverview: () => ViewModel.ReturnToVacanciesOverview(),
                        returnToVacancyDetails: () => ViewModel.ReturnToVacancyDetails(),
                        openAnotherVacancyDetail: (s) => ViewModel.OpenOtherVacancyDetail(s),
                        vacancyApplyInfo: ViewModel.VacancyApplyInfo,
                        javaScriptToManipulateHtml: ViewModel.JavaScriptToManipulateHtml));

                _webView.LoadUrl(VacancyApplyInfo.VacancyApplyUrl);
            }
        }

        private void OnShowFileChooser(IValueCallback valueCallback)
        {
            // The callback is kept until OnActivityResult sees the matching request code.
            _uploadMessage = valueCallback;
            Intent intent = new Intent(Intent.ActionGetContent);
            intent.AddCategory(Intent.CategoryOpenable);
            intent.SetType("*/*");
            StartActivityForResult(Intent.CreateChooser(intent, "File Chooser"), _fileChooserResultCode);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            if (requestCode == _fileChooserResultCode)
            {
                // With no pending callback the method returns here, before base.OnActivityResult
                // runs.
                if (_uploadMessage == null)
                {
                    return;
                }

                // A cancelled pick or a missing intent gives null, so the page's pending upload
                // gets no file.
                Android.Net.Uri[] result = data == null || resultCode != Android.App.Result.Ok ? null : new Android.Net.Uri[] { data.Data };

                try
                {
                    _uploadMessage.OnReceiveValue(result);
                }
                catch (Exception ex)
                {
                    LogTrace.TaggedTrace(nameof(VacanciesApplyActivity), "Failed to open filechooser for file upload.", ex);
                }

                // Clearing the callback makes any later result with this code return early at the
                // check above.
                _uploadMessage = null;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
