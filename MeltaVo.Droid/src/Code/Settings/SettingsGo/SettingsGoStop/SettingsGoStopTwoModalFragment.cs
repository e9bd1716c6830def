/*
 * Binds the second page of the Go stop modal to SettingsGoStopTwoModalSubviewModel: image, title
 * and body texts, two buttons with their own labels and commands, and a blocking loader. The
 * controls are inherited from the base sub-modal fragment, which this class completes by
 * overriding SetBinding.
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
	[Register("meltavo.droid.code.settings.settingsgo.settingsgostop.settingsgostoptwomodalfragment")]
	public class SettingsGoStopTwoModalFragment: SettingsGoBaseSubModalFragment<SettingsGoStopTwoModalSubviewModel>
	{
		protected override void SetBinding()
		{
			var bindingSet = this.CreateBindingSet<SettingsGoStopTwoModalFragment, SettingsGoStopTwoModalSubviewModel>();
			
			// Unlike the third page, the close button here runs CloseParentCommand rather than the
			// page's own command.
			bindingSet.Bind(ImageButtonClose)
				.For(p => p.ClickCommand)
				.To(vm => vm.CloseParentCommand);
			
			bindingSet.Bind(ImageButtonClose)
				.For(p => p.ImageResource)
				.To(vm => vm.ImageResourceClose);

			bindingSet.Bind(ImageView)
				.For(p => p.ImageResource)
				.To(vm => vm.ImageResource);
			
			bindingSet.Bind(TextFieldTitle)
				.For(p => p.Text)
				.To(vm => vm.TextTitle);
			
			bindingSet.Bind(TextFieldBody)
				.For(p => p.Text)
				.To(vm => vm.TextBody);
			
			bindingSet.Bind(ButtonNext).For(p => p.Text).To(vm => vm.TextFirstButton);
			// The primary button runs QuitGoCommand and the second runs
			// SecondOptionClickedCommand; the second button's visibility is bound separately
			// below.
			bindingSet.Bind(ButtonNext).For(p => p.ClickCommand).To(vm => vm.QuitGoCommand);
			
			bindingSet.Bind(ButtonSecond).For(p => p.Text).To(vm => vm.TextSecondButton);
			bindingSet.Bind(ButtonSecond).For(p => p.ClickCommand).To(vm => vm.SecondOptionClickedCommand);
			
			bindingSet.Bind(ButtonSecond)
				.For(v => v.Visibility)
				.To(vm => vm.ShowSecondButton)
				.WithConversion(BooleanToVisibleValueConverter.Name);
			
			// The loader follows ShowBlockingLoader, a plain flag rather than a task, so it stays
			// active until the view model sets the flag back to false.
			bindingSet.Bind(BlockingLoader).For(p => p.Active).To(vm => vm.ShowBlockingLoader);

			bindingSet.Apply();
		}
	}
}
