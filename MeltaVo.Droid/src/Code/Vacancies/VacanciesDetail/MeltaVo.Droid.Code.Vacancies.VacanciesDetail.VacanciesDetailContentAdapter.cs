/*
 * Feeds the vacancy detail content list. Each row is inflated from its own layout with a new
 * binding context, and on bind the item at that position is handed to the row's holder as
 * VacancyContent.
 */
using System.Linq;

using Android.Views;
using MeltaVo.Core.Code.Vacancies.Common;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding.Extensions;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDetail;

public class VacanciesDetailContentAdapter : ListViewAdapter
{
    public VacanciesDetailContentAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
    {
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        // A fresh context per row shares the activity's inflater holder but has no data context of
        // its own.
        var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder, null);
        // attachToRoot is false because the list attaches the row view itself.
        return new VacanciesDetailContentViewHolder(context.BindingInflate(MeltaVo.Droid.Resource.Layout.item_vacanciesdetail_content_adapter, parent, false), context);
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        base.OnBindViewHolder(holder, position);

        if (holder is VacanciesDetailContentViewHolder holderItem)
        {
            // Items that are not VacancyContent are passed on as null.
            var vacancyContent = this.ItemsSource.ElementAt(position) as VacancyContent;
            holderItem.VacancyContent = vacancyContent;
        }
    }
}
