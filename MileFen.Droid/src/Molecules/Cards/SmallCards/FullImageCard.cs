/*
 * Builds a card whose image covers the whole card, with an optional translucent dark overlay, a
 * white title over the top two-thirds, and a toggle button in the bottom-right corner. All of
 * these are stacked in one FrameLayout, drawn in that order. ApplyStyle sets the text colour,
 * corner radius and overlay flag, which CreateCard then reads when it tints the title, rounds the
 * image and overlay, and decides whether to add the overlay. OnLayout fits the title's MaxLines to
 * its laid-out height.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Molecules.Cards;
using MileFen.Core.Resources.Styles;
using MileFen.Core.Resources.Styles.Cards;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.SmallCards;
using MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons;

namespace MileFen.Droid.Source.Molecules.Cards.SmallCards
{
    public class FullImageCard : BaseSmallCard
    {
        public FullImageCard(Context context) : base(context)
        {
        }

        public FullImageCard(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }

        public FullImageCard(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public FullImageCard(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes,
            defStyle)
        {
        }

        /// <summary>
        /// TextColor set here is the tint CreateCard gives a default title. Border width and colour
        /// come from DefaultCardStyle, and the other flags from FullImageCardStyle.
        /// </summary>
        public override void ApplyStyle()
        {
            base.ApplyStyle();
            TextColor = System.Drawing.Color.White;
            CornerRadius = CardStyles.FullImageCardStyle.CornerRadius;
            HasOverlay = CardStyles.FullImageCardStyle.HasOverlay;
            HasShadow = CardStyles.FullImageCardStyle.HasShadow;
            BorderWidth = CardStyles.DefaultCardStyle.BorderWidth;
            BorderColor = CardStyles.DefaultCardStyle.BorderColor;
            HasBorder = CardStyles.FullImageCardStyle.HasBorder;
        }

        protected override void CreateCard()
        {
            // Same sizing as the other small cards: on a 1080 px screen at density 3, the card is
            // 420 × 630 px, and the media layer covers all of it.
            CardWidth = (Resources.DisplayMetrics.WidthPixels / 2) -
                        (int) (40 * Resources.DisplayMetrics.Density);
            CardHeight = (int) (CardWidth * 1.5);
            _container.LayoutParameters = new LinearLayout.LayoutParams(CardWidth, CardHeight);

            var _mediaContainer = new FrameLayout(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(CardWidth, CardHeight)
            };

            var imageInnerContainer = new Container(Context)
            {
                PaddingBottom = 0,
                PaddingTop = 0,
                PaddingLeft = 0,
                PaddingRight = 0,
                Spacing = 0
            };


            // The default image is sized to the full card rather than to its container; a supplied
            // image keeps its own layout parameters.
            if (ImageView is null)
            {
                ImageView = new Atoms.ImageViews.ImageView(Context)
                {
                    ScaleType = Core.Enums.ScaleType.CenterCrop,
                    CornerRadius = CornerRadius,
                    ImageResource = BackgroundImageResource
                };
                ((View) ImageView).LayoutParameters = new ViewGroup.LayoutParams(
                    CardWidth, CardHeight);
            }

            imageInnerContainer.AddView((View) ImageView);
            imageInnerContainer.SetGravity(GravityFlags.Center);


            var contentContainer = new Container(Context)
            {
                Spacing = 0,

                PaddingBottom = 0
            };

            // Example: 630 * 0.67 = 422.1, which is cut to 422 px for the title area.
            var containerHeight = CardHeight * 0.67;
            contentContainer.LayoutParameters = new ViewGroup.LayoutParams(CardWidth, (int) containerHeight);
            contentContainer.SetGravity(GravityFlags.Top);

            if (TitleTextField is null)
            {
                // The default title starts at five lines in the card's TextColor. OnLayout
                // replaces this limit after the first changed layout.
                TitleTextField = new BodyMTextField(Context)
                {
                    MaxLines = 5,
                    TextTintColor = TextColor,
                    Text = TitleText
                };
            }

            contentContainer.AddView((View) TitleTextField);

            var imageToggleButtonLayout = new Container(Context)
            {
                Spacing = 0,
                PaddingTop = 1,
                PaddingBottom = 0,
                PaddingRight = 0
            };
            // Right and bottom gravity place the toggle in the corner of the full-card layer.
            imageToggleButtonLayout.SetGravity(GravityFlags.Right | GravityFlags.Bottom);


            if (ImageToggleButton is null)
            {
                ImageToggleButton = new ImageToggleButtonSmall(Context)
                {
                    ImageResourceCheckedIdle = ImageResourceCheckedIdle,
                    ImageResourceUncheckedIdle = ImageResourceUncheckedIdle
                };
            }

            imageToggleButtonLayout.AddView((View) ImageToggleButton);

            _mediaContainer.AddView(imageInnerContainer);

            // The overlay is added after the image and before the title, so it darkens only the
            // image and the title stays on top.
            if (HasOverlay)
            {
                var overlayContainer = SetOverlayContainer();
                _mediaContainer.AddView(overlayContainer);
            }

            _mediaContainer.AddView(contentContainer);
            _mediaContainer.AddView(imageToggleButtonLayout);
            _container.AddView(_mediaContainer);
        }


        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            // Unlike the other cards, the MaxLines check is not limited to a value of 0, so the
            // limit is recomputed on each layout that changes the bounds.
            if (changed && TitleTextField != null)
            {
                var textView = (TextView) TitleTextField;
                var numLines = (int) Math.Round(
                    (textView.Height - textView.PaddingTop - textView.PaddingBottom)
                    / (textView.LineHeight * 1.0));
                // Example: a 300 px tall title with no padding and a 48 px line height gives 6.25,
                // which rounds to 6. A result of 0 or less becomes 1.
                TitleTextField.MaxLines = numLines <= 0 ? 1 : numLines;
            }
        }

        /// <summary>
        /// Returns a full-size layer whose rounded background uses the same CornerRadius value as
        /// the image. The background is tinted black at alpha 75 out of 255, about 29% opacity.
        /// </summary>
        private Container SetOverlayContainer()
        {
            var overlayContainer = new Container(Context)
            {
                PaddingBottom = 0,
                PaddingTop = 0,
                PaddingLeft = 0,
                PaddingRight = 0,
                Spacing = 0
            };


            var drawable = new GradientDrawable();
            drawable.SetCornerRadius(CornerRadius);
            overlayContainer.Background = drawable;
            overlayContainer.Background.SetTint(System.Drawing.Color.Black.ToArgb());
            overlayContainer.Background.SetAlpha(75);

            overlayContainer.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            return overlayContainer;
        }
    }
}
