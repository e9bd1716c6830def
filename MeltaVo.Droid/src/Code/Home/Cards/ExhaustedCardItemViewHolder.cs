/*
 * Row holder that binds every colour, resource, text and command of an ExhaustedCard to a
 * HomeMessage once the data context is set. The background colour goes through the holder's own
 * CardBackgroundColor property and not straight to the card. Its setter stores the value and
 * passes it on only when both the value and the card are non-null, so a null colour from the
 * binding leaves the card's earlier background in place.
 */
using System.Linq.Expressions;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Colors;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Home.Models;
using View = Android.Views.View;

namespace MeltaVo.Droid.Code.Home.Cards;

public class ExhaustedCardItemViewHolder : ListViewViewHolder
{
    /// <summary>
    /// This is found in the constructor before any binding runs, so the CardBackgroundColor setter
    /// can reach it.
    /// </summary>
    private readonly ExhaustedCard _exhaustedCard;

    public RgnColor CardBackgroundColor
    {
        get => _cardBackgroundColor;
        set
        {
            _cardBackgroundColor = value;
            // The value is still stored before this check, so the getter returns null even when
            // the card keeps its old colour.
            if (_cardBackgroundColor is null || _exhaustedCard is null) return;

            _exhaustedCard.BackgroundColor = CardBackgroundColor;
        }
    }

    private RgnColor _cardBackgroundColor;

    public ExhaustedCardItemViewHolder(View view, MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext context) : base(view, context)
    {
        _exhaustedCard = view.FindViewById<ExhaustedCard>(Resource.Id.exhausted_card);
        
        // The bindings are created only once a data context exists, which they need to bind
        // against.
        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<ExhaustedCardItemViewHolder, HomeMessage>();
            // Binding to the holder itself sends the colour through the null-filtering setter
            // above.
            set.Bind(this).For(v => v.CardBackgroundColor).To(vm => vm.BackgroundColor);
            set.Bind(_exhaustedCard).For(v => v.VerticalSideBarColor).To(vm => vm.VerticalSideBarColor);
            set.Bind(_exhaustedCard).For(v => v.BorderColor).To(vm => vm.BorderColor);
            set.Bind(_exhaustedCard).For(v => v.OverlayColorForImageAndAnimation).To(vm => vm.OverlayColorForImageAndAnimation);
            set.Bind(_exhaustedCard).For(v => v.TitleTextTintAndIconColor).To(vm => vm.TitleTextTintAndIconColor);
            set.Bind(_exhaustedCard).For(v => v.ContentTintColor).To(vm => vm.ContentTintColor);
            set.Bind(_exhaustedCard).For(v => v.ButtonTintColor).To(vm => vm.ButtonTintColor);
            set.Bind(_exhaustedCard).For(v => v.BackgroundImageResource).To(vm => vm.BackgroundImageResource);
            set.Bind(_exhaustedCard).For(v => v.BackgroundAnimationResource).To(vm => vm.BackgroundAnimationResource);
            set.Bind(_exhaustedCard).For(v => v.ImageButtonImageResource).To(vm => vm.ImageButtonImageResource);
            // The button and image-button commands come from each message, so a card's actions
            // follow the message it shows.
            set.Bind(_exhaustedCard).For(v => v.ImageButtonClickCommand).To(vm => vm.ImageButtonClickCommand);
            set.Bind(_exhaustedCard).For(v => v.DateText).To(vm => vm.DateText);
            set.Bind(_exhaustedCard).For(v => v.TitleText).To(vm => vm.TitleText);
            set.Bind(_exhaustedCard).For(v => v.BodyText).To(vm => vm.BodyText);
            set.Bind(_exhaustedCard).For(v => v.LeftButtonText).To(vm => vm.LeftButtonText);
            set.Bind(_exhaustedCard).For(v => v.RightButtonText).To(vm => vm.RightButtonText);
            set.Bind(_exhaustedCard).For(v => v.LeftButtonClickCommand).To(vm => vm.LeftButtonClickCommand);
            set.Bind(_exhaustedCard).For(v => v.RightButtonClickCommand).To(vm => vm.RightButtonClickCommand);
            set.Bind(_exhaustedCard).For(v => v.SecondBodyText).To(vm => vm.SecondBodyText);
            // The view property and the message property use different casing, and each name has
            // to match its own class.
            set.Bind(_exhaustedCard).For(v => v.ShowSnowFlakes).To(vm => vm.ShowSnowflakes);
            set.Apply();
        });
    }
}
