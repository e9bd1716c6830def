/*
 * Supplies the list adapter for the country suggestions, creating each row from the suggestion
 * layout with a CountrySuggestionViewHolder.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Onboarding.Common.CountrySearch
{
    public class OnboardingCountrySearchAdapter : ListViewAdapter
    {
        #region Constructor

        public OnboardingCountrySearchAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {

        }

        #endregion

        #region Override methods

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets its own binding context, built on the parent's context and the
            // adapter's shared inflater holder.
            MvxAndroidBindingContext bindingContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflaterHolder);
            // attachToRoot is false because the RecyclerView attaches the row view itself.
            View view = bindingContext.BindingInflate(Resource.Layout.onboarding_country_search_suggestion_list_viewholder, parent, false);
            var result = new CountrySuggestionViewHolder(view, bindingContext);
            return result;
        }

        #endregion
    }
}
