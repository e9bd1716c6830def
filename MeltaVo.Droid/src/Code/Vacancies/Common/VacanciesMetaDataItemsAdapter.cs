/*
 * Builds the rows for vacancy metadata lists from the VacanciesRoundedListItem layout, each with
 * its own binding context. An optional color is handed to every holder to recolor its text and
 * icon. An optional click callback runs ahead of the base click handling.
 */
using Android.Views;
using System;
using System.Drawing;

namespace MeltaVo.Droid.Code.Vacancies.Common
{
    public class VacanciesMetaDataItemsAdapter : MileFen.Droid.Source.Molecules.ListViews.ListViewAdapter
    {
        /// <summary>
        /// Null keeps the colors defined in the row layout.
        /// </summary>
        private Color? _metadataItemColor;
        /// <summary>
        /// This may be null; the null-conditional invoke below then skips it.
        /// </summary>
        private Action<object, EventArgs> _onItemClick;

        public VacanciesMetaDataItemsAdapter(MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext bindingContext,
                                             Action<object, EventArgs> onItemClick = null,
                                             Color? metadataItemColor = null) : base(bindingContext)
        {
            _metadataItemColor = metadataItemColor;
            _onItemClick = onItemClick;
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            MvvmCross.Platforms.Android.Binding.BindingContext.MvxAndroidBindingContext bindingContext =
                new MvvmCross.Platforms.Android.Binding.BindingContext.MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            View view =
                bindingContext.BindingInflate(Resource.Layout.VacanciesRoundedListItem, parent, false);

            // The color is only read here, at holder creation, and the field is set only in the
            // constructor, so all rows share one color.
            var holder = new VacanciesMetaDataItemsViewHolder(view, bindingContext, _metadataItemColor);
            return holder;
        }

        protected override void OnItemViewClick(object sender, EventArgs e)
        {
            // The callback runs before the base handler, so it sees the click first.
            _onItemClick?.Invoke(sender, e);

            base.OnItemViewClick(sender, e);
        }
    }
}
