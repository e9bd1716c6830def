/*
 * Sets up the confirmation tab of the personal information pager. It inflates the page with
 * binding support, finds the back and continue buttons and sets their margins. It also binds
 * LoadingNotCompleted so the host activity's blocking loader follows the view model.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MileFen.Core.Definitions.Atoms.FeedbackTextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using MeltaVo.Droid.Extensions;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
	/// <summary>
	/// Register gives Android a fixed Java name for the class, and the presentation attribute puts
	/// the fragment in the pager of the activity that hosts PersonalInformationTabBarViewModel.
	/// </summary>
	[Register("meltavo.droid.code.onboarding.online.adminflow.personalinformation.tabs.PersonalInformationConfirmationFragment")]
	[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.pager,
		ActivityHostViewModelType = typeof(PersonalInformationTabBarViewModel))]
	public class PersonalInformationConfirmationFragment : BaseTabFragment<PersonalInformationConfirmationSubViewModel>
	{
		private View _rootView;
		private SecondaryLargeDefaultButton _backButton;
		private PrimaryLargeDefaultButton _continueButton;

		private bool _loadingNotCompleted;

		/// <summary>
		/// Follows the view model's ShowBlockingLoader rather than a loader task as the other tabs
		/// do; the request is named after this view model.
		/// </summary>
		public bool LoadingNotCompleted
		{
			get => _loadingNotCompleted;
			set
			{
				_loadingNotCompleted = value;

				// If the host is not the tab bar activity, or its presenter is null, the new value
				// is only stored.
				if (Activity is PersonalInformationTabBarActivity personalInformationTabBarActivity)
				{
					personalInformationTabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted,
						nameof(PersonalInformationConfirmationSubViewModel));
				}
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// This has to run before BindingInflate so the bindings in the layout find this
			// fragment's binding context.
			this.EnsureBindingContextIsSet();
			
			// The layout is inflated with no parent, so it is not attached here; the pager adds
			// the returned view.
			_rootView = this.BindingInflate(Resource.Layout.onboarding_personal_information_confirmation_page, null);
			
			_backButton = _rootView.FindViewById<SecondaryLargeDefaultButton>(Resource.Id.back_button);
			_continueButton = _rootView.FindViewById<PrimaryLargeDefaultButton>(Resource.Id.continue_button);
			
			// Binding runs before styling; the two steps do not use each other's results.
			SetDataBinding();
			SetStyling();

			return _rootView;
		}
		
		private void SetStyling()
		{
			// Both buttons get the same 10f margin so they line up.
			_backButton.UpdateMarginIfNeeded(10f);
			_continueButton.UpdateMarginIfNeeded(10f);
		}

		private void SetDataBinding()
		{
			var bindingSet = this.CreateBindingSet<PersonalInformationConfirmationFragment, PersonalInformationConfirmationSubViewModel>();

			bindingSet.Bind(this)
				.For(p => p.LoadingNotCompleted)
				.To(vm => vm.ShowBlockingLoader);
			// None of the set's bindings take effect until Apply, which also pushes the current
			// ShowBlockingLoader value into LoadingNotCompleted.
			bindingSet.Apply();
		}
	}
}
