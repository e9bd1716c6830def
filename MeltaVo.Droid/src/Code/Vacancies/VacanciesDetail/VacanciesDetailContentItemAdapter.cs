/*
 * Adapts a list of VacancyContentItem objects for the nested list inside a vacancy content
 * section, choosing a view holder for each item type. GetItemViewType asks the template selector
 * for a type number. OnCreateViewHolder inflates the image or bullet layout for that type, and any
 * other type falls back to the base adapter. OnBindViewHolder hands the item to the typed holder
 * after the base bind. Each new holder gets its own binding context, built from the parent's
 * context and the shared layout inflater holder.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Vacancies.Common;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDetail
{
    public class VacanciesDetailContentItemAdapter : ListViewAdapter
    {
        public VacanciesDetailContentItemAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The selector returns -1 for the video type and for unknown types; both fall through
            // to base creation at the end.
            int layoutId = ItemTemplateSelector.GetItemLayoutId(viewType);

            switch (viewType)
            {
                case VacanciesDetailContentTemplateSelector.ImageViewType:
                    MvxAndroidBindingContext imageBindingContext = new MvxAndroidBindingContext(parent.Context,
                        BindingContext.LayoutInflaterHolder);
                    View imageView = imageBindingContext.BindingInflate(
                        Resource.Layout.meltavo_vacanciesdetailcontentimagevieholderlayout,
                        parent, false);
                    VacanciesDetailContentImageViewHolder imageViewHolder =
                        new VacanciesDetailContentImageViewHolder(imageView, imageBindingContext)
                        {
                            Id = layoutId
                        };
                    return imageViewHolder;

                case VacanciesDetailContentTemplateSelector.BulletViewType:
                    MvxAndroidBindingContext bulletBindingContext = new MvxAndroidBindingContext(parent.Context,
                        BindingContext.LayoutInflaterHolder);
                    View view = bulletBindingContext.BindingInflate(
                        Resource.Layout.meltavo_vacanciesdetailcontentbulletviewholderlayout,
                        parent, false);
                    VacanciesDetailContentBulletViewHolder bulletViewHolder =
                        new VacanciesDetailContentBulletViewHolder(view, bulletBindingContext)
                        {
                            Id = layoutId
                        };
                    return bulletViewHolder;
            }

            // Reached for video (2), -1, or any other number without a dedicated holder here.
            return base.OnCreateViewHolder(parent, viewType);
        }


        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The base bind runs first; afterwards the typed holder receives the same item through
            // its property, which refreshes its views.
            base.OnBindViewHolder(holder, position);
            if (holder is VacanciesDetailContentImageViewHolder imageViewHolder)
            {
                imageViewHolder.VacancyContentItem =
                    GetItem(position) as VacancyContentItem;
            }
            else if (holder is VacanciesDetailContentBulletViewHolder bulletViewHolder)
            {
                bulletViewHolder.VacancyContentItem =
                    GetItem(position) as VacancyContentItem;
            }
        }


        public override int GetItemViewType(int position)
        {
            object item = GetItem(position);

            // For a VacancyContentItem this gives 0 for Image, 1 for Bullet, 2 for Video and -1
            // otherwise.
            return ItemTemplateSelector.GetItemViewType(item);
        }
    }
}
