/*
 * Shared base for the empty-view bindings; it exposes the bound target as an EmptyViewWidgetView.
 */
using MvvmCross.Platforms.Android.Binding.Target;

namespace MeltaVo.Droid.Source.Widgets.Mvx.EmptyViewWidget
{
    public abstract class MvxEmptyViewWidgetBinding : MvxAndroidTargetBinding
    {
        protected MvxEmptyViewWidgetBinding(EmptyViewWidgetView widget) : base(widget)
        {
        }

        /// <summary>
        /// The constructor accepts only an EmptyViewWidgetView, so this cast matches the stored
        /// target.
        /// </summary>
        protected EmptyViewWidgetView View => (EmptyViewWidgetView) Target;
    }
}
