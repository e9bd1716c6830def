/*
 * Shows the tab page where the user picks the country that issued their document, inside the view
 * pager of the preboarding tab bar activity. The input field cannot take focus. A focus attempt on
 * it runs OpenCountrySearchPageCommand, just as a tap on its image button does. The view model's
 * LoaderTask state reaches the host activity's blocking loader presenter through
 * LoadingNotCompleted.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.InputFields;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Code.Onboarding.Preboarding.Tabs;
using MeltaVo.Core.Code.Onboarding.Preboarding.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Preboarding.TabBar;
using MeltaVo.Droid.Source.Layouts;
using System;

namespace MeltaVo.Droid.Code.Onboarding.Preboarding.Tabs
{
    /// <summary>
    /// Presented as a page of the view pager with id preboardingTabbarController, in the activity
    /// that hosts PreboardingTabBarViewModel. Register fixes the Java class name.
    /// </summary>
    [Register("meltavo.droid.code.onboarding.preboarding.tabs.PreboardingDocumentIssuedCountryFragment")]
    [MvxViewPagerFragmentPresentation(
            ViewPagerResourceId = Resource.Id.preboardingTabbarController,
            ActivityHostViewModelType = typeof(PreboardingTabBarViewModel)
        )]
    public class PreboardingDocumentIssuedCountryFragment : BaseTabFragment<PreboardingDocumentIssuedCountrySubViewModel>
    {
        private ActionInputFieldWithFeedback _actionInputFieldWithFeedbackTextCountry;

        private bool _loadingNotCompleted;

        /// <summary>
        /// Bound to LoaderTask.IsNotCompleted. The setter forwards each new state to the presenter
        /// shared by the host activity.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                // Before the fragment is attached, or when it is hosted by another activity type,
                // the cast yields null and the value is only stored.
                var activity = Activity as PreboardingTabBarActivity;
                if (activity != null)
                {
                    // The key is the sub view model's name, which differs from the key the terms
                    // tab passes to the same presenter.
                    activity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(PreboardingDocumentIssuedCountrySubViewModel));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context must be set before BindingInflate so the layout's bindings
            // resolve against this fragment's view model.
            this.EnsureBindingContextIsSet();

            // Inflated without a parent. The fragment framework adds the returned view to its
            // container.
            var view = this.BindingInflate(Resource.Layout.view_preboarding_country_selection, null);

            _actionInputFieldWithFeedbackTextCountry = view.FindViewById<ActionInputFieldWithFeedback>(Resource.Id.actioninputfieldwithFeedbackfTextCountry);

            // Both calls use the input field found just above, so they must come after the lookup.
            SetBehaviour();
            SetDataBinding();

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Subscribed only while the fragment is resumed and removed in OnPause. A paused
            // fragment never opens the search page, and the handler is never added twice.
            _actionInputFieldWithFeedbackTextCountry.FocusRequestedWhileNotFocusable += OnLocationInputFieldFocusRequested;
        }

        public override void OnPause()
        {
            base.OnPause();
            
            _actionInputFieldWithFeedbackTextCountry.FocusRequestedWhileNotFocusable -= OnLocationInputFieldFocusRequested;
        }

        private void SetBehaviour()
        {
            // The field is not edited in place. Attempts to focus it are handled by
            // OnLocationInputFieldFocusRequested, which opens the search page.
            _actionInputFieldWithFeedbackTextCountry.IsFocusable = false;
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<PreboardingDocumentIssuedCountryFragment, PreboardingDocumentIssuedCountrySubViewModel>();
            bindingSet.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);
            bindingSet.Bind(_actionInputFieldWithFeedbackTextCountry.ImageButton).For(v => v.ImageResource).To(vm => vm.ImageResourceCountry);
            bindingSet.Bind(_actionInputFieldWithFeedbackTextCountry.ImageButton).For(v => v.ImageTintIdle).To(vm => vm.ImageButtonColor);
            // The image button shows ImageResourceCountry tinted with ImageButtonColor and opens
            // the country search page.
            bindingSet.Bind(_actionInputFieldWithFeedbackTextCountry.ImageButton).For(v => v.ClickCommand).To(vm => vm.OpenCountrySearchPageCommand);
            bindingSet.Apply();
        }

        private void OnLocationInputFieldFocusRequested(object sender, EventArgs e)
        {
            // Runs the same command as the image button click, without awaiting it. Nothing
            // happens if the view model or the command is null.
            ViewModel?.OpenCountrySearchPageCommand?.ExecuteAsync();
        }
    }
}
