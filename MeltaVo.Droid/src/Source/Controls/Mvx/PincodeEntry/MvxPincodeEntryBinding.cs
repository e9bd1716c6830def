/*
 * Base class for PincodeEntryView bindings. It casts the binding target to PincodeEntryView for
 * its subclasses.
 */
using MvvmCross.Platforms.Android.Binding.Target;

namespace MeltaVo.Droid.Source.Controls.Mvx.PincodeEntry
{
	public abstract class MvxPincodeEntryBinding : MvxAndroidTargetBinding
	{
		protected MvxPincodeEntryBinding(PincodeEntryView view) : base(view)
		{
		}
		
		protected PincodeEntryView View => (PincodeEntryView) Target;
	}
}
