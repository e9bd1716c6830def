/*
 * An MvvmCross target binding that writes a bound RgnColor into a BaseHeader's BackgroundColor and
 * exposes BindingName as its binding name.
 */
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Core.Colors;

namespace SyveNix.Bindings
{
    public class HeaderBackgroundMvxTargetBinding : MvxTargetBinding<BaseHeader, RgnColor>
    {
        public const string BindingName = "BackgroundColor";

        public HeaderBackgroundMvxTargetBinding(BaseHeader target) : base(target) { }

        /// <summary>
        /// OneWay by default: view-model changes flow to the header, and nothing is read back from
        /// it.
        /// </summary>
        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected override void SetValue(RgnColor value)
        {
            Target.BackgroundColor = value;
        }
    }
}
