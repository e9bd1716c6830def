/*
 * Builds a card with an image in its top third, and below it a title that fills the space left
 * above a toggle button at the bottom right. ApplyStyle sets a white background and the corner,
 * overlay, shadow and border settings. CreateCard sizes the card from the screen width and only
 * creates and adds a section when its view is still null. A supplied image or title is not added
 * to the card, and the toggle is built only inside the title branch. OnLayout turns a title
 * MaxLines of 0 into the number of lines that fit.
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
    public class SmallImageCard : BaseSmallCard
    {
        public SmallImageCard(Context context) : base(context)
        {
        }

        public SmallImageCard(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public SmallImageCard(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }

        public SmallImageCard(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes,
            defStyle)
        {
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            BackgroundColor = System.Drawing.Color.FromArgb(255, 255, 255);
            CornerRadius = CardStyles.SmallImageCardStyle.CornerRadius;
            HasOverlay = CardStyles.SmallImageCardStyle.HasOverlay;
            HasShadow = CardStyles.SmallImageCardStyle.HasShadow;
            BorderWidth = CardStyles.DefaultCardStyle.BorderWidth;
            BorderColor = CardStyles.DefaultCardStyle.BorderColor;
            HasBorder = CardStyles.SmallImageCardStyle.HasBorder;
        }

        protected override void CreateCard()
        {
            // On a 1080 px screen at density 3, the card is 420 × 630 px. The image area is then
            // 630 / 3 = 210 px high, and the content area is 630 / 3 * 2 = 420 px.
            CardWidth = (Resources.DisplayMetrics.WidthPixels / 2) -
                        (int) (40 * Resources.DisplayMetrics.Density);
            CardHeight = (int) (CardWidth * 1.5);
            _container.LayoutParameters = new LinearLayout.LayoutParams(CardWidth, CardHeight);

            // The image container, including its rounded corners, exists only when the image view
            // is created here.
            if (ImageView is null)
            {
                var imageContainer = new Container(Context)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(CardWidth, CardHeight / 3),
                    PaddingBottom = 0,
                    PaddingTop = 0,
                    PaddingLeft = 0,
                    PaddingRight = 0,
                    Spacing = 0,
                    CornerRadius = CornerRadius
                };

                ImageView = new Atoms.ImageViews.ImageView(Context)
                {
                    ScaleType = default(Core.Enums.ScaleType),
                    CornerRadius = CornerRadius,
                    ImageResource = BackgroundImageResource
                };
                ((View) ImageView).LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent,
                    LayoutParams.MatchParent);
                imageContainer.AddView((View) ImageView);
                _container.AddView(imageContainer);
            }

            if (TitleTextField is null)
            {
                var contentContainer = new Container(Context)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(CardWidth, CardHeight / 3 * 2),
                    ViewOrientation = Core.Enums.ViewOrientation.VERTICAL,
                    Spacing = 0,
                    PaddingBottom = 0,
                    PaddingTop = 0,
                    PaddingLeft = 0,
                    PaddingRight = 0
                };


                // Weight 1 with zero height lets the title take whatever the content area has left
                // after the toggle row.
                var titleContainer = new Container(Context)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(CardWidth, 0, 1),
                    Spacing = 0,
                    PaddingTop = 10,
                    PaddingBottom = 0
                };
                
                
                TitleTextField = new BodyMTextField(Context)
                {
                    Text = TitleText
                };
                titleContainer.SetGravity(GravityFlags.Top);
                titleContainer.AddView((View) TitleTextField);
                contentContainer.AddView(titleContainer);
                _container.AddView(contentContainer);

                // This check sits inside the title branch, so a toggle is created only when the
                // title is created too, and a supplied toggle is never added.
                if (ImageToggleButton is null)
                {
                    var toggleContainer = new Container(Context)
                    {
                        LayoutParameters = new LinearLayout.LayoutParams(CardWidth, (int) (CardHeight * 0.25)),
                        Spacing = 0,
                        PaddingTop = 0,
                        PaddingBottom = 0,
                        PaddingRight = 0
                    };

                    toggleContainer.SetGravity(GravityFlags.Right | GravityFlags.Bottom);
                    ImageToggleButton = new ImageToggleButtonSmall(Context)
                    {
                        ImageResourceCheckedIdle = ImageResourceCheckedIdle,
                        ImageResourceUncheckedIdle = ImageResourceUncheckedIdle
                    };
                    toggleContainer.AddView((View) ImageToggleButton);
                    contentContainer.AddView(toggleContainer);
                }
            }
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            // This runs only while MaxLines is 0 and the title is not null. Since the computed
            // value is at least 1, it applies once per title.
            if (changed && TitleTextField?.MaxLines == 0)
            {
                var textView = (TextView) TitleTextField;
                // Example: 240 px of text height at a 48 px line height gives exactly 5 lines.
                // Less than half a line falls back to 1.
                int numLines = (int) Math.Round(
                    (textView.Height - textView.PaddingTop - textView.PaddingBottom) 
                    / (textView.LineHeight * 1.0));
                TitleTextField.MaxLines = numLines <= 0 ? 1 : numLines;
            }
        }
    }
}
