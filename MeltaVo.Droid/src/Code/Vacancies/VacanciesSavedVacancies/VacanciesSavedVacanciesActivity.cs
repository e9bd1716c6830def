/*
 * Shows the saved vacancies in a portrait-only activity. OnCreate sets the layout and wires a
 * header, a pull-to-refresh list with default item animation, a VacanciesSavedVacanciesAdapter and
 * an empty view, then binds them all to the view model. The adapter in this file builds rows with
 * the result screen's VacanciesResultViewHolder and a fixed per-company metadata color. It copies
 * each item's metadata into its holder and forwards save reports to its bound VacancySavedCommand.
 */
using System.Drawing;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Droid.Source.Molecules.EmptyViews;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Code.Vacancies.VacanciesSavedVacancies;
using MeltaVo.Droid.Code.Common;
using MileFen.Core.Enums;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesSavedVacancies
{
	/// <summary>
	/// AdjustPan makes the window pan rather than resize when the soft keyboard opens.
	/// </summary>
	[Activity(Label = "Vacancies saved vacancies", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
	public class VacanciesSavedVacanciesActivity : BaseActivity<VacanciesSavedVacanciesViewModel>
	{
		#region Controls

		private Header _topHeader;
		
		private ListView _listView;
		private EmptyView _emptyView;
		private VacanciesSavedVacanciesAdapter _adapter;

		#endregion

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// The content view must be set first, because the FindViewById calls below look up
			// views inside this layout.
			SetContentView(Resource.Layout.activity_vacancies_saved_vacancies);

			_topHeader = FindViewById<Header>(Resource.Id.toolBar);

            _listView = FindViewById<ListView>(Resource.Id.listView);
			var refreshLayout = FindViewById<ListViewRefreshLayout>(Resource.Id.refreshLayout);
			_listView.SetRefreshLayout(refreshLayout);
			_listView.EnablePullToRefresh = true;
			_listView.ItemAnimationStyle = ListViewItemAnimationStyle.Default;

			// Rows take their layout inflater holder from the activity's binding context passed
			// here.
			_adapter = new VacanciesSavedVacanciesAdapter(BindingContext as IMvxAndroidBindingContext);
			_listView.Adapter = _adapter;
			
			// Must exist before SetDataBinding, which binds its texts and its TextButton.
			_emptyView = CreateEmptyView();
			_listView.EmptyView = _emptyView;

			SetDataBinding();
		}

		private EmptyView CreateEmptyView()
		{
			EmptyView emptyView = new EmptyView(this);
			emptyView.ImageResource = "empty_job_list";

			return emptyView;
		}

		private void SetDataBinding()
		{
			var bindingSet = this.CreateBindingSet<VacanciesSavedVacanciesActivity, VacanciesSavedVacanciesViewModel>();

            // The header's back button action and its icon both come from the view model.
            bindingSet.Bind(_topHeader.NavigationLeftImageButton)
                      .For(v => v.ClickCommand).To(vm => vm.BackCommand);
            bindingSet.Bind(_topHeader)
                      .For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);

			bindingSet.Bind(_listView)
					  .For(p => p.EnableEmptyView)
					  .To(vm => vm.EnableEmptyView);

			bindingSet.Bind(_emptyView)
					  .For(p => p.DescriptionText)
					  .To(vm => vm.EmptyViewMessageText);

			bindingSet.Bind(_emptyView)
					  .For(p => p.ButtonText)
					  .To(vm => vm.EmptyViewButtonText);

			bindingSet.Bind(_emptyView.TextButton)
					  .For(v => v.ClickCommand)
					  .To(vm => vm.EmptyViewClickedCommand);

			// Saves reported by any row reach the view model through this command.
			bindingSet.Bind(_adapter)
					  .For(p => p.VacancySavedCommand)
					  .To(vm => vm.VacancySavedCommand);

			bindingSet.Apply();
		}
	}

	/// <summary>
	/// Behaves like VacanciesResultAdapter, except that the metadata color is fixed here instead of
	/// being passed to the constructor.
	/// </summary>
	public class VacanciesSavedVacanciesAdapter : ListViewAdapter
	{
		public IMvxAsyncCommand<VacancyItem> VacancySavedCommand { get; set; }

		public VacanciesSavedVacanciesAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
		{
			
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// Each row gets its own binding context, so its bindings stay separate from the
			// activity's.
			var bindingContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflaterHolder);
			var itemView = bindingContext.BindingInflate(Resource.Layout.item_vacancies_saved_vacancy, parent, false);
			
			// A new per-company color value is built each time a row holder is created, together
			// with the save callback.
			return new Code.Vacancies.VacanciesResult.VacanciesResultViewHolder(
				itemView,
				bindingContext,
				parent.Context,
				OnVacancySaved,
				(Color)new OpcoOverrideColor(
					SolneriaColors.UISecondaryTint60,
					RalrenorColors.UIGrey60,
					PrinoraColors.Grey50
				)
			);
		}
		
		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			base.OnBindViewHolder(holder, position);
			
			if (holder is Code.Vacancies.VacanciesResult.VacanciesResultViewHolder viewHolder)
			{
				// Items are expected to be VacancyItem; any other type gives null here, and the
				// next line then dereferences it.
				var vacancyItem = ItemsSource.ElementAt(position) as VacancyItem;
				viewHolder.MetadataItems = vacancyItem.MetadataItems;
			}
		}

		private void OnVacancySaved(VacancyItem item)
		{
			// Does nothing while the command is unbound.
			VacancySavedCommand?.ExecuteAsync(item);
		}
    }
}
