/*
 * Builds the first page of the Go stop modal, a list of stop reasons under a title and close
 * button. OnCreateView inflates the reusable page layout with binding support, attaches a reasons
 * adapter to the list, then copies the close icon and colors from the view model once. The
 * presentation attribute places the fragment in the pager of the activity hosting
 * SettingsGoStopModalViewModel.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop;
using MeltaVo.Droid.Code.Common.Modals;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.SettingsGoStop
{
	[MvxViewPagerFragmentPresentation(
		ViewPagerResourceId = Resource.Id.settings_go_stop_modal_pager,
		ActivityHostViewModelType = typeof(SettingsGoStopModalViewModel)
	)]
	[Register("meltavo.droid.code.settings.settingsgo.settingsgostop.settingsgostoponemodalfragment")]
	public class SettingsGoStopOneModalFragment: BaseMultiPageModalFragment<SettingsGoStopOneModalSubviewModel>
	{
		public override View OnCreateView(
			LayoutInflater inflater,
			ViewGroup container,
			Bundle savedInstanceState
		)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			// The binding context has to exist before BindingInflate and before it is handed to
			// the adapter below.
			this.EnsureBindingContextIsSet();
			
			var view = this.BindingInflate(Resource.Layout.settings_go_stop_modal_reusable, null);
			_textFieldTitle = view.FindViewById<TitleXSTextField>(Resource.Id.settings_go_stop_modal_reusable_title);
			_buttonClose = view.FindViewById<ImageButton>(Resource.Id.settings_go_stop_modal_reusable_button_close);
			_listview = view.FindViewById<ListView>(Resource.Id.settings_go_stop_modal_reusable_listview);
			
			var adapter = new SettingsGoStopReasonsAdapter(BindingContext as IMvxAndroidBindingContext);
			_listview.Adapter = adapter;
			
			SetImages();
			SetStyling();
			return view;
		}
		
		private TitleXSTextField _textFieldTitle;
		private ImageButton _buttonClose;
		private ListView _listview;

		/// <summary>
		/// Assigned once rather than bound, so a later change to ImageResourceClose is not shown;
		/// ViewModel must already be set when OnCreateView runs.
		/// </summary>
		private void SetImages()
		{
			_buttonClose.ImageResource = ViewModel.ImageResourceClose;
		}
	
		private void SetStyling()
		{
			_textFieldTitle.TextTintColor = ViewModel.TitleTextColor;
			_buttonClose.ImageTintIdle = ViewModel.ButtonCloseColor;
			// Idle and pressed tints use the same color, so pressing the close button does not
			// change its tint.
			_buttonClose.ImageTintPressed = ViewModel.ButtonCloseColor;
		}
	}
}
