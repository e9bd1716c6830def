/*
 * Wraps one rounded vacancy metadata row, finding its ListItem and optionally recoloring it. When
 * a color is supplied, the text and the left image tint both take that same value.
 */
using System.Drawing;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Common;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Vacancies.Common
{
    public class VacanciesMetaDataItemsViewHolder : MileFen.Droid.Source.Molecules.ListViews.ListViewViewHolder
    {
        MileFen.Droid.Source.Molecules.ListItems.ListItem _listItem;

        public VacanciesMetaDataItemsViewHolder(View view, MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext context, Color? metadataItemColor = null) : base(view, context)
        {
            _listItem = view.FindViewById<MileFen.Droid.Source.Molecules.ListItems.ListItem>(Resource.Id.listItem);
            // With a null color the layout's own text and tint colors stay untouched.
            if (metadataItemColor != null)
            {
                _listItem.TextColor = metadataItemColor.Value;
                _listItem.LeftImageTintColor = metadataItemColor.Value;
            }
        }
    }
}
