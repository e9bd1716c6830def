/*
 * An activity that lists notification categories in a RecyclerView backed by the shared settings
 * adapter. OnCreate binds the adapter's items to NotificationCategories at once, before any data
 * is loaded. OnStart then starts a background load each time the activity becomes visible, and the
 * binding passes the list on as it changes. Tapping a row runs the item's ClickCommand when one is
 * set. OnDestroy removes the click handler and detaches the adapter.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.ViewModels.NotificationSettings;
using MeltaVo.Droid.Source.Base.AppSettings;
using MeltaVo.Droid.Source.Widgets;
using SoftInput = Android.Views.SoftInput;

namespace MeltaVo.Droid.Source.Views.NotificationSettings
{
	[Activity(Label = @"Account Settings", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
	public class NotificationSettingsView : BaseView<NotificationSettingsViewModel>
	{
		private RecyclerView mRecyclerView;
        private AppSettingsAdapter mCategoryAdapter;
        private AutoSizingHeaderWidgetView HeaderWidgetView;

        public NotificationSettingsView() : base(Resource.Layout.NotificationSettingsView)
		{
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
            HeaderWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.header_widget_view);
            HeaderWidgetView.TitleViewGravity = GravityFlags.Center;
            HeaderWidgetView.OnLeftButtonClicked += async (sender, e) => await ViewModel?.BackCommand?.ExecuteAsync();

            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.notification_recyclerview);
			mRecyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            mCategoryAdapter = new AppSettingsAdapter(this);
            mRecyclerView.SetAdapter(mCategoryAdapter);

			// Bound before any load, so the adapter shows whatever NotificationCategories holds
			// now and takes later updates through the binding.
			var bindingSet = this.CreateBindingSet<NotificationSettingsView, NotificationSettingsViewModel>();
            bindingSet.Bind(mCategoryAdapter).For(x => x.CategoryItems).To(vm => vm.NotificationCategories);
			bindingSet.Apply();

            mCategoryAdapter.SimpleItemClicked += OnSimpleClicked;
		}

		protected override void OnStart()
		{
			base.OnStart();

			// Runs on a thread-pool thread on every OnStart, so coming back to the screen reloads
			// the categories.
			Task.Run(async () =>
			{
				await ViewModel.LoadDataAsync();
			});
        }

        private void OnSimpleClicked(object sender, AppSettingClickedEventArgs args)
        {
            // Items with no ClickCommand are ignored. Otherwise the item itself is passed as the
            // command parameter.
            if (args.AppSettingItem.ClickCommand != null)
            {
                args.AppSettingItem.ClickCommand.Execute(args.AppSettingItem);
                return;
            }
        }

        protected override void OnDestroy()
        {
            mCategoryAdapter.SimpleItemClicked -= OnSimpleClicked;
            mRecyclerView?.SetAdapter(null);
            base.OnDestroy();
        }
    }
}
