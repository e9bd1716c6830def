/*
 * Shows the introduction tab of the personal information pager with no behaviour driven from code:
 * OnCreateView only ensures the binding context and inflates the tab layout against
 * PersonalInformationIntroductionSubViewModel. Unlike the other tabs it registers no touch
 * listener and no loading binding, so it never asks the host activity's blocking loader to show.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.pager,
        ActivityHostViewModelType = typeof(PersonalInformationTabBarViewModel))]
    [Register("meltavo.droid.code.onboarding.online.adminflow.personalinformation.tabs.PersonalInformationIntroductionFragment")]
    public class PersonalInformationIntroductionFragment : 
        BaseTabFragment
        <PersonalInformationIntroductionSubViewModel>
    {
        #region FIELDS

        private View _rootView;
        
        #endregion

        #region IMPLEMENTED

        /// <summary>
        /// The inflated view is kept in _rootView and returned as the fragment's view; the value
        /// returned by the base call is not used.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context is set for the Fragment as the ViewModel is already initialised
            this.EnsureBindingContextIsSet();
            // Retrieve the actual root view to bind with the Fragment
            _rootView = this.BindingInflate(Resource.Layout.fragment_administration_information_tab_introduction, null);

            return _rootView;
        }

        #endregion
    }
}
