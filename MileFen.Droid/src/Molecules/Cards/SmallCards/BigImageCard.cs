/*
 * Builds a fixed-size card whose upper four-sevenths show an image with a toggle button over its
 * top-right corner, and whose lower three-sevenths hold a title above a one-line grey subtitle.
 * ApplyStyle takes corner, overlay, shadow and border settings from the card styles and sets a
 * white background. CreateCard sizes the card from the screen width and fills the inherited
 * _container, keeping any image, toggle or text views already assigned and creating defaults for
 * the rest. After a layout pass that changed the bounds, OnLayout turns a title MaxLines of 0 into
 * the number of lines that fit the title's height, and resizes the title area through the stored
 * container fields.
 */
using System;
using System.Drawing;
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
    public class BigImageCard : BaseSmallCard
    {
        public BigImageCard(Context context) : base(context)
        {
        }

        public BigImageCard(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public BigImageCard(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }

        public BigImageCard(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes,
            defStyle)
        {
        }

        

        /// <summary>
        /// base.ApplyStyle runs first, so these assignments replace anything it set for the same
        /// properties. Border width and colour come from DefaultCardStyle, while the remaining
        /// flags come from BigImageCardStyle.
        /// </summary>
        public override void ApplyStyle()
        {
            base.ApplyStyle();
            CornerRadius = CardStyles.BigImageCardStyle.CornerRadius;
            HasOverlay = CardStyles.BigImageCardStyle.HasOverlay;
            HasShadow = CardStyles.BigImageCardStyle.HasShadow;
            BorderWidth = CardStyles.DefaultCardStyle.BorderWidth;
            BorderColor = CardStyles.DefaultCardStyle.BorderColor;
            HasBorder = CardStyles.BigImageCardStyle.HasBorder;
            BackgroundColor = System.Drawing.Color.FromArgb(255, 255, 255);
        }

        /// <summary>
        /// Both containers are kept as fields because OnLayout changes them after CreateCard has
        /// built them.
        /// </summary>
        private Container _titleTextContainer;
        private Container _contentContainer;


        protected override void CreateCard()
        {
            // Example: a 1080 px wide screen at density 3 gives 540 - 120 = 420 px wide and
            // (int)(420 * 1.5) = 630 px high. The media part is then 630 / 7 * 4 = 360 and the
            // content part is 630 / 7 * 3 = 270. Because the integer division happens before the
            // multiplication, a height not divisible by 7 leaves a few pixels unused.
            CardWidth = (Resources.DisplayMetrics.WidthPixels / 2) -
                        (int) (40 * Resources.DisplayMetrics.Density);
            CardHeight = (int) (CardWidth * 1.5);
            _container.LayoutParameters = new LinearLayout.LayoutParams(CardWidth, CardHeight);


            // FrameLayout stacks its children, so toggleContainer, added after imageContainer, is
            // drawn on top of the image.
            var _mediaContainer = new FrameLayout(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(CardWidth, CardHeight / 7 * 4)
            };

            var imageContainer = new Container(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(CardWidth, CardHeight / 7 * 4),
                PaddingBottom = 0,
                PaddingTop = 0,
                PaddingLeft = 0,
                PaddingRight = 0,
                Spacing = 0
            };


            // A view assigned before this call keeps its own layout parameters; only the default
            // image gets MatchParent and the card's CornerRadius at this moment.
            if (ImageView is null)
            {
                ImageView = new Atoms.ImageViews.ImageView(Context)
                {
                    ScaleType = Core.Enums.ScaleType.CenterCrop,
                    CornerRadius = CornerRadius,
                    ImageResource = BackgroundImageResource
                };
                ((View) ImageView).LayoutParameters = new ViewGroup.LayoutParams(
                    LayoutParams.MatchParent, LayoutParams.MatchParent);
            }

            imageContainer.AddView((View) ImageView);

            
            var toggleContainer = new Container(Context)
            {
                Spacing = 0
            };
            toggleContainer.SetPadding(0, 0, 0, 0);
            // The toggle sits at the right of a full-width, wrap-content row, and that row is
            // pinned to the top of the FrameLayout by the gravity set below.
            toggleContainer.SetGravity(GravityFlags.Right|GravityFlags.CenterVertical);
            if (ImageToggleButton is null)
            {
                ImageToggleButton = new ImageToggleButtonSmall(Context)
                {
                    ImageResourceCheckedIdle = ImageResourceCheckedIdle,
                    ImageResourceUncheckedIdle = ImageResourceUncheckedIdle
                };
            }

            toggleContainer.AddView((View) ImageToggleButton);
            var toggleLayoutParams = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            toggleLayoutParams.Gravity = GravityFlags.Top | GravityFlags.Right;
            toggleContainer.LayoutParameters = toggleLayoutParams;
            
            _mediaContainer.AddView(imageContainer);
            _mediaContainer.AddView(toggleContainer);

            _contentContainer = new Container(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(CardWidth, CardHeight / 7 * 3),
                ViewOrientation = Core.Enums.ViewOrientation.VERTICAL,
                PaddingTop = 0,
                PaddingBottom = 0,
                Spacing = 0
            };

            // Height 0 with weight 1 gives the title whatever height remains in _contentContainer
            // after the subtitle takes its wrap-content height.
            _titleTextContainer = new Container(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(CardWidth, 0, 1),
                ViewOrientation = Core.Enums.ViewOrientation.VERTICAL,
                PaddingTop = 10,
                PaddingBottom = 1,
                Spacing = 0
            };

            if (TitleTextField is null)
            {
                TitleTextField = new BodyMTextField(Context)
                {
                    Text = TitleText
                };
            }

            ((TextView) TitleTextField).Gravity = GravityFlags.Top;
            _titleTextContainer.AddView((View) TitleTextField);
            

            var _subtitleTextContainer = new Container(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(CardWidth, LayoutParams.WrapContent),
                ViewOrientation = Core.Enums.ViewOrientation.VERTICAL,
                PaddingTop = 0,
                PaddingBottom = 20,
                Spacing = 0
            };

            if (SubtitleTextField is null)
            {
                // Only a default subtitle gets the single-line limit and grey tint; a supplied one
                // is used as it is.
                SubtitleTextField = new BodySTextField(Context)
                {
                    MaxLines = 1,
                    Text = SubtitleText
                };
                SubtitleTextField.TextTintColor = System.Drawing.Color.FromArgb(181,178,178);
            }

            _subtitleTextContainer.AddView((View) SubtitleTextField);
            
            _contentContainer.SetGravity(GravityFlags.Center);
            
            _contentContainer.AddView(_titleTextContainer);
            _contentContainer.AddView(_subtitleTextContainer);


            _container.AddView(_mediaContainer);
            _container.AddView(_contentContainer);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            // The block runs only while the title's MaxLines is 0, and a null title skips it.
            // Every branch below sets a positive value, so later layouts leave it alone.
            if (changed
                && TitleTextField?.MaxLines == 0
                )
            {
                var textView = (TextView) TitleTextField;
                // Example: a title 120 px high with 10 px padding on top and bottom and a 48 px
                // line height gives 100 / 48 ≈ 2.08, which rounds to 2 lines.
                var numLines = (int) Math.Round(
                    (textView.Height - textView.PaddingTop - textView.PaddingBottom)
                    / (textView.LineHeight * 1.0));
                

                // When less than half a line fits, the title is limited to one line and its
                // container switches from the weighted zero height to wrap-content, so that it
                // grows to show that line.
                if (numLines <= 0)
                {
                    TitleTextField.MaxLines = 1;
                    _titleTextContainer.LayoutParameters = new LinearLayout.LayoutParams(CardWidth, LayoutParams.WrapContent);

                }
                else if (numLines == 1)
                {
                    TitleTextField.MaxLines = numLines;
                    // With exactly one line, the content area also gets 5 px of bottom padding.
                    _contentContainer.PaddingBottom = 5;
                    
                }
                else
                {
                    TitleTextField.MaxLines = numLines;

                }
            }
        }

    }
}
