/*
 * Binds the third page of the Go stop modal: image, title, body, a primary button and an optional
 * second button, all taken from SettingsGoStopThreeModalSubviewModel. The controls are inherited
 * from the base sub-modal fragment; this class only supplies SetBinding.
 */
using Android.Runtime;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop;
using MeltaVo.Droid.Code.Common.Converters;
using MeltaVo.Droid.Code.Settings.SettingsGo.Common;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.SettingsGoStop
{
	[MvxViewPagerFragmentPresentation(
		ViewPagerResourceId = Resource.Id.settings_go_stop_modal_pager,
		ActivityHostViewModelType = typeof(SettingsGoStopModalViewModel)
	)]
	[Register("meltavo.droid.code.settings.settingsgo.settingsgostop.settingsgostopthreemodalfragment")]
	public class SettingsGoStopThreeModalFragment: SettingsGoBaseSubModalFragment<SettingsGoStopThreeModalSubviewModel>
	{
		protected override void SetBinding()
		{
			var bindingSet = this.CreateBindingSet<SettingsGoStopThreeModalFragment, SettingsGoStopThreeModalSubviewModel>();
			
			// The close button runs NextCommand, the same command as the primary button, so both
			// do the same thing on this page.
			bindingSet.Bind(ImageButtonClose)
				.For(p => p.ClickCommand)
				.To(vm => vm.NextCommand);
			
			bindingSet.Bind(ImageButtonClose)
				.For(p => p.ImageResource)
				.To(vm => vm.ImageResourceClose);

			bindingSet.Bind(ImageView)
				.For(p => p.ImageResource)
				.To(vm => vm.ImageResource);
			
			bindingSet.Bind(TextFieldTitle)
				.For(p => p.Text)
				.To(vm => vm.ContentTitleText);
			
			bindingSet.Bind(TextFieldBody)
				.For(p => p.Text)
				.To(vm => vm.ContentBodyText);
			
			bindingSet.Bind(ButtonNext).For(p => p.Text).To(vm => vm.ButtonOneText);
			bindingSet.Bind(ButtonNext).For(p => p.ClickCommand).To(vm => vm.NextCommand);
			
			// Only visibility is bound for the second button here, its text and click command are
			// not; the converter turns the ShowSecondButton boolean into a view visibility value.
			bindingSet.Bind(ButtonSecond)
				.For(v => v.Visibility)
				.To(vm => vm.ShowSecondButton)
				.WithConversion(BooleanToVisibleValueConverter.Name);

			bindingSet.Apply();
		}
	}
}
