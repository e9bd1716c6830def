/*
 * Registers the custom MvvmCross target bindings for the app's own widgets. A binding that names
 * one of these properties on one of these view types then resolves to the matching binding class.
 * Each registration pairs a widget type, a property name string and a lambda that wraps the view
 * instance in a new binding object. The same name can appear on several widget types, as "Title"
 * does for three of them, because each factory is tied to its own target type.
 */
using AndroidX.ViewPager.Widget;

using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;

using MeltaVo.Droid.Source.Widgets.Mvx.NewsWidget;
using MeltaVo.Droid.Source.Widgets.Mvx.AutoSizingHeaderWidget;
using MeltaVo.Droid.Source.Widgets.Mvx.ShortcutsWidgetCard;
using MeltaVo.Droid.Source.Widgets.Mvx.EmptyViewWidget;
using MeltaVo.Droid.Source.Widgets.Mvx.ManagableViewPagerWidget;
using MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets;
using MeltaVo.Droid.Source.Widgets.Mvx.StaticTextInputLayoutWidget;

namespace MeltaVo.Droid.Source.Widgets.Mvx
{
    public static class MvxWidgetBidingFactory
    {
        public static void RegisterWidgetBindingFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // The three news widget bindings share one view type and differ only in the property
            // name string that a binding expression must use.
            registry.RegisterFactory(new MvxCustomBindingFactory<NewsWidgetView>("TimeStamp", newsWidget => new MvxNewsTimestampBinding(newsWidget)));
            registry.RegisterFactory(new MvxCustomBindingFactory<NewsWidgetView>("Message", newsWidget => new MvxNewsMessageBinding(newsWidget)));
            registry.RegisterFactory(new MvxCustomBindingFactory<NewsWidgetView>("Title", newsWidget => new MvxNewsTitleBinding(newsWidget)));

            registry.RegisterFactory(new MvxCustomBindingFactory<AutoSizingHeaderWidgetView>("Title", header => new MvxHeaderTitleBinding(header)));
            registry.RegisterFactory(new MvxCustomBindingFactory<AutoSizingHeaderWidgetView>("Icon", header => new MvxHeaderIconBinding(header)));

            registry.RegisterFactory(new MvxCustomBindingFactory<ManagableViewPager>("SwipeEnabled", pager => new MvxManagableViewPagerSwipeEnabledBinding(pager)));

            registry.RegisterFactory(new MvxCustomBindingFactory<ShortcutsWidgetCardView>("Title", shortcutsCard => new MvxShortcutsWidgetTitleBinding(shortcutsCard)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ShortcutsWidgetCardView>("Shortcuts", shortcutsCard => new MvxShortcutsWidgetPresentedShortcutsBinding(shortcutsCard)));

            // Registered against the abstract input widget type rather than a concrete subclass.
            // Its binding, MvxTextInputLayoutBinding, defaults to two-way, so edits in the widget
            // flow back to the view model.
            registry.RegisterFactory(new MvxCustomBindingFactory<AbstractTextInputLayoutWidgetView>("Text", inputView => new MvxTextInputLayoutBinding(inputView)));

            registry.RegisterFactory(new MvxCustomBindingFactory<EmptyViewWidgetView>("TitleText", emptyView => new MvxEmptyViewWidgetTitleBinding(emptyView)));
            registry.RegisterFactory(new MvxCustomBindingFactory<EmptyViewWidgetView>("SubtitleText", emptyView => new MvxEmptyViewWidgetSubtitleBinding(emptyView)));
            registry.RegisterFactory(new MvxCustomBindingFactory<EmptyViewWidgetView>("ButtonText", emptyView => new MvxEmptyViewWidgetButtonTextBinding(emptyView)));
            registry.RegisterFactory(new MvxCustomBindingFactory<EmptyViewWidgetView>("ButtonClick", emptyView => new MvxEmptyWidgetViewButtonClickBinding(emptyView)));
        }
    }
}
