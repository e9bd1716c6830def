/*
 * Shows the settings overview as a fragment hosted in the main view model's content frame and
 * added to the back stack. OnCreateView inflates the layout, attaches a SettingsOverviewAdapter to
 * the list, creates a blocking loader presenter and then binds SettingMenuItemsTaskNotCompleted to
 * the view model's InitializeTask.IsNotCompleted. Each value the binding pushes passes through the
 * property setter into the presenter's Request call.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Main;
using MeltaVo.Core.Code.Settings.SettingsOverview;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Settings.SettingsOverview
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    public class SettingsOverviewFragment : BaseFragment<SettingsOverviewSubViewModel>
    {
        private IBlockingLoaderPresenter _blockingLoaderPresenter;

        private bool _settingMenuItemsTaskNotCompleted;
        public bool SettingMenuItemsTaskNotCompleted
        {
            get
            {
                return _settingMenuItemsTaskNotCompleted;
            }
            set
            {
                _settingMenuItemsTaskNotCompleted = value;

                // The property name serves as the request key. Values set before OnCreateView
                // creates the presenter are stored but not forwarded.
                _blockingLoaderPresenter?.Request(_settingMenuItemsTaskNotCompleted, nameof(SettingMenuItemsTaskNotCompleted));
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // This must come before BindingInflate, which inflates through the fragment's binding
            // context.
            this.EnsureBindingContextIsSet();

            var view = this.BindingInflate(Resource.Layout.fragment_settingsoverview, null);

            var listView = view.FindViewById<ListView>(Resource.Id.fragment_settingsoverview_listview);

            var adapter = new SettingsOverviewAdapter(BindingContext as IMvxAndroidBindingContext);

            listView.Adapter = adapter;
            
            // The presenter is created before SetDataBinding, so the value pushed when the binding
            // is applied reaches it.
            _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(Context));

            SetDataBinding();

            return view;
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<SettingsOverviewFragment, SettingsOverviewSubViewModel>();

            set.Bind(this).For(p => p.SettingMenuItemsTaskNotCompleted).To(vm => vm.InitializeTask.IsNotCompleted);

            set.Apply();
        }
    }
}
