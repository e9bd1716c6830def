/*
 * Shows a portrait modal screen about requesting onboarding, with a header, three expandable text
 * panels inside a scroll view, and a bottom sheet whose button runs the request command. OnCreate
 * inflates the layout, finds the views, builds each panel's content, binds everything to
 * GoRequestOnboardingViewModel and then adds the header's scroll effect. The panel text fields
 * exist only once SetupExpansionPanels has run, so it has to come before SetDataBinding. Opening
 * or closing a panel raises its handler, which passes the new expanded state to the matching
 * command field when that field is set.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;

using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.ExpansionPanels;
using MeltaVo.Core.Code.Go.GoRequestOnboarding;
using MeltaVo.Droid.Code.Common.Modals;

namespace MeltaVo.Droid.Code.Go.GoRequestOnboarding
{
	[Activity(Label = "Go Request Onboarding", ScreenOrientation = ScreenOrientation.Portrait)]
	public class GoRequestOnboardingActivity : BaseSinglePageModalActivity<GoRequestOnboardingViewModel>
	{
		/// <summary>
		/// Each of these takes the expanded state of one panel; the handlers call them only when
		/// they are not null.
		/// </summary>
		private readonly IMvxAsyncCommand<bool> ExpansionProcessChanged;
		private readonly IMvxAsyncCommand<bool> ExpansionInformationChanged;
		private readonly IMvxAsyncCommand<bool> ExpansionReserveChanged;

		private Header _header;
		private ScrollView _scrollView;
		private SingleTextButtonBottomSheet _bottomSheet;
		private ExpansionPanel _processExpansionPanel;
		private ExpansionPanel _informationExpansionPanel;
		private ExpansionPanel _reserveExpansionPanel;
		private BodyMTextField _processTextField;
		private BodyMTextField _informationTextField;
		private BodyMTextField _reserveTextField;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.GoRequestOnboardingActivity);

			_header = FindViewById<Header>(Resource.Id.GoRequestOnboardingActivity_Header);
			_scrollView = FindViewById<ScrollView>(Resource.Id.GoRequestOnboardingActivity_ScrollView);
			_processExpansionPanel = FindViewById<ExpansionPanel>(Resource.Id.GoRequestOnboardingActivity_ProcessExpansionPanel);
			_informationExpansionPanel = FindViewById<ExpansionPanel>(Resource.Id.GoRequestOnboardingActivity_InformationExpansionPanel);
			_reserveExpansionPanel = FindViewById<ExpansionPanel>(Resource.Id.GoRequestOnboardingActivity_ReserveExpansionPanel);
			_bottomSheet = FindViewById<SingleTextButtonBottomSheet>(Resource.Id.GoRequestOnboardingActivity_BottomSheet);

			// Order matters: the three text field bindings target fields created in
			// SetupExpansionPanels, so binding before it would bind to null targets.
			SetupExpansionPanels();
			SetDataBinding();
			SetBehaviour();
		}

		private void SetDataBinding()
		{
			// This loader is bound below to be active while the view model's LoaderTask has not
			// completed.
			var loader = new BlockingLoader(this);

			MvxFluentBindingDescriptionSet<GoRequestOnboardingActivity, GoRequestOnboardingViewModel> set = this.CreateBindingSet<GoRequestOnboardingActivity, GoRequestOnboardingViewModel>();

			//Loading
			set.Bind(loader).For(p => p.Active).To(vm => vm.LoaderTask.IsNotCompleted);

			//Header
			set.Bind(_header).For(v => v.LeftImageButtonCommand).To(vm => vm.BackCommand);
			set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
			set.Bind(_header).For(v => v.BackgroundColor).To(vm => vm.HeaderColor);
			set.Bind(_header).For(v => v.EndBackgroundColor).To(vm => vm.HeaderEndBackgroundColor);

			//Expansionpanels
			set.Bind(_processTextField).For(v => v.Text).To(vm => vm.ProcessDescriptionText);
			set.Bind(_informationTextField).For(v => v.Text).To(vm => vm.InformationDescriptionText);
			set.Bind(_reserveTextField).For(v => v.Text).To(vm => vm.ReserveDescriptionText);

			//Bottomsheet
			set.Bind(_bottomSheet).For(v => v.FirstTextButtonText).To(vm => vm.BottomSheetButtonText);
			// Tapping the bottom sheet's button runs RequestOnboardingCommand; the button's label
			// comes from BottomSheetButtonText.
			set.Bind(_bottomSheet).For(v => v.FirstTextButtonCommand).To(vm => vm.RequestOnboardingCommand);

			set.Apply();
		}

		private void SetBehaviour()
		{
			_header.AddScrollEffectToHeaderContent(_scrollView, false);
		}

		private void SetupExpansionPanels()
		{
			// Process ExpansionPanel
			_processExpansionPanel.ExpansionChanged -= OnProcessExpansionChanged;
			// Removing the handler before adding it means a second run of this setup on the same
			// panel still leaves only one subscription.
			_processExpansionPanel.ExpansionChanged += OnProcessExpansionChanged;

			// Each panel gets a zero-padding container holding a single body text field, so the
			// bound description text is that panel's whole content.
			var processContentContainer = new Container(this) { Padding = 0 };

			_processTextField = new BodyMTextField(this);
			processContentContainer.AddView(_processTextField);

			_processExpansionPanel.ContentContainer = processContentContainer;

			// Information ExpansionPanel
			_informationExpansionPanel.ExpansionChanged -= OnInformationExpansionChanged;
			_informationExpansionPanel.ExpansionChanged += OnInformationExpansionChanged;

			var informationContentContainer = new Container(this) { Padding = 0 };

			_informationTextField = new BodyMTextField(this);
			informationContentContainer.AddView(_informationTextField);

			_informationExpansionPanel.ContentContainer = informationContentContainer;

			//Reserve expansionpanel
			_reserveExpansionPanel.ExpansionChanged -= OnReserveExpansionChanged;
			_reserveExpansionPanel.ExpansionChanged += OnReserveExpansionChanged;

			var reserveContentContainer = new Container(this) { Padding = 0 };

			_reserveTextField = new BodyMTextField(this);
			reserveContentContainer.AddView(_reserveTextField);

			_reserveExpansionPanel.ContentContainer = reserveContentContainer;
		}

		private void OnProcessExpansionChanged(object sender, System.EventArgs e)
		{
			// IsExpanded is read after the change, so true means the panel has just opened;
			// nothing runs while the command field is null.
			ExpansionProcessChanged?.ExecuteAsync(_processExpansionPanel.IsExpanded);
		}

		private void OnInformationExpansionChanged(object sender, System.EventArgs e)
		{
			ExpansionInformationChanged?.ExecuteAsync(_informationExpansionPanel.IsExpanded);
		}

		private void OnReserveExpansionChanged(object sender, System.EventArgs e)
		{
			ExpansionReserveChanged?.ExecuteAsync(_reserveExpansionPanel.IsExpanded);
		}
	}
}
