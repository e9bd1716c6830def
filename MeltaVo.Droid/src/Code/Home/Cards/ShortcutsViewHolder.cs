/*
 * Row holder for the shortcuts card. It turns off the focus highlight when it is built, and
 * CreateNavigationalListItems rebuilds the card's children from a Shortcuts data context. That
 * method adds one NavigationalListItem per shortcut navigation, each with its own text, icon and
 * command, while all items share the shortcut text and icon colours. Nothing in this class calls
 * it, so it must be called after the data context is set.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Model.Messages;
using View = Android.Views.View;

namespace MeltaVo.Droid.Code.Home.Cards;

public class ShortcutsViewHolder : ListViewViewHolder
{
    private readonly Container _containerTop;
    private readonly IntenseCard _card;

    public ShortcutsViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
    {
        _containerTop = view.FindViewById<Container>(Resource.Id.shortcuts_card_top);
        _card = view.FindViewById<IntenseCard>(Resource.Id.shortcuts_card);
        SetStyling();
    }

    public void CreateNavigationalListItems()
    {
        // Any other data context leaves the card's current items untouched.
        if (DataContext is Shortcuts shortcuts)
        {
            // The card is cleared first so that repeated calls or a recycled row do not stack
            // duplicate items.
            _card.RemoveAllViews();
        
            foreach (var item in shortcuts.ShortcutNavigations)
            {
                var navigationItem = new NavigationalListItem(_card.Context)
                {
                    Text = item.NavigationText,
                    TextColor = shortcuts.ShortcutTextColor,
                    LeftImageResource = item.IconName,
                    LeftImageTintColor = shortcuts.ShortcutLeftIconColor,
                    ClickCommand = item.NavigationCommand
                };

                _card.AddView(navigationItem);
            }
        }
    }

    private void SetStyling()
    {
        // DefaultFocusHighlightEnabled exists only from API level 26, so older devices skip it.
        if ((int)Build.VERSION.SdkInt >= 26)
        {
            _containerTop.DefaultFocusHighlightEnabled = false;
        }
    }
}
