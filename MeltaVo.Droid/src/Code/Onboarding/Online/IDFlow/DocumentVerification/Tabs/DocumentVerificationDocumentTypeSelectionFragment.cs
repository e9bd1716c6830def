/*
 * Shows the list of identification document types inside the document verification tab pager and
 * passes item taps through the adapter to the view model's DocumentTypeClickCommand. A binding
 * copies the view model's LoaderTask.IsNotCompleted into LoadingNotCompleted, whose setter asks
 * the hosting tab bar activity to show or hide its blocking loader. A quick support dialog is
 * built when the view is created. Its open, dismiss and close events are attached in OnResume and
 * detached in OnPause, so the handlers are live only while the fragment is resumed.
 */
using System;
using System.Collections.Generic;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs.DocumentTypeSelection;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Droid.Source.Layouts.Dialogs;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs
{
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof(DocumentVerificationTabBarViewModel))]
    [Register(nameof(DocumentVerificationDocumentTypeSelectionFragment))]
    public class DocumentVerificationDocumentTypeSelectionFragment : BaseTabFragment<DocumentVerificationDocumentTypeSelectionViewModel>
    {
        View _rootView;
        private ListView _listView;
        private DocumentTypeSelectionAdapter _adapter;

        private QuickSupportDialog _quickSupportDialog;

        private bool _loadingNotCompleted;

        /// <summary>
        /// Each assignment is forwarded to the host activity's BlockingLoaderPresenter, tagged with
        /// this view model's type name as the requester. If the fragment is not hosted by
        /// DocumentVerificationTabBarActivity, only the backing field changes.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                if (Activity is DocumentVerificationTabBarActivity documentVerificationTabBarActivity)
                {
                    documentVerificationTabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(DocumentVerificationDocumentTypeSelectionViewModel));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Runs before BindingInflate and before BindingContext is handed to the adapter, since
            // both read the binding context.
            this.EnsureBindingContextIsSet();

            // The dialog is created only when Activity is available. Otherwise the field stays
            // null, and every later use goes through a null check or a null-conditional call.
            SetupQuickSupportDialog();

            _rootView = this.BindingInflate(Resource.Layout.DocumentVerificationDocumentTypeFragment, null);

            _listView = _rootView.FindViewById<ListView>(Resource.Id.document_verification_list_view);

            // If the binding context is not an IMvxAndroidBindingContext, the cast passes null.
            // The click command reference is copied once here, so a command the view model assigns
            // later is not seen by the adapter.
            _adapter = new DocumentTypeSelectionAdapter(BindingContext as IMvxAndroidBindingContext)
            {
                IdentificationDocumentTypeClickCommand = ViewModel.DocumentTypeClickCommand
            };

            _listView.Adapter = _adapter;

            SetBehaviour();

            SetDataBinding();

            return _rootView;
        }


        private void SetBehaviour()
        {
            // Keeps the list from passing its scroll gestures to a nested-scrolling parent.
            _listView.NestedScrollingEnabled = false;
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<DocumentVerificationDocumentTypeSelectionFragment, DocumentVerificationDocumentTypeSelectionViewModel>();

            // Each change in the loader task's completion state runs the LoadingNotCompleted
            // setter, which drives the activity-wide loader.
            bindingSet.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);

            bindingSet.Apply();
        }

        public override void OnResume()
        {
            base.OnResume();

            // These subscriptions are matched by removals in OnPause, so repeated resume and pause
            // cycles never stack duplicate handlers.
            ViewModel.OnOpenQuickSupportCommandSuccess += OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView += OnWillSupportToSupportView;

            // The dialog is null when Activity was missing during OnCreateView.
            if (_quickSupportDialog != null)
            {
                _quickSupportDialog.CloseDialogRequested += OnCloseQuickSupportDialog;
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            ViewModel.OnOpenQuickSupportCommandSuccess -= OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView -= OnWillSupportToSupportView;

            if (_quickSupportDialog != null)
            {
                _quickSupportDialog.CloseDialogRequested -= OnCloseQuickSupportDialog;
            }
        }

        private void SetupQuickSupportDialog()
        {
            if (Activity == null)
            {
                return;
            }

            _quickSupportDialog = new QuickSupportDialog(Activity);
            _quickSupportDialog.SetCanceledOnTouchOutside(false);
        }

        private void OnWillSupportToSupportView(object sender, EventArgs e)
        {
            // Closes any open quick support dialog before the view model moves to the full support
            // view.
            _quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(object sender, List<SupportUserReplyButton> buttons)
        {
            // Displays the view model's title together with the reply buttons delivered by the
            // event.
            _quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
        }

        private void OnCloseQuickSupportDialog(object sender, EventArgs e)
        {
            // Closing the dialog runs the view model's close command without awaiting it. The
            // command does nothing if the view model or the command is null.
            ViewModel?.CloseQuickSupportCommand?.ExecuteAsync();
        }
    }
}
