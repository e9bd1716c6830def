/*
 * Builds the view holders for the carousel. For each holder it creates a fresh
 * MvxAndroidBindingContext from the parent view's context and the shared layout inflater holder.
 * It then inflates the item layout through that context so bindings can attach. The holder's Id is
 * set to the layout's resource id.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Carousels;
using Resource = MeltaVo.Droid.Resource;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDirectApplyPreviousMotivations
{
    public class VacanciesDirectApplyPreviousMotivationsAdapter : CarouselAdapter
    {
        public VacanciesDirectApplyPreviousMotivationsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // Passing false keeps the inflated view out of the parent, because the RecyclerView
            // attaches item views itself.
            var view = bindingContext.BindingInflate(Resource.Layout.vacancies_direct_apply_previous_motivations_item_layout, parent, false);
            var viewHolder = new VacanciesDirectApplyPreviousMotivationsViewHolder(view, bindingContext)
            {
                Id = Resource.Layout.vacancies_direct_apply_previous_motivations_item_layout
            };
            return viewHolder;
        }
    }
}
