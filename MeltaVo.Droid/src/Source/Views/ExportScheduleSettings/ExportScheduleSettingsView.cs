/*
 * An activity that shows export schedule settings as a vertical list backed by
 * ExportScheduleSettingsAdapter. OnCreate wires the header back button and the adapter, then
 * queues a UI-thread step. That step loads the view model's data, and only after the load does it
 * bind the adapter's items, footer text and supported flag to the view model. Tapping a row runs
 * that item's ClickCommand with the item as its parameter. OnDestroy removes the click handler and
 * detaches the adapter.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.ViewModels.ExportScheduleSettings;
using MeltaVo.Droid.Source.Base.AppSettings;
using MeltaVo.Droid.Source.Widgets;
using SoftInput = Android.Views.SoftInput;

namespace MeltaVo.Droid.Source.Views.ExportScheduleSettings
{
	[Activity(Label = "Export Schedule Settings", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
	public class ExportScheduleSettingsView : BaseView<ExportScheduleSettingsViewModel>
	{
		private RecyclerView mRecyclerView;
        private ExportScheduleSettingsAdapter mSettingsAdapter;
        private AutoSizingHeaderWidgetView HeaderWidgetView;

        public ExportScheduleSettingsView() : base(Resource.Layout.ExportScheduleSettingsView)
		{
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
            HeaderWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.header_widget_view);
            HeaderWidgetView.TitleViewGravity = GravityFlags.Center;
            HeaderWidgetView.OnLeftButtonClicked += async (sender, e) => await ViewModel?.BackCommand?.ExecuteAsync();

            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerview);
			mRecyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            mSettingsAdapter = new ExportScheduleSettingsAdapter(this);
            mRecyclerView.SetAdapter(mSettingsAdapter);

            // Subscribed here and removed in OnDestroy, so the activity's handler is held only for
            // its lifetime.
            mSettingsAdapter.SimpleItemClicked += OnSimpleClicked;

            // Task.Run only hands the work back through RunOnUiThread, so the binding setup starts
            // on the UI thread. The bindings are created only after LoadDataAsync completes, so
            // the adapter first receives values that are already loaded instead of empty ones.
            Task.Run(() =>
			{
				RunOnUiThread(async () =>
				{
                    await ViewModel.LoadDataAsync();
					var bindingSet = this.CreateBindingSet<ExportScheduleSettingsView, ExportScheduleSettingsViewModel>();
                    bindingSet.Bind(mSettingsAdapter).For(x => x.CategoryItems).To(vm => vm.SettingItems);
                    bindingSet.Bind(mSettingsAdapter).For(x => x.FooterText).To(vm => vm.NotAvailableExplanationText);
                    bindingSet.Bind(mSettingsAdapter).For(x => x.IsSettingSupported).To(vm => vm.IsSettingSupported);
					// Until Apply runs, none of the three bindings push values.
					// IsSettingSupported, and with it the footer's visibility, is set only from
					// this point on.
					bindingSet.Apply();
				});
			});
		}

        private void OnSimpleClicked(object sender, AppSettingClickedEventArgs e)
        {
            e.AppSettingItem.ClickCommand?.Execute(e.AppSettingItem);
        }

        protected override void OnDestroy()
        {
            mSettingsAdapter.SimpleItemClicked -= OnSimpleClicked;
            // Setting the adapter to null releases the RecyclerView's reference to it before the
            // activity is torn down.
            mRecyclerView?.SetAdapter(null);
            base.OnDestroy();
        }
    }
}
