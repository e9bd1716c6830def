/*
 * Supplies the rows of the job-application list. Each row is inflated from its own layout with a
 * fresh binding context and handed the two commands the adapter was built with: one for tapping
 * the row and one for viewing the motivation. When a row is bound, the base class binds it first.
 * Then, if the item is a JobApplication, the row is told whether it is the top row, is refreshed,
 * and receives the metadata of its vacancy.
 */
namespace MeltaVo.Droid.Code.Vacancies.VacanciesMyApplications
{
    using Android.Content;
    using Android.Views;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Commands;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MeltaVo.Core.Code.Vacancies.Common;
    using MeltaVo.Droid;

    public class VacanciesMyApplicationsAdapter : MileFen.Droid.Source.Molecules.ListViews.ListViewAdapter
    {
        #region - Private fields
        private readonly IMvxAsyncCommand<JobApplication> _itemClickCommand;
        private readonly IMvxAsyncCommand<JobApplication> _viewMotivationCommand;
        #endregion

        #region CMD
        public VacanciesMyApplicationsAdapter(IMvxAndroidBindingContext bindingContext, IMvxAsyncCommand<JobApplication> itemClickCommand, IMvxAsyncCommand<JobApplication> viewMotivationCommand) : base(bindingContext)
        {
            _itemClickCommand = itemClickCommand;
            _viewMotivationCommand = viewMotivationCommand;
        }
        #endregion

        #region ListViewAdapter
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(
            ViewGroup parent, int viewType)
        {
            // Each call builds a new binding context that shares the adapter's inflater holder, so
            // every row gets its own binding context.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // Passing false inflates against the parent's layout parameters without attaching,
            // because the list attaches the returned view itself.
            var itemView = bindingContext.BindingInflate(Resource.Layout.adapter_vacancies_my_applications, parent, false);
            return new VacanciesMyApplicationsViewHolder(itemView, bindingContext, parent.Context, _itemClickCommand, _viewMotivationCommand);
        }

        public override void OnBindViewHolder(
            AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            // Rows whose item is not a JobApplication, or whose holder is another type, get only
            // the base binding above.
            if (GetItem(position) is JobApplication dataContext
                && holder is VacanciesMyApplicationsViewHolder viewHolder)
            {
                // Only position 0 is flagged as first; a row recycled to position 3 gets false
                // again.
                viewHolder.IsFirstItem = position == 0;
                viewHolder.UpdateItem();
                // This is null when the application has no vacancy item. It is assigned after
                // UpdateItem has run.
                viewHolder.MetadataItems = dataContext?.VacancyItem?.MetadataItems;
            }
        }
        #endregion
    }
}
