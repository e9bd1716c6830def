/*
 * Builds the settings list inside a fragment that is presented in the main view model's app-bar
 * content frame. One list row is made for each entry of the view model's SettingsItems, inside a
 * wrapper layout taken from the inflated root view. The rows are rebuilt each time the fragment
 * starts and again whenever the view model raises ResourcesLoaded, so they follow item data that
 * arrives late.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.SubViewModels.Settings;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Main;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;
using static AndroidX.Core.Content.ContextCompat;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;




namespace MeltaVo.Droid.Source.Fragments.Settings
{
    [MvxFragmentPresentation(
         typeof(MainViewModel),
         Resource.Id.content_frameAppbar,
         true)]
    [Register("meltavo.droid.source.fragments.settings.SettingsFragment")]
    public class SettingsFragment : MvxBaseFragment<SettingsSubViewModel>
    {
        /// <summary>
        /// Container for the generated rows; it is assigned in OnCreateView and stays null until
        /// then.
        /// </summary>
        LinearLayout listItemWrapper = null;

        public override int LayoutResource => Resource.Layout.FragmentSettings;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // AddFilters depends on this lookup, so OnCreateView must run before OnStart.
            listItemWrapper = RootView.FindViewById<LinearLayout>(Resource.Id.settingsListItemWrapper);

			    return RootView;
        }

        public override void OnStart()
        {
            // OnStart runs each time the fragment becomes visible again, so the handler is added
            // here each time and removed again in OnStop.
            ViewModel.ResourcesLoaded += OnResourcesLoaded;
            // Builds the rows right away from whatever items exist now; a later ResourcesLoaded
            // builds them again.
            AddFilters();
            base.OnStart();
        }

        public override void OnStop()
        {
            ViewModel.ResourcesLoaded -= OnResourcesLoaded;
            base.OnStop();
        }

        public override void OnDestroy()
        {
            // Removing a handler that is not attached does nothing in C#, so repeating the OnStop
            // removal here is harmless.
            ViewModel.ResourcesLoaded -= OnResourcesLoaded;
            base.OnDestroy();
        }

        private void OnResourcesLoaded(object sender, EventArgs e)
        {
            AddFilters();
        }

        private void AddFilters()
        {
            // Clearing first keeps repeated calls from stacking duplicate rows.
            listItemWrapper.RemoveAllViews();

            foreach (var item in ViewModel.SettingsItems)
            {
                // Every row gets the same view Id, and its click action comes straight from the
                // item's NavigateCommand.
                var listItem = new ListItemWidgetView(this.Context)
                {
                  Id = Resource.Id.settingsListItem,
                    Orientation = Android.Widget.Orientation.Vertical,
                    Type = ListItemWidget.ListItemType.Normal,
                    TitleText = item.TitleText,
                    NavigateAction = item.NavigateCommand,
                    Enabled = item.ItemEnabled,
                    LeftIconDrawableName = item.LeftIconName
                };
                listItemWrapper.AddView(listItem);
            }
        }
    }
}
