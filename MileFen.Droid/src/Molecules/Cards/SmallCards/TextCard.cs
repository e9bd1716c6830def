/*
 * Builds a text-only card in which a title fills the card above a toggle button row. Its
 * background, text colour and style flags come from TextCardStyle, and its border values come from
 * the default style. CreateCard sizes the card from the screen width and only creates and adds the
 * title and toggle when they are still null, so supplied views are not placed in the card.
 * OnLayout fits a title MaxLines of 0 to the title's laid-out height.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Molecules.Cards;
using MileFen.Core.Resources.Styles.Cards;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.SmallCards;
using MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons;

namespace MileFen.Droid.Source.Molecules.Cards.SmallCards
{
    public class TextCard : BaseSmallCard
    {
        public TextCard(Context context) : base(context)
        {
        }

        public TextCard(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public TextCard(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }

        public TextCard(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes,
            defStyle)
        {
        }


        public override void ApplyStyle()
        {
            base.ApplyStyle();
            // TextColor set here becomes the tint of the default title in CreateCard.
            BackgroundColor = CardStyles.TextCardStyle.BackgroundColor;
            TextColor = CardStyles.TextCardStyle.TextColor;
            CornerRadius = CardStyles.TextCardStyle.CornerRadius;
            HasOverlay = CardStyles.TextCardStyle.HasOverlay;
            HasShadow = CardStyles.TextCardStyle.HasShadow;
            BorderWidth = CardStyles.DefaultCardStyle.BorderWidth;
            BorderColor = CardStyles.DefaultCardStyle.BorderColor;
            HasBorder = CardStyles.TextCardStyle.HasBorder;
        }

        protected override void CreateCard()
        {
            // Example: on a 1080 px screen at density 3, the card is 540 - 120 = 420 px wide and
            // 630 px high.
            CardWidth = (Resources.DisplayMetrics.WidthPixels / 2) -
                        (int) (40 * Resources.DisplayMetrics.Density);
            CardHeight = (int) (CardWidth * 1.5);
            _container.LayoutParameters = new LinearLayout.LayoutParams(CardWidth, CardHeight);

            if (TitleTextField is null)
            {
                var titleContainer = new Container(Context)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(CardWidth, 0, 1),
                    Spacing = 0,
                    PaddingBottom = 0
                };


                TitleTextField = new BodyMTextField(Context)
                {
                    TextTintColor = TextColor,
                    Text = TitleText
                };
                titleContainer.AddView((View) TitleTextField);
                _container.AddView(titleContainer);
            }

            if (ImageToggleButton is null)
            {
                // The toggle row wraps its content height and aligns the button to the right,
                // centred vertically.
                var toggleContainer = new Container(Context)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(CardWidth, LayoutParams.WrapContent),
                    Spacing = 0,
                    PaddingTop = 0,
                    PaddingBottom = 0,
                    PaddingRight = 0
                };
                toggleContainer.SetGravity(GravityFlags.Right|GravityFlags.CenterVertical);
                ImageToggleButton = new ImageToggleButtonSmall(Context)
                {
                    ImageResourceCheckedIdle = ImageResourceCheckedIdle,
                    ImageResourceUncheckedIdle = ImageResourceUncheckedIdle
                };
                toggleContainer.AddView((View) ImageToggleButton);
                _container.AddView(toggleContainer);
            }
        }
        
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            // The block runs only while MaxLines is 0 and the title is not null, and the value set
            // is always at least 1.
            if (changed
                && TitleTextField?.MaxLines == 0
            ) 
            {
                var textView = (TextView) TitleTextField;
                // Example: a title 200 px high with 20 px of total padding and a 40 px line height
                // gives 4.5. Math.Round rounds half to even by default, so this becomes 4.
                var numLines = (int) Math.Round(
                    (textView.Height - textView.PaddingTop - textView.PaddingBottom) 
                    / (textView.LineHeight * 1.0));
                TitleTextField.MaxLines = numLines <= 0 ? 1 : numLines;
            }
        }
    }
}
