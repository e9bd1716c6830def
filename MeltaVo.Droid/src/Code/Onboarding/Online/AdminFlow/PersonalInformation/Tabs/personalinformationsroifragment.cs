/*
 * Shows the SROI tab of the personal information pager, built around an income radio group whose
 * selector text is placed at the bottom. The layout is inflated with bindings to
 * PersonalInformationSROISubViewModel, and the fragment's LoadingNotCompleted is bound to the
 * not-completed state of both InitializeTask and LoaderTask, each change being forwarded to the
 * host activity's blocking loader.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.RadioGroups;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using Boolean = System.Boolean;
using RadioGroup = MileFen.Droid.Source.Molecules.RadioGroups.RadioGroup;
using View = Android.Views.View;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.pager,
        ActivityHostViewModelType = typeof(PersonalInformationTabBarViewModel))]
    [Register("meltavo.droid.code.onboarding.online.adminflow.personalinformation.tabs.PersonalInformationSROIFragment")]
    public class PersonalInformationSROIFragment :
        BaseTabFragment
            <PersonalInformationSROISubViewModel>
    {
        #region FIELDS

        private View _rootView;
        private RadioGroup _incomeRadioGroup;

        /// <summary>
        /// Each set stores the flag and, when hosted by PersonalInformationTabBarActivity, forwards
        /// it to that activity's blocking loader; here the request is tagged with the fragment's
        /// own type name rather than the sub view model's.
        /// </summary>
        public Boolean LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;
                if (Activity is PersonalInformationTabBarActivity currentActivity)
                    currentActivity.BlockingLoaderPresenter?.Request(LoadingNotCompleted, nameof(PersonalInformationSROIFragment));
            }
        }

        private Boolean _loadingNotCompleted;

        #endregion

        #region IMPLEMENTED

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context is set for the Fragment as the ViewModel is already initialised
            this.EnsureBindingContextIsSet();
            // Retrieve the actual root view to bind with the Fragment
            _rootView = this.BindingInflate(Resource.Layout.fragment_administration_information_tab_sroi, null);

            // Restore bindings that are used within this Fragment to manipulate the layout
            _incomeRadioGroup = _rootView.FindViewById<RadioGroup>(Resource.Id.PersonalInformationIncomeRadioBtnGroup);
          
            // SetBehaviour uses the radio group found above, so the lookup has to come first; a
            // null lookup would make it throw.
            SetBehaviour();
            SetDataBinding();

            return _rootView;
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Only loading state is bound in code here; the radio group is configured in SetBehaviour
        /// and otherwise left to the inflated layout. Both bindings write the same property and
        /// take effect once Apply runs.
        /// </summary>
        private void SetDataBinding()
        {
            MvxFluentBindingDescriptionSet
                <PersonalInformationSROIFragment,
                    PersonalInformationSROISubViewModel> bindingSet =
                this.CreateBindingSet<PersonalInformationSROIFragment,
                PersonalInformationSROISubViewModel>();
            
            // Locale Loading bindings
            bindingSet.Bind(this)
                .For(p => p.LoadingNotCompleted)
                .To(vm => vm.InitializeTask.IsNotCompleted);

            bindingSet.Bind(this)
                .For(p => p.LoadingNotCompleted)
                .To(vm => vm.LoaderTask.IsNotCompleted);
            
            bindingSet.Apply();
        }

        /// <summary>
        /// Applied once, right after the radio group lookup in OnCreateView.
        /// </summary>
        private void SetBehaviour()
        {
            _incomeRadioGroup.SelectorTextPosition = SelectorTextPosition.Bottom;
        }

        #endregion
    }
}
