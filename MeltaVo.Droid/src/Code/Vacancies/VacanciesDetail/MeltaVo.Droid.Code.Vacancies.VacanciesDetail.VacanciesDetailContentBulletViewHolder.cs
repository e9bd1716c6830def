/*
 * Row holder for one bullet point of vacancy content: a single list item with a fixed check icon
 * and brand colours whose text is the assigned item's description.
 */
using Android.Content;
using Android.Views;
using MeltaVo.Core.Code.Vacancies.Common;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Resources.ColorSets;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDetail;

public class VacanciesDetailContentBulletViewHolder : ListViewViewHolder
{
    private MileFen.Droid.Source.Molecules.ListItems.ListItem _listItem;
    private VacancyContentItem _vacancyContentItem;
    public VacancyContentItem VacancyContentItem 
    {
        get => _vacancyContentItem;
        set 
        {
            _vacancyContentItem = value;
            // The text is copied once when the item is set, so later changes to Description are
            // not shown.
            _listItem.Text = _vacancyContentItem.Description;
        }
    }

    public VacanciesDetailContentBulletViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
    {
        _listItem = view.FindViewById<MileFen.Droid.Source.Molecules.ListItems.ListItem>(MeltaVo.Droid.Resource.Id.content_block_item_bullet_listitem);
        // The icon and colours are fixed in the constructor, so every bullet looks the same
        // whatever item it shows.
        _listItem.LeftImageResource = "basic_check";
        _listItem.LeftImageTintColor = ColorSets.BrandColor;
        _listItem.TextColor = ColorSets.TitleText;
        _listItem.MultipleTextLines = true;
    }
}
