/*
 * Maps custom binding names to the binding classes that serve them, one registration per target
 * view type. MvvmCross finds a factory by the target view's type and the name used in a binding
 * expression, then calls the lambda with that view to create its binding instance. The same
 * binding classes are reused for the vertical and horizontal wheel views.
 */
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core;
using MeltaVo.Droid.Source.Controls.Mvx.DoublePincodeEntry;
using MeltaVo.Droid.Source.Controls.Mvx.NewPincodeEntry;
using MeltaVo.Droid.Source.Controls.Mvx.PickerWheel;
using MeltaVo.Droid.Source.Controls.Mvx.PincodeEntry;
using MeltaVo.Droid.Source.Controls.Mvx.RemoveConfirmed;

namespace MeltaVo.Droid.Source.Controls.Mvx
{
	public static class MvxControlBindingFactory
	{
		public static void RegisterControlBindingFactories(IMvxTargetBindingFactoryRegistry registry)
		{
			// PincodeEntryView gets two names: Pin for the two-way text value and PinCompleted for
			// a command run on completion. NewPincodeEntryView has the same pair under PinNew and
			// PinCompletedNew.
			registry.RegisterFactory(
				new MvxCustomBindingFactory<PincodeEntryView>("Pin", pinEntry => new MvxPincodeEntryPincodeBinding(pinEntry)));

			registry.RegisterFactory(
				new MvxCustomBindingFactory<NewPincodeEntryView>("PinNew",
					pinEntry => new MvxNewPincodeEntryBinding(pinEntry)));

			registry.RegisterFactory(
				new MvxCustomBindingFactory<PincodeEntryView>("PinCompleted",
					pinEntry => new MvxPincodeCompletedEventBinding(pinEntry)));

			registry.RegisterFactory(
				new MvxCustomBindingFactory<NewPincodeEntryView>("PinCompletedNew",
					pinEntry => new MvxNewPincodeEntryCompletedBinding(pinEntry)));

			registry.RegisterFactory(
				new MvxCustomBindingFactory<DoublePincodeEntryView>("PinFirst",
					pinEntry => new MvxDoublePincodeEntryFirstPinBinding(pinEntry)));

			registry.RegisterFactory(
				new MvxCustomBindingFactory<DoublePincodeEntryView>("PinSecond",
					pinEntry => new MvxDoublePincodeEntrySecondPinBinding(pinEntry))); 

			
			registry.RegisterFactory(new MvxCustomBindingFactory<RemoveConfirmedView>("OnRemovalConfirmed",
				removalView => new MvxRemoveConfirmedCommandBinding(removalView)));

			registry.RegisterFactory(new MvxCustomBindingFactory<RemoveConfirmedView>("ConfirmText",
				removalView => new MvxRemoveConfirmedConfirmTextBinding(removalView)));
			
			registry.RegisterFactory(new MvxCustomBindingFactory<WheelVerticalPickerView>("ItemClick",
				wheel => new MvxWheelItemClickedBinding(wheel)));

			registry.RegisterFactory(new MvxCustomBindingFactory<WheelVerticalPickerView>("ScrollStart",
				wheel => new MvxWheelScrollStartEventBinding(wheel)));

			registry.RegisterFactory(new MvxCustomBindingFactory<WheelVerticalPickerView>("ScrollFinish",
				wheel => new MvxWheelScrollFinishedEventBinding(wheel)));
			
			// This block repeats the vertical one because each registration is keyed by a concrete
			// view type, so a name registered for the vertical wheel does not apply to the
			// horizontal one.
			registry.RegisterFactory(new MvxCustomBindingFactory<WheelHorizontalPickerView>("ItemClick",
				wheel => new MvxWheelItemClickedBinding(wheel)));

			registry.RegisterFactory(new MvxCustomBindingFactory<WheelHorizontalPickerView>("ScrollStart",
				wheel => new MvxWheelScrollStartEventBinding(wheel)));

			registry.RegisterFactory(new MvxCustomBindingFactory<WheelHorizontalPickerView>("ScrollFinish",
				wheel => new MvxWheelScrollFinishedEventBinding(wheel)));
		}
	}
}
