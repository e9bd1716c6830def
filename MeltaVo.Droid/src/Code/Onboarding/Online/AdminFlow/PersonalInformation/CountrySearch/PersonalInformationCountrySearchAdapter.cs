/*
 * Builds the rows of the country search list. Each row is inflated from the CountrySuggestion
 * layout through a new binding context that shares the adapter's layout inflater holder, so
 * bindings declared in the row layout bind per row. The row holder adds no behaviour beyond its
 * base class.
 */
using Android.Content.Res;
using Android.Views;
using MeltaVo.Droid.Code.Common;
using System;
using MileFen.Droid.Source.Molecules.ListViews;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.CountrySearch
{
    public class PersonalInformationCountrySearchAdapter : ListViewAdapter
    {
        public PersonalInformationCountrySearchAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }

        /// <summary>
        /// viewType is ignored, so every row gets the same layout and holder type.
        /// </summary>
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets its own binding context, made from the parent's Context and the
            // inflater holder of the context passed to the constructor.
            MvvmCross.Platforms.Android.Binding.BindingContext.MvxAndroidBindingContext bindingContext =
                new MvvmCross.Platforms.Android.Binding.BindingContext.MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // attachToRoot is false because the RecyclerView attaches the row view itself.
            View view =
                bindingContext.BindingInflate(Resource.Layout.CountrySuggestion, parent, false);

            CountrySuggestionViewHolder holder = new CountrySuggestionViewHolder(view, bindingContext);
            return holder;
        }
    }

    public class CountrySuggestionViewHolder : ListViewViewHolder
    {
        public CountrySuggestionViewHolder(View view, MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        /// <summary>
        /// The override only calls the base handler, so row clicks behave exactly as in
        /// ListViewViewHolder.
        /// </summary>
        protected override void OnItemViewClick(object sender, EventArgs e)
        {
            base.OnItemViewClick(sender, e);
        }
    }
}
