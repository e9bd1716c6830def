/*
 * Turns vacancy items into list rows. Each row is inflated from the saved-vacancy item layout with
 * its own binding context and wrapped in a VacanciesResultViewHolder, which gets a save callback
 * and an optional metadata color. After the base binding, the row's metadata items are copied from
 * the item at that position. A save reported by a row is forwarded to VacancySavedCommand, which
 * the hosting screen sets through a binding.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Vacancies.Common;
using System.Drawing;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesResult
{
	public class VacanciesResultAdapter : ListViewAdapter
	{
		/// <summary>
		/// Handed unchanged to every view holder; it is null when the constructor is called without
		/// a color.
		/// </summary>
		private Color? _metadataItemColor;

		public IMvxAsyncCommand<VacancyItem> VacancySavedCommand { get; set; }

		public VacanciesResultAdapter(IMvxAndroidBindingContext bindingContext, Color? metadataItemColor = null) : base(bindingContext)
		{
			_metadataItemColor = metadataItemColor;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// A fresh binding context per row keeps each row's bindings apart while reusing the
			// adapter's layout inflater holder.
			var bindingContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflaterHolder);
			var itemView = bindingContext.BindingInflate(Resource.Layout.item_vacancies_saved_vacancy, parent, false);

			return new VacanciesResultViewHolder(itemView, bindingContext, parent.Context, OnVacancySaved, _metadataItemColor);
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			base.OnBindViewHolder(holder, position);

			if (holder is VacanciesResultViewHolder viewHolder)
			{
				// The 'as' cast gives null for anything that is not a VacancyItem, so ItemsSource
				// is expected to hold only VacancyItem instances.
				var vacancyItem = ItemsSource.ElementAt(position) as VacancyItem;
				viewHolder.MetadataItems = vacancyItem.MetadataItems;
			}
        }

		private void OnVacancySaved(VacancyItem item)
		{
			// A save reported before the command is bound does nothing.
			VacancySavedCommand?.ExecuteAsync(item);
		}
	}
}
