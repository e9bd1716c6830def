/*
 * Supplies the view holder for one row of the country suggestion list; it adds no behaviour,
 * handing construction and item clicks unchanged to the ListViewViewHolder base.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using System;

namespace MeltaVo.Droid.Code.Onboarding.Common.CountrySearch
{
    public class CountrySuggestionViewHolder : ListViewViewHolder
    {
        #region Constructor

        public CountrySuggestionViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        #endregion

        #region Implementation

        protected override void OnItemViewClick(object sender, EventArgs e)
        {
            base.OnItemViewClick(sender, e);
        }

        #endregion
    }
}
