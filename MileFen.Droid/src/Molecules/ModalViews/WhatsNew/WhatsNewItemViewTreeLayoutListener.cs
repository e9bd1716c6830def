/*
 * Sets the height of a What's New card's image once the card has been measured, so the image and
 * the text both fit. On a global layout pass it computes a height from the drawable's aspect ratio
 * at the measured width. It caps that height at 67% of the card and, in the fixed-bottom-item
 * mode, shrinks it toward 33% so the scroll view's text can fit. The ImageSizeMode read from the
 * view holder picks the rule. After one run the listener unregisters itself from the card's
 * ViewTreeObserver.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Molecules.Cards;
using View = Android.Views.View;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MileFen.Droid.Source.Molecules.ModalViews.WhatsNew
{
    // Ajusta la altura de la vista de imagen del Card.
    public class WhatsNewItemViewTreeLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
    {
        // Evita que la imágen o el texto ocupen toda el área de Card.
        private static float _minimumImageProportion = 0.33f;
        /// <summary>
        /// For a 900 px card these give a 297 px minimum and a 603 px maximum image height.
        /// </summary>
        private static float _maximumImageProportion = 0.67f;

        private readonly Card _cardView;
        private readonly ImageView _imageView;
        private readonly WhatsNewItemViewHolder _viewHolder;
        private readonly ScrollView _scrollView;

        public WhatsNewItemViewTreeLayoutListener(IntPtr javaReference, JniHandleOwnership transfer) :
            base(javaReference, transfer)
        {
        }

        public WhatsNewItemViewTreeLayoutListener(
            WhatsNewItemViewHolder viewHolder,
            Card carView,
            ImageView imageView,
            ScrollView scrollView
        )
        {
            _cardView = carView;
            _imageView = imageView;
            _viewHolder = viewHolder;
            _scrollView = scrollView;
        }

        /// <summary>
        /// The update must come first, because the listener removes itself right after it and is
        /// not called again.
        /// </summary>
        void ViewTreeObserver.IOnGlobalLayoutListener.OnGlobalLayout()
        {
            UpdateImageViewSizeIfNecessary();
            RemoveSelfFromViewTreeObserver();
        }

        private void RemoveSelfFromViewTreeObserver()
        {
            // Otherwise, it will end up in an infinite loop.
            _cardView?.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
        }

        /// <summary>
        /// A null image or card leaves the layout unchanged.
        /// </summary>
        private void UpdateImageViewSizeIfNecessary()
        {
            if (_imageView == null || _cardView == null)
            {
                return;
            }

            int imageViewHeight = CalculateImageViewHeight(_cardView.MeasuredHeight);

            // New layout parameters are set only when the height changes, since assigning them
            // asks for another layout pass.
            if (imageViewHeight != _imageView.MeasuredHeight)
            {
                // The width fills the parent and the height is the computed value.
                _imageView.LayoutParameters = new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    imageViewHeight
                );
            }
        }

        // Según el modo se calcula el alto de la vista de imagen.
        private int CalculateImageViewHeight(int cardHeight)
        {
            // With no drawable the image is collapsed to height 0.
            if (_imageView == null || _imageView.Drawable == null)
            {
                return 0;
            }

            int imageViewWantedHeight = (int) CalculateImageViewWantedHeight();
            float maximumImageHeight = _maximumImageProportion * cardHeight;
            float minimumImageHeight = _minimumImageProportion * cardHeight;
            // Any mode other than the two cases falls through and returns 0.
            switch (_viewHolder.ImageSizeMode)
            {
                case WhatsNewModalViewImageSizeMode.ExpandedWithContent:
                    // With a 900 px card, a wanted height of 400 stays 400, and a wanted height of
                    // 800 is capped to 603.
                    return (int) Math.Min(maximumImageHeight, imageViewWantedHeight);
                case WhatsNewModalViewImageSizeMode.ExpandedWithFixedBottomItem:
                    int maximumSupportedImageHeight = (int) Math.Min(maximumImageHeight, imageViewWantedHeight);
                    if (_scrollView == null)
                    {
                        return maximumSupportedImageHeight;
                    }

                    // This is the space the image and the scroll view share before any resizing.
                    int originalHeight = _imageView.MeasuredHeight + _scrollView.MeasuredHeight;
                    // The scroll view's first child holds the text, so its measured height is the
                    // full text height, not the visible part.
                    int textHeight = _scrollView.GetChildAt(0).MeasuredHeight;
                    // Example: card 900, wanted height 500, image 300, scroll view 400, so the
                    // shared space is 700. A 150 px text gives 650, which fits, so the image gets
                    // 500.
                    if (maximumSupportedImageHeight + textHeight <= originalHeight)
                    {
                        return maximumSupportedImageHeight;
                    }

                    // An image already below the 33% minimum is not shrunk any further.
                    if (maximumSupportedImageHeight < minimumImageHeight)
                    {
                        return maximumSupportedImageHeight;
                    }

                    // Continuing the example with a 300 px text: 700 - 300 leaves 400, which is
                    // above the 297 minimum, so the image gets 400.
                    int scrollViewHeight = originalHeight - textHeight;
                    return (int) Math.Max(minimumImageHeight, scrollViewHeight);
            }

            return 0;
        }

        private float CalculateImageViewWantedHeight()
        {
            if (_imageView == null || _imageView.Drawable == null)
            {
                return 0.0f;
            }

            int drawableWidth = _imageView.Drawable.IntrinsicWidth;
            int drawableHeight = _imageView.Drawable.IntrinsicHeight;
            int imageViewWidth = _imageView.MeasuredWidth;
            // Example: a 1000x500 drawable in a 400 px wide view gives a factor of 0.4 and a
            // height of 200.
            if (drawableWidth > imageViewWidth)
            {
                float factor = (float) imageViewWidth / drawableWidth;
                float height = drawableHeight * factor;
                return height;
            }
            else
            {
                // A drawable no wider than the view keeps its own height and is never scaled up.
                return drawableHeight;
            }
        }
    }
}
