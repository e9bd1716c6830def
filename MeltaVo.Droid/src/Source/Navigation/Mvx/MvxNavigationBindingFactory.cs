/*
 * Registers a custom binding so that binding "Title" on a MenuBarItemView creates an
 * MvxMenuBarItemTitleBinding. It must run during binding setup, before such bindings are built.
 */
using MvvmCross.Binding.Bindings.Target.Construction;
using MeltaVo.Droid.Source.Navigation.Mvx.MenuBar;

namespace MeltaVo.Droid.Source.Navigation.Mvx
{
    public static class MvxNavigationBindingFactory
    {
	    public static void RegisterNavigationBindingFactories(IMvxTargetBindingFactoryRegistry registry) 
	    {
	        registry.RegisterFactory(new MvxCustomBindingFactory<MenuBarItemView>(("Title"), (item) => new MvxMenuBarItemTitleBinding(item))); 
	    } 
    }
}
