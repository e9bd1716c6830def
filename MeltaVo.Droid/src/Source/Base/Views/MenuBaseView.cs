using System;
using Android.OS;
using Android.Views;
using MeltaVo.Core.ViewModels;
using MeltaVo.Droid.Source.Navigation;
using MeltaVo.Droid.Source.Views;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Base.Views
{
    /// <summary>
    /// Base of the old screens with the bottom menu bar: finds the menu bar, the header and the
    /// navigation layout in the content view and reports changes of the fragment back stack with
    /// the name of the top entry (null when the stack is empty).
    /// </summary>
    public abstract class MenuBaseView<T> : BaseView<T> where T : MenuBaseViewModel
    {
        private MenuBarView _menuBar;
        private AutoSizingHeaderWidgetView _headerView;
        private NavigationLayout _navigationDrawer;

        protected MenuBaseView(int layoutResource) : base(layoutResource)
        {
        }

        protected MenuBarView MenuBar => _menuBar ??= FindDescendant<MenuBarView>(Window?.DecorView);

        protected AutoSizingHeaderWidgetView HeaderView => _headerView ??= FindDescendant<AutoSizingHeaderWidgetView>(Window?.DecorView);

        protected NavigationLayout NavigationDrawer => _navigationDrawer ??= FindDescendant<NavigationLayout>(Window?.DecorView);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportFragmentManager.BackStackChanged += OnFragmentBackStackChanged;
        }

        protected override void OnDestroy()
        {
            SupportFragmentManager.BackStackChanged -= OnFragmentBackStackChanged;
            base.OnDestroy();
        }

        protected virtual void OnBackStackChanged(string newFragmentName)
        {
        }

        private void OnFragmentBackStackChanged(object sender, EventArgs e)
        {
            var count = SupportFragmentManager.BackStackEntryCount;
            OnBackStackChanged(count > 0 ? SupportFragmentManager.GetBackStackEntryAt(count - 1).Name : null);
        }

        private static TView FindDescendant<TView>(View view) where TView : View
        {
            if (view is TView found) return found;
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    var child = FindDescendant<TView>(group.GetChildAt(i));
                    if (child != null) return child;
                }
            }
            return null;
        }
    }
}
